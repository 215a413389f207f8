/*
 * Paging bases that ask for page 1 of 10 rows unless the body sets otherwise; two subclasses add a
 * course admin id or a service name.
 */
namespace DataLayer.Models.Request.Paging
{
    public class CompanyRequest
    {
        public int page_number { get; set; } = 1;
        public int page_size { get; set; } = 10;
    }

    public class CompanyRequestmarket { }

    public class Product_pagiingReqeust : CompanyRequest
    {
        public int course_admin_id { get; set; }
    }

    public class CompanyRequestservice : CompanyRequest
    {
        public string service_name { get; set; }
    }
}
