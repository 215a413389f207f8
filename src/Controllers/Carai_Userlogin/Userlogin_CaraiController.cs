/*
 * Exposes anonymous user-account endpoints for registration, login, requesting and verifying an
 * OTP, forgotten password and password reset. Each action binds its request model, creates a fresh
 * Carai_UserData for that one call and returns its result as the body of a 200 response. No state
 * is kept in the controller between requests.
 */
using AppSettings.AppSetting;
using AppSettings.Token;
using DataLayer;
using DataLayer.Data;
using DataLayer.Models.Child.User;
using DataLayer.Models.Request.Super_admin;
using DataLayer.Models.ViewModel;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Controller.Controllers.Carai_Userlogin
{
    // Rev 9.0 Added
    [Route("api/[controller]")]
    [ApiController]
    public class Userlogin_CaraiController : ControllerBase
    {
        // Rev 9.0 Modified
        [AllowAnonymous]
        [HttpPost]
        [Route("register_user")]
        public async Task<IActionResult> Registeruser([FromForm] DataLayer.Models.Request.Carai_UserReq.Carai_CreateUser carai_CreateUser)
        {
            // Registration binds from form fields, while every other action here reads a JSON
            // body; the data layer's return value is sent back unchanged.
            return this.Ok(new Carai_UserData().Carai_UserRegistration(carai_CreateUser));



        }

        // Rev 9.0 Modified
        [AllowAnonymous]
        [HttpPost]
        [Route("user_login")]
        public async Task<IActionResult> Login([FromBody] login_request request)
        {
            // The status is 200 whenever this call returns normally, so the login outcome can only
            // be read from the returned body.
            return this.Ok(new Carai_UserData().Carai_UserLogin(request));


        }


        // Rev 9.0 Modified
        [AllowAnonymous]
        [HttpPost]
        [Route("userrequest_otp")]
        public async Task<IActionResult> RequestOtp([FromBody] otp_request request)
        {
            return this.Ok(new Carai_UserData().Carai_RequestOtp(request));


        }

        // Rev 9.0 Modified
        [AllowAnonymous]
        [HttpPost]
        [Route("userverify_otp")]
        public async Task<IActionResult> VerifyOtp([FromBody] verify_otp_request request)
        {
            return this.Ok(new Carai_UserData().Carai_VerifyOtp(request));


        }

        // Rev 9.0 Modified
        [AllowAnonymous]
        [HttpPost]
        [Route("userforgot_password")]
        public async Task<IActionResult> ForgotPassword([FromBody] reset_password_request request)
        {
            return this.Ok(new Carai_UserData().Carai_ForgotPassword(request));


        }

        // Rev 9.0 Modified
        [AllowAnonymous]
        [HttpPost]
        [Route("userreset_password")]
        public async Task<IActionResult> ResetPassword([FromBody] resetpasswordrequest request)
        {
            // Same pass-through shape as the others: only the request model type and the data
            // method called differ.
            return this.Ok(new Carai_UserData().Carai_ResetPassword(request));


        }





    }
}
