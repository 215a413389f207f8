using DataLayer.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Controller.Controllers.Certificate
{
    [Route("api/[controller]")]
    [ApiController]
    public class CertificateController : ControllerBase
    {
        // Create a certificate
        [AllowAnonymous]
        [HttpGet("GenerateCertificate")]
        public async Task<IActionResult> GenerateCertificate(int userId, int courseAdminId)
        {
            return new FileContentResult(new CertificateHelperData().GenerateCertificate_Admin(userId, courseAdminId), "application/pdf");
        }


    }
}
