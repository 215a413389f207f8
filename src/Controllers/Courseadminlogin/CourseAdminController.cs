/*
 * Handles course-admin sign-in against the Admins table: password login that returns a JWT, an
 * email OTP request and check, a password-reset request and its completion, and recording
 * term-condition acceptance. Each action opens its own context, and admin lookups lower-case both
 * emails. OTP flows read the newest ApmincheckOtpmaster row for an email by Otptimestamp:
 * request_otp inserts one, and verify_otp marks it verified within 120 seconds. reset_password
 * consumes a matching unused ApmincheckPasswordresets row no older than 240 minutes.
 */
using DataLayer.Data;
using DataLayer.Models.Request.Super_admin;
using Quartz;
using System.Threading.Tasks;
using Helper.Helpers;
using Microsoft.AspNetCore.Mvc;
using DataLayer.Models.Request.Course_Admin;
using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Authorization;
using System.Text;
using Microsoft.Extensions.Configuration.UserSecrets;

namespace Controller.Controllers.Courseadminlogin
{
    [Route("api/[controller]")]
    [ApiController]
    public partial class CourseAdminController : ControllerBase
    {
        /// <summary>
        /// Checks the email and password against a live admin row. On success it returns a JWT for
        /// the CourseAdmin role, its expiry in India Standard Time, and the first-login and terms
        /// flags. A missing field, an unknown email and a wrong password all return the same 401
        /// message.
        /// </summary>
        [AllowAnonymous]
        [HttpPost]

        [Route("login")]
        public async Task<IActionResult> Login([FromBody] login_request request)
        {
            try
            {
                using var context = new gallenex_incheckContext1();

                if (string.IsNullOrWhiteSpace(request.Email) || string.IsNullOrWhiteSpace(request.Password))
                    return Unauthorized(new { message = "Invalid email or password." });

                // Find user by email (case insensitive) who is not deleted
                var user = await context.Admins
                    .FirstOrDefaultAsync(u => u.Email.ToLower() == request.Email.ToLower() && u.Isdeleted != "Yes");

                // Rows whose Isdeleted is the string Yes were excluded by the query, so a deleted
                // admin is treated like an unknown email.
                if (user == null)
                    return Unauthorized(new { message = "Invalid email or password." });

                // Check password
                bool passwordCheck = BCrypt.Net.BCrypt.Verify(request.Password, user.Admpassword);
                // BCrypt.Verify hashes the given password with the salt embedded in the stored
                // hash and compares the two results.
                if (!passwordCheck)
                    return Unauthorized(new { message = "Invalid email or password." });

                // Generate JWT Token
                string ipAddress = HttpContext.Connection.RemoteIpAddress?.ToString();
                // The admin id goes in as roleRefId, and the caller's remote IP, which may be
                // null, is passed along.
                var jwtResult = _jwtGenerator.GenerateJwtToken(
                    ipAddress: ipAddress,
                    roleName: "CourseAdmin",
                    deviceType: "Web",
                    roleRefId: user.Admid.ToString()
                );

                // The UTC expiry is shown in the Asia/Kolkata zone, five and a half hours ahead,
                // so 10:00 UTC is reported as 15:30. If the host's time zone data lacks that id,
                // FindSystemTimeZoneById throws and the catch returns 500.
                DateTime expiresInIst = TimeZoneInfo.ConvertTimeFromUtc(jwtResult.ExpiresAtUtc, TimeZoneInfo.FindSystemTimeZoneById("Asia/Kolkata"));

                // Termcondition flags
                var isfirstlogin = user.Isfirstlogin ?? 0;   // 0 = first login not done
                var termcondition = user.Termcondition ?? 0; // 0 = not accepted

                TryLogToWatchDog("INFO", $"Login success for CourseAdmin {user.Admid} from IP {ipAddress}");

                return Ok(new
                {
                    access_token = jwtResult.Token,
                    expires_at_ist = expiresInIst.ToString("yyyy-MM-dd HH:mm:ss"),
                    message = "Login successful",
                    course_admin_id = user.Admid,
                    isfirstlogin = isfirstlogin,
                    termcondition = termcondition,
                    full_name = user.Admname,
                    date_of_birth = user.AdmDateofbirth
                });
            }
            catch (Exception ex)
            {
                TryLogToWatchDog("ERROR", "CourseAdmin Login Exception: " + ex.Message);
                return StatusCode(500, new { message = "Server error. Please try again later.", error = ex.Message });
            }
        }
        /// <summary>
        /// Builds a numeric code from cryptographically random bytes by reducing each byte modulo
        /// 10 and mapping it to a digit. Example: bytes 7 and 255 give the digits 7 and 5, so that
        /// pair becomes 75. With the default length the code has 32 digits.
        /// </summary>
        public static string GenerateSecureKey(int length = 32)
        {
            const string validChars = "0123456789";
            var bytes = new byte[length];
            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            var result = new StringBuilder(length);
            foreach (var b in bytes)
            {
                result.Append(validChars[b % validChars.Length]);
            }
            return result.ToString();
        }

