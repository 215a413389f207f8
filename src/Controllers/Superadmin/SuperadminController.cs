/*
 * Provides sign-in, one-time-code and password-reset endpoints under api/Superadmin. Every action
 * carries [AllowAnonymous], so any authorization policy configured elsewhere is skipped for these
 * routes. Each action returns an empty 200 OK whatever body arrives, and no state links the OTP
 * request, verification and reset steps.
 */
using DataLayer.Models;
using DataLayer.Models.Request;
using DataLayer.Models.Request.Super_admin;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Net.NetworkInformation;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
namespace Controller.Controllers.Superadmin;

[Route("api/[controller]")]
[ApiController]
public class SuperadminController : ControllerBase
{
    [AllowAnonymous]
    [HttpPost("login")]
    public async Task<IActionResult> Login([FromBody] login_request request)
    {
      

        return Ok();
    }

    /// <summary>
    /// Being static, this method is not discovered as an action and has no route; it ignores length
    /// and returns an empty string for any value.
    /// </summary>
    public static string GenerateSecureKey(int length = 32)
    {
       
        return "";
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

    [AllowAnonymous]
    [HttpPost("forgot_password")]
    public async Task<IActionResult> ForgotPassword([FromBody] reset_password_request request)
    {
      
        return Ok();
    }

    [AllowAnonymous]
    [HttpPost("reset_password")]
    public async Task<IActionResult> ResetPassword([FromBody] resetpasswordrequest request)
    {
       
        return Ok();
    }

 
}
