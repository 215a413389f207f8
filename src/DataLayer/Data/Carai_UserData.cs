/*
 * Registers app users and signs them in, issues and checks six-digit one-time codes, and runs the
 * password-reset flow. All user lookups go through FindUser, which matches the email
 * case-insensitively among users that are not deleted. Sign-in checks the BCrypt hash and asks a
 * JwtTokenGenerator built from AppConfig.Configuration for a token. Codes and reset requests are
 * stored before the mail goes out; verify and reset then read the newest stored row for that email
 * and mark it used. The synchronous methods block on the async file, mail and reset calls.
 */
using System.Security.Cryptography;
using AppSettings.AppSetting;
using AppSettings.Token;
using DataLayer.Helpers;
using DataLayer.Models.Master.User_Master;
using DataLayer.Models.Request.Carai_UserReq;
using DataLayer.Models.Request.Super_admin;
using DataLayer.Models.ViewModel;
using DataLayer.Sender;

namespace DataLayer.Data
{
    /// <summary>
    /// Registration and sign-in of app users: BCrypt passwords, bearer tokens from the one token maker,
    /// one-time codes valid for 2 minutes and password-reset requests, both sent by mail.
    /// </summary>
    public class Carai_UserData
    {
        /// <summary>
        /// Builds the response envelope from the given status, message and optional data.
        /// </summary>
        private static GeneralExecutionResponse Answer(int status, string message, object data = null) => new() { status = status, Message = message, Data = data };

        /// <summary>
        /// A null email gives null; both sides are lowered, so differently cased spellings of one
        /// address match.
        /// </summary>
        private static Caraiuser FindUser(gallenex_incheckContext1 context, string email) =>
            email == null ? null : context.Caraiusers.FirstOrDefault(u => u.Email.ToLower() == email.ToLower() && u.Isdeleted == 0);

        public GeneralExecutionResponse Carai_UserRegistration(Carai_CreateUser carai_CreateUser)
        {
            // Whitespace-only values count as missing.
            if (string.IsNullOrWhiteSpace(carai_CreateUser.name) || string.IsNullOrWhiteSpace(carai_CreateUser.email) || string.IsNullOrWhiteSpace(carai_CreateUser.password))
                return Answer(0, "Name, email and password are required.");
            using var context = new gallenex_incheckContext1();
            // The duplicate check uses the same case-insensitive match as sign-in.
            if (FindUser(context, carai_CreateUser.email) != null)
                return Answer(0, "Email is already registered.");
            // Only the BCrypt hash of the password is stored; Usertype defaults to Driver.
            var user = new Caraiuser
            {
                Name = carai_CreateUser.name,
                Email = carai_CreateUser.email,
                Password = BCrypt.Net.BCrypt.HashPassword(carai_CreateUser.password),
                Phoneno = carai_CreateUser.phone_no,
                Usertype = carai_CreateUser.user_type ?? "Driver",
                Licenceno = carai_CreateUser.licence_no,
                Createddate = DateTime.UtcNow
            };
            // Blocks on the file save; the value it returns is stored as Profileimage.
            if (carai_CreateUser.profile_image != null)
                user.Profileimage = WebRootFiles.SaveAsync(carai_CreateUser.profile_image, "Caraiuser", "profile_").GetAwaiter().GetResult();
            context.Caraiusers.Add(user);
            context.SaveChanges();
            return Answer(1, "User registered successfully.", user.Id);
        }

        public GeneralExecutionResponse Carai_UserLogin(login_request request)
        {
            using var context = new gallenex_incheckContext1();
            var user = FindUser(context, request.Email);
            // An unknown email, an empty password and a wrong password all get the same message.
            if (user == null || string.IsNullOrEmpty(request.Password) || !BCrypt.Net.BCrypt.Verify(request.Password, user.Password))
                return Answer(0, "Invalid email or password.");
            // The token's subject is the user id and its role the user type; the IP is empty and
            // the device is Mobile.
            var token = new JwtTokenGenerator(AppConfig.Configuration).GenerateJwtToken("", user.Usertype, "Mobile", user.Id.ToString());
            return Answer(1, "Login successful.", new { access_token = token.Token, expires_at = token.ExpiresAtUtc, user_id = user.Id, user_type = user.Usertype });
        }

