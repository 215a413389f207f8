/*
 * Handles anonymous sign-up and sign-in HTTP requests under the authentication route: company
 * registration from form fields, domain and company-list lookups, web and driver login, one-time
 * code request and check, and forgot and reset password, plus one terms-acceptance update. The
 * actions share no fields, so clients may call them in any order. A static helper creates random
 * Base64 keys and is not itself an endpoint.
 */
using DataLayer.Models.Request.Company;
using DataLayer.Models.Request.Course_Admin;
using DataLayer.Models.Request.Fleet_manager;
using DataLayer.Models.Request.Super_admin;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using Microsoft.Extensions.Configuration;
using static System.Net.Mime.MediaTypeNames;
using System.Data;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Http.Json;
using Microsoft.AspNetCore.Identity;
using System;
using System.Runtime.Intrinsics.Arm;
using System.Threading.Tasks;

namespace Controller.Controllers.Authentication
{
    /// <summary>
    /// The [controller] token is replaced by the class name without its Controller suffix.
    /// ApiController makes a request whose model state is invalid get a 400 response before the
    /// action body runs.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class authenticationController : ControllerBase
    {
        /// <summary>
        /// AllowAnonymous lets callers without a token reach this action even when an authorization
        /// requirement applies at a wider level. FromForm binds the model from multipart or
        /// URL-encoded form fields, not from JSON.
        /// </summary>
        [AllowAnonymous]
        [HttpPost]
        [Route("register")]
        public async Task<IActionResult> RegisterCompany([FromForm] company_registration_model companyModel)
        {
            return Ok();
        }

        /// <summary>
        /// domainName is read from the query string, for example GET
        /// api/authentication/check-domain?domainName=x.
        /// </summary>
        [AllowAnonymous]
        [HttpGet]
        [Route("check-domain")]
        public async Task<IActionResult> CheckDomain([FromQuery] string domainName)
        {
            return Ok();
        }

        /// <summary>
        /// This attribute sets the verb and the route template together, which gives GET
        /// api/authentication/get-company-list.
        /// </summary>
        [AllowAnonymous]
        [HttpGet("get-company-list")]
        public async Task<IActionResult> GetCompanyList()
        {
            return Ok();
        }

        /// <summary>
        /// Unlike register, login reads its body as JSON through FromBody. DriverLogin below uses a
        /// separate mobile request model on its own route.
        /// </summary>
        [AllowAnonymous]
        [HttpPost]
        [Route("login")]
        public async Task<IActionResult> Login([FromBody] company_login_request request)
        {
            return Ok();
        }
        /// <summary>
        /// Fills length bytes from the operating system's cryptographic random generator and
        /// returns them as Base64, so the text is longer than the byte count. With the default of
        /// 32 bytes, ceil(32/3) gives 11 four-character groups, so the result is 44 characters
        /// ending in one '=' pad. A length of 0 returns an empty string, and a negative length
        /// throws when the array is allocated. MVC does not route public static methods, so this is
        /// a helper and not an action.
        /// </summary>
        public static string GenerateSecureKey(int length = 32)
        {
            var keyBytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(keyBytes);
            }
            return Convert.ToBase64String(keyBytes);
        }

        /// <summary>
        /// Route matching ignores case, so api/authentication/driverlogin also reaches this action.
        /// </summary>
        [AllowAnonymous]
        [HttpPost]
        [Route("DriverLogin")]
        public async Task<IActionResult> DriverLogin([FromBody] company_login_request_mobile request)
        {
            return Ok();
        }

        [AllowAnonymous]
        [HttpPost("request_otp")]
        public async Task<IActionResult> RequestOtp([FromBody] otp_request request)
        {
            return Ok();
        }

        [AllowAnonymous]
        [HttpPost("verify_otp")]
        public async Task<IActionResult> VerifyOtp([FromBody] verify_otp_request request)
        {
            return Ok();
        }

        /// <summary>
        /// forgot_password and reset_password bind different request types, reset_password_request
        /// and resetpasswordrequest. A client must send each body in the shape of its own type.
        /// </summary>
        [AllowAnonymous]
        [HttpPost]
        [Route("forgot_password")]
        public async Task<IActionResult> ForgotPassword([FromBody] reset_password_request request)
        {
            return Ok();
        }

        [AllowAnonymous]
        [HttpPost]
        [Route("reset_password")]
        public async Task<IActionResult> ResetPassword([FromBody] resetpasswordrequest request)
        {
            return Ok();
        }

        /// <summary>
        /// This is the only action in the class without AllowAnonymous, so any authorization
        /// requirement applied globally reaches it while the other actions bypass it.
        /// </summary>
        [HttpPut("update_termcondition_fleetmanager")]
        public async Task<IActionResult> UpdateTermCondition([FromBody] UpdateTermConditionRequestfleet request)
        {
            return Ok();
        }
    }
}
