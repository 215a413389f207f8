namespace DataLayer.Models.Request.Company
{
    public class company_registration_model { }

    public class company_login_request { }

    public class company_login_request_mobile { }
}
