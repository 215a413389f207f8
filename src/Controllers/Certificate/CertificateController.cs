/*
 * Serves a user's course certificate as a PDF: course admins may request any user's certificate,
 * everyone else only their own.
 */
using DataLayer.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Security.Claims;

namespace Controller.Controllers.Certificate
{
    [Route("api/[controller]")]
    [ApiController]
    public class CertificateController : ControllerBase
    {
        // Create a certificate: for the signed-in user's own courses, or by a course admin
        [HttpGet("GenerateCertificate")]
        public async Task<IActionResult> GenerateCertificate(int userId, int courseAdminId)
        {
            // A missing NameIdentifier claim yields null, which never equals userId's text, so
            // such non-admin callers are refused.
            if (!User.IsInRole("CourseAdmin") && User.FindFirst(ClaimTypes.NameIdentifier)?.Value != userId.ToString())
                return Forbid();
            // The helper's bytes are returned directly with a PDF content type.
            return new FileContentResult(new CertificateHelperData().GenerateCertificate_Admin(userId, courseAdminId), "application/pdf");
        }


    }
}
