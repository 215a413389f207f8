namespace DataLayer.Models.Request.Paging
{
    public class CompanyRequest { }

    public class CompanyRequestmarket { }
}