        public GeneralExecutionResponse Carai_RequestOtp(otp_request request)
        {
            using var context = new gallenex_incheckContext1();
            var user = FindUser(context, request.Email);
            if (user == null)
                return Answer(0, "Email Id not found !");
            // The upper bound is exclusive, so codes run from 100000 to 999999 and always have six
            // digits.
            var otp = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
            // Each request adds a row; verification reads only the newest, so earlier codes stop
            // counting.
            context.ApmincheckOtpmaster.Add(new Apmincheckotpmaster { Otp = otp, Otptimestamp = DateTime.UtcNow, Otpemail = user.Email });
            context.SaveChanges();
            // Blocks on the mail; the 2 minutes it states are what Carai_VerifyOtp enforces.
            EmailSender.SendAsync(user.Email, "Otp for login .", $"Dear {user.Name},\n\nYour one-time code is {otp}. It is valid for 2 minutes.").GetAwaiter().GetResult();
            return Answer(1, "otp is send to your Email .", user.Email);
        }

        public GeneralExecutionResponse Carai_VerifyOtp(verify_otp_request request)
        {
            using var context = new gallenex_incheckContext1();
            var user = FindUser(context, request.email);
            // No user means no code, which is reported as OTP not found.
            var otpRecord = user == null ? null : context.ApmincheckOtpmaster.Where(x => x.Otpemail == user.Email).OrderByDescending(x => x.Otptimestamp).FirstOrDefault();
            if (otpRecord == null)
                return Answer(0, "OTP not found !");
            if (otpRecord.Isverified == 1)
                return Answer(0, "OTP is already used.");
            // Expiry is checked before the match, so a code 121 seconds old reports expiry even
            // when it is wrong.
            if ((DateTime.UtcNow - otpRecord.Otptimestamp.Value).TotalSeconds > 120)
                return Answer(0, "OTP Expired.");
            if (otpRecord.Otp != request.otp)
                return Answer(0, "OTP DO NOT MATCHED !");
            // The code is marked used only on a match, so wrong guesses leave it open until it
            // expires.
            otpRecord.Isverified = 1;
            context.SaveChanges();
            return Answer(1, "OTP Verified Successfully !", user.Id);
        }

        public GeneralExecutionResponse Carai_ForgotPassword(reset_password_request request)
        {
            using var context = new gallenex_incheckContext1();
            var user = FindUser(context, request.email);
            if (user == null)
                return Answer(0, "Email Id not found !");
            // Blocks on storing the request and sending the mail.
            SendPasswordReset(context, user.Email, user.Name).GetAwaiter().GetResult();
            return Answer(1, "Reset password link has been sent to registered  Email id !", user.Email);
        }

        /// <summary>Stores a password-reset request for the email and mails its id; reset_password takes it for 4 hours.</summary>
        public static async Task SendPasswordReset(gallenex_incheckContext1 context, string email, string name)
        {
            // Format N gives 32 hex digits without hyphens.
            var requestId = Guid.NewGuid().ToString("N");
            context.ApmincheckPasswordresets.Add(new ApmincheckPasswordreset { Email = email, Requestid = requestId, Requestedtimestamp = DateTime.UtcNow });
            // Saved before mailing, so the id in the mail already exists for Carai_ResetPassword.
            await context.SaveChangesAsync();
            await EmailSender.SendAsync(email, "Reset password", $"Dear {name},\n\nYour reset password request id is {requestId}. It is valid for 4 hours.");
        }

        public GeneralExecutionResponse Carai_ResetPassword(resetpasswordrequest request)
        {
            using var context = new gallenex_incheckContext1();
            // Only unused requests that match both the email and the id count, newest first.
            var resetRequest = context.ApmincheckPasswordresets
                .Where(r => r.Email == request.email && r.Requestid == request.request_id && r.Usedstatus == 0)
                .OrderByDescending(r => r.Requestedtimestamp).FirstOrDefault();
            var user = FindUser(context, request.email);
            // 240 minutes is the 4 hours the mail states; a request 241 minutes old is refused,
            // and every failure reads as expired.
            if (resetRequest == null || user == null || (DateTime.UtcNow - resetRequest.Requestedtimestamp.Value).TotalMinutes > 240)
                return Answer(0, "Reset password link is expired !");
            user.Password = BCrypt.Net.BCrypt.HashPassword(request.password);
            // The new hash and the used flag are saved together, so a request id works only once.
            resetRequest.Usedstatus = 1;
            context.SaveChanges();
            return Answer(1, "Reset Password Successful !");
        }
    }
}