        /// <summary>
        /// Creates a new email OTP for an admin and queues the email job. A retry limit is tracked
        /// on the newest OTP row for the email, and the admin must also have an OTP preferences
        /// row.
        /// </summary>
        [AllowAnonymous]
        [HttpPost]
        [Route("request_otp")]
        public async Task<IActionResult> RequestOtp([FromBody] otp_request request)
        {
            try
            {
                using var context = new gallenex_incheckContext1();
                if (string.IsNullOrWhiteSpace(request.Email))
                    return Unauthorized(new { message = "Invalid email." });

                // Find user by email (case insensitive)
                var user = await context.Admins
                    .FirstOrDefaultAsync(u => u.Email.ToLower() == request.Email.ToLower());

                if (user == null)
                    return Unauthorized(new { message = "Email Id not found !" });

                var otpPreferences = await context.ApmotppreferenceCourseadmins
                    .FirstOrDefaultAsync(p => p.AdmId == user.Admid);

                if (otpPreferences == null)
                    return BadRequest(new { message = "OTP preferences not found" });


                // Generate OTP
                var otp = GenerateSecureKey();

                // Check if there was a previous OTP request for the same email
                var recentOtp = context.ApmincheckOtpmaster
                    .Where(x => x.Otpemail == user.Email)
                    .OrderByDescending(x => x.Otptimestamp)
                    .FirstOrDefault();

                // Handle email OTP retry logic
                if (recentOtp != null)
                {
                    // Blocks when the newest row is already marked retried and is less than 30
                    // minutes old. wait_time is what remains of the 1800-second window: a row sent
                    // 10 minutes ago gives 1800 − 600 = 1200 seconds. This path still returns 200,
                    // with is_retried false.
                    if (recentOtp.Retried == 1 &&
                        recentOtp.Otptimestamp.HasValue &&
                        recentOtp.Otptimestamp.Value > DateTime.UtcNow.AddMinutes(-30))
                    {
                        var timeRemaining = (int)(1800 - (DateTime.UtcNow - recentOtp.Otptimestamp.Value).TotalSeconds);
                        return Ok(new
                        {
                            is_retried = false,
                            wait_time = timeRemaining,
                            message = $"Seems you have crossed the maximum number of attempts, please try again after {timeRemaining} sec"
                        });
                    }

                    // The retry flag cycles. On a first request there is no prior row, so the new
                    // row gets Retried 0. A second request flips that row to 1, and the new row
                    // copies the 1. A third request within 30 minutes of the second is blocked
                    // above. After 30 minutes the newest row's flag is reset to 0, and the new row
                    // starts again from 0.
                    if (recentOtp.Retried == 0)
                    {
                        recentOtp.Retried = 1;
                        // The old row's flag is saved before the new row is inserted.
                        context.SaveChanges();
                    }
                    else if (recentOtp.Otptimestamp.HasValue && recentOtp.Otptimestamp.Value <= DateTime.UtcNow.AddMinutes(-30))
                    {
                        recentOtp.Retried = 0;
                        context.SaveChanges();
                    }
                }

                // Insert new OTP record for email
                var newOtp = new Apmincheckotpmaster
                {
                    Otp = otp,
                    Otptimestamp = DateTime.UtcNow,
                    Isverified = 0,
                    Otpemail = user.Email,
                    Retried = recentOtp?.Retried ?? 0
                };
                // The new row becomes the newest for this email, so it is the one verify_otp
                // checks and the next request_otp reads.
                context.ApmincheckOtpmaster.Add(newOtp);
                await context.SaveChangesAsync();

                // The job receives the admin's email, name, subject and role. OtpTime is local
                // server time, while the OTP row stores UTC.
                var emailJobData = new JobDataMap
                {
                    {"UserEmail", user.Email},
                    { "username", user.Admname },
                    { "email",user.Email},
                    { "subject_otp","Otp for login ." },
                    { "OtpTime", DateTime.Now },
                     { "roleuser","CourseAdmin"},
                    {"password",""}
                };

                var emailJobKey = DataLayer.Jobs.JobKeys.SendNewEmailLoginOtpDetails;

                // GetService returns null when no IBackgroundJobManager is registered. The
                // null-conditional call then skips the job, and the endpoint still reports
                // success.
                var backgroundJobManager = HttpContext.RequestServices.GetService<DataLayer.Helpers.IBackgroundJobManager>();

                // The returned task is not awaited, so the response does not wait for the job to
                // be scheduled.
                backgroundJobManager?.ExecuteAsync(emailJobKey, emailJobData);
                    
                TryLogToWatchDog("INFO", $"OTP requested for CourseAdmin {user.Admid} email {user.Email}");

                // Success always names email as the only channel. The preferences row is checked
                // for existence, but its values are not read here.
                return Ok(new
                {
                    email = user.Email,
                    message = "otp is send to your Email .",
                    is_retry = false,
                    wait_time = 0,
                    notification_mode = new
                    {
                        is_email = true,
                        is_sms = false,
                        is_whatsapp = false
                    }
                });
            }
            catch (Exception ex)
            {
                TryLogToWatchDog("ERROR", "CourseAdmin RequestOtp Exception: " + ex.Message);
                return StatusCode(500, new { message = "Server error. Please try again later.", error = ex.Message });
            }
        }
        /// <summary>
        /// Checks a submitted OTP against the newest OTP row for the email. An already verified row
        /// returns 200 with a notice, and a row older than 120 seconds is cleared and rejected. A
        /// matching code inside the window writes a login log entry and marks the row verified.
        /// </summary>
        [AllowAnonymous]
        [HttpPost]
        [Route("verify_otp")]
        public async Task<IActionResult> VerifyOtp([FromBody] verify_otp_request request)
        {
            try
            {
                using var context = new gallenex_incheckContext1();

                if (string.IsNullOrWhiteSpace(request.email))
                    return BadRequest(new { message = "Invalid email." });

                // Find admin user using request.Email
                var user = await context.Admins
                    .FirstOrDefaultAsync(u => u.Email.ToLower() == request.email.ToLower());

                if (user == null)
                    return Unauthorized(new { message = "Invalid email. OTP not found !" });

                // Find OTP record using request.Email
                var otpRecord = await context.ApmincheckOtpmaster
                    .Where(x => x.Otpemail == request.email)
                    .OrderByDescending(x => x.Otptimestamp)
                    .FirstOrDefaultAsync();

                // The OTP row lookup uses the email exactly as sent, while the admin lookup
                // ignores case, so a differently cased email can find the admin yet miss its OTP
                // rows.
                if (otpRecord == null)
                    return Unauthorized(new { message = "OTP not found !" });

                // Once the newest row is verified, every later attempt gets this reply, whatever
                // code is sent.
                if (otpRecord.Isverified == 1)
                    return Ok(new
                    {
                        user_id = user.Admid,
                        message = "OTP is already used."
                    });

                // OTP valid only for 120 seconds
                if (otpRecord.Otptimestamp.HasValue && (DateTime.UtcNow - otpRecord.Otptimestamp.Value).TotalSeconds > 120)
                {
                    // Clearing the code means a later correct code can no longer match. The row
                    // stays the newest until a new OTP is requested.
                    otpRecord.Otp = null;
                    await context.SaveChangesAsync();

                    return Unauthorized(new
                    {
                        user_id = user.Admid,
                        message = "OTP Expired."
                    });
                }

                // The stored code and the submitted one are compared as exact, case-sensitive
                // strings.
                if (otpRecord.Otp == request.otp)
                {
                    // request_otp inserts every row with Isverified 0, and verified rows returned
                    // earlier, so a successful match here writes a log entry.
                    if (otpRecord.Isverified is 0)
                    {
                        var logobj = new UserLog
                        {
                            AppUserId = user.Admid,
                            Logintime = DateTime.UtcNow,
                            Logintype = "coursadmin",
                            Loginstatus = "success",
                            Loginipaddress = HttpContext.Connection.RemoteIpAddress?.ToString()
                        };
                        TryLogToWatchDog("INFO", $"OTP success login for CourseAdmin {user.Admid}");
                        // Update on a new object whose generated key is unset is tracked as an
                        // insert, so this adds a login log row.
                        context.UserLogs.Update(logobj);
                        context.SaveChanges();
                    }
                    // Re-checks the 120-second window. The final 'OTP verified .' reply is reached
                    // in practice only by a row with no timestamp, which skips both time checks
                    // and is never marked verified.
                    if (otpRecord.Otptimestamp.HasValue && (DateTime.UtcNow - otpRecord.Otptimestamp.Value).TotalSeconds <= 120)
                    {
                        otpRecord.Isverified = 1;
                        context.ApmincheckOtpmaster.Update(otpRecord);
                        context.SaveChanges();

                        TryLogToWatchDog("INFO", $"OTP verified for CourseAdmin {user.Admid} email {request.email}");
                        return Ok(new
                        {
                            user_id = user.Admid,
                            message = "OTP Verified Successfully !"
                        });
                    }

                    return Ok(new
                    {
                        user_id = user.Admid,
                        message = "OTP verified ."
                    });
                }
                else
                {
                    // A wrong code returns 400 and leaves the row unchanged, so the same OTP can
                    // be tried again within its window.
                    return BadRequest(new
                    {
                        user_id = user.Admid,
                        message = "OTP DO NOT MATCHED !"
                    });
                }
            }
            catch (Exception ex)
            {
                TryLogToWatchDog("ERROR", "CourseAdmin VerifyOtp Exception: " + ex.Message);
                return StatusCode(500, new { message = "Server error. Please try again later.", error = ex.Message });
            }
        }

