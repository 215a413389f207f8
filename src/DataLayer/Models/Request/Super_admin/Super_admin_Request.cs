/*
 * Request bodies for super admin sign-in and password reset: login takes email and password,
 * otp_request and reset_password_request take only an email, verify_otp_request adds an otp, and
 * resetpasswordrequest adds a request id and a new password.
 */
namespace DataLayer.Models.Request.Super_admin
{
    public class login_request
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }

    public class otp_request
    {
        public string Email { get; set; }
    }

    public class verify_otp_request
    {
        public string email { get; set; }
        public string otp { get; set; }
    }

    public class reset_password_request
    {
        public string email { get; set; }
    }

    public class resetpasswordrequest
    {
        public string email { get; set; }
        public string request_id { get; set; }
        public string password { get; set; }
    }
}
