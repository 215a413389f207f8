/*
 * Request bodies for service managers: creating one under a user id with name, email and phone,
 * updating one by its own id with those fields, and naming a mobile user by id.
 */
namespace DataLayer.Models.Request.User
{
    public class ServiceManager_Creation
    {
        public int user_id { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string phone_no { get; set; }
    }

    public class ServiceManager_Update
    {
        public int id { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string phone_no { get; set; }
    }

    public class Get_MobileUser
    {
        public int user_id { get; set; }
    }
}