        /// <summary>
        /// Starts a password reset for an admin that exists and has an OTP preferences row. It
        /// passes the email and name to SendPasswordReset and returns the email on success.
        /// </summary>
        [AllowAnonymous]
        [HttpPost]
        [Route("forgot_password")]
        public async Task<IActionResult> ForgotPassword([FromBody] reset_password_request request)
        {
            try
            {
                using var context = new gallenex_incheckContext1();
                if (string.IsNullOrWhiteSpace(request.email))
                    return BadRequest(new { message = "Invalid email." });

                // Find user by email (case insensitive)
                var user = await context.Admins
                    .FirstOrDefaultAsync(u => u.Email.ToLower() == request.email.ToLower());

                if (user == null)
                    return Unauthorized(new { message = "Email Id not found !" });

                var otpPreferences = await context.ApmotppreferenceCourseadmins
                    .FirstOrDefaultAsync(p => p.AdmId == user.Admid);

                if (otpPreferences == null)
                    return BadRequest(new { message = "OTP preferences not found" });

                await Carai_UserData.SendPasswordReset(context, user.Email, user.Admname);
                TryLogToWatchDog("INFO", $"ForgotPassword requested for email {request.email}");
                return Ok(new
                {
                    email = user.Email,
                    message = $"Reset password link has been sent to registered  Email id !",
                });
            }
            catch (Exception ex)
            {
                TryLogToWatchDog("ERROR", "CourseAdmin ForgotPassword Exception: " + ex.Message);
                return StatusCode(500, new { message = "Server error. Please try again later.", error = ex.Message });
            }
        }

