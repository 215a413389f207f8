/*
 * Company request bodies: an id lookup and an update of name, email, phone number and address,
 * next to three empty classes that carry no fields.
 */
namespace DataLayer.Models.Request.Company
{
    public class company_registration_model { }

    public class company_login_request { }

    public class company_login_request_mobile { }

    public class Company_Getid
    {
        public int company_id { get; set; }
    }

    public class Company_Update
    {
        public int company_id { get; set; }
        public string company_name { get; set; }
        public string email { get; set; }
        public string phone_number { get; set; }
        public string address { get; set; }
    }
}
