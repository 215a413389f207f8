/*
 * An empty notification class and a contact message body with name, email, phone and message text.
 */
namespace DataLayer.Models.Request.Notification
{
    public class Create_Mobnotification { }

    public class Email_Request
    {
        public string name { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string message { get; set; }
    }
}