        /// <summary>
        /// Completes a reset. The email and request id must match an unused reset row no more than
        /// 240 minutes old. The new password is stored as a BCrypt hash and the row is marked used,
        /// and both changes go out in one save, so a request id works only once.
        /// </summary>
        [AllowAnonymous]
        [HttpPost]
        [Route("reset_password")]
        public async Task<IActionResult> ResetPassword([FromBody] resetpasswordrequest request)
        {
            try
            {
                using var context = new gallenex_incheckContext1();

                if (string.IsNullOrWhiteSpace(request.email) || string.IsNullOrWhiteSpace(request.request_id) || string.IsNullOrWhiteSpace(request.password))
                    return BadRequest(new { message = "Invalid request." });

                var resetRequest = await context.ApmincheckPasswordresets
                    .Where(r => r.Email == request.email && r.Requestid == request.request_id && r.Usedstatus == 0)
                    .OrderByDescending(r => r.Requestedtimestamp)
                    .FirstOrDefaultAsync();

                if (resetRequest == null)
                {
                    return BadRequest(new
                    {
                        message = "Reset password link is expired !",
                        status = 0
                    });
                }

                // A row with no timestamp skips this age check. Example: a request made 250
                // minutes ago exceeds 240 and is rejected.
                if (resetRequest.Requestedtimestamp.HasValue &&
                    (DateTime.UtcNow - resetRequest.Requestedtimestamp.Value).TotalMinutes > 240)
                {
                    return BadRequest(new { message = "Reset password link has been expired .", status = 0 });
                }

                // The reset row was matched on the exact email, while this admin lookup ignores
                // case.
                var user = await context.Admins
                    .FirstOrDefaultAsync(u => u.Email.ToLower() == request.email.ToLower());

                if (user == null)
                    return NotFound(new { message = "Email Id not found !" });

                // HashPassword generates a new salt and embeds it in the hash, which Verify reads
                // at login.
                user.Admpassword = BCrypt.Net.BCrypt.HashPassword(request.password);
                context.Admins.Update(user);

                resetRequest.Usedstatus = 1;
                context.ApmincheckPasswordresets.Update(resetRequest);

                await context.SaveChangesAsync();

                TryLogToWatchDog("INFO", $"Password reset for CourseAdmin {user.Admid} email {request.email}");
                return Ok(new
                {
                    message = "Reset Password Successful !",
                    status = 1
                });
            }
            catch (Exception ex)
            {
                TryLogToWatchDog("ERROR", "ResetPassword Exception: " + ex.Message);
                return StatusCode(500, new { message = "Server error. Please try again later.", error = ex.Message });
            }
        }

        /// <summary>
        /// Records the admin's term-condition value and stamps the change time in UTC. Unlike the
        /// other actions here, it has no AllowAnonymous and no try block, so exceptions pass to the
        /// framework.
        /// </summary>
        [HttpPut("update_termcondition")]
        public async Task<IActionResult> UpdateTermCondition([FromBody] UpdateTermConditionRequest request)
        {
            using var context = new gallenex_incheckContext1();
            var user = await context.Admins
                .FirstOrDefaultAsync(u => u.Admid == request.course_admin_id);

            if (user == null)
                return NotFound(new { message = "user not found" });

            user.Termcondition = request.termcondition;
            user.Termconditionupdateddate = DateTime.UtcNow;

            context.Admins.Update(user);
            await context.SaveChangesAsync();

            return Ok(new
            {
                status = 1,
                message = "Term condition updated successfully"
            });
        }
    }
}
