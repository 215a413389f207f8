/*
 * Form bodies for creating and updating an app user, each taking the profile image as an uploaded
 * file.
 */
using Microsoft.AspNetCore.Http;

namespace DataLayer.Models.Request.Carai_UserReq
{
    public class Carai_CreateUser
    {
        public string name { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        public string phone_no { get; set; }
        public string user_type { get; set; }
        public string licence_no { get; set; }
        public IFormFile profile_image { get; set; }
    }

    public class Update_CaraiUser
    {
        /// <summary>
        /// Picks the user to change; this shape has no email, password or user type fields.
        /// </summary>
        public int user_id { get; set; }
        public string name { get; set; }
        public string phone_no { get; set; }
        public string licence_no { get; set; }
        public IFormFile profile_image { get; set; }
    }
}
