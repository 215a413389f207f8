/*
 * Exposes company endpoints under api/Company. Each action creates a new CompanyService, awaits
 * one service call with the bound request data, and returns the result wrapped in 200 OK. No state
 * is shared between actions or requests. Lookups, updates, status changes, deletion, paging and
 * counts all pass straight through to the service, and this class only checks for null or zero
 * input.
 */
using DataLayer.Models.Request.Company;
using DataLayer.Models.Request.Paging;
using DataLayer.Models.Request.Tutorial;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Repository.Service;
using static System.Net.Mime.MediaTypeNames;

namespace Controller.Properties.Company
{
    [Route("api/[controller]")]
    [ApiController]

    public class CompanyController : ControllerBase
    {
        [HttpGet]

        [Route("get_companies")]
        public async Task<IActionResult> GetCompany()
        {

            CompanyService service = new CompanyService();
            var data = await service.GetCompany();
            return Ok(data);

        }
        [HttpPost]

        [Route("get_companyby_id")]

        public async Task<ActionResult> GetByCompanyId([FromBody] Company_Getid company_Getid)
        {

            // Returns 400 with no body when the bound request is null. Otherwise the whole request
            // object is handed to the service.
            if (company_Getid == null)

            {
                return BadRequest();
            }

            CompanyService service = new CompanyService();
            var data = await service.GetByCompanyId(company_Getid);
            return Ok(data);
        }

        [HttpPut]

        [Route("update_company")]

        public async Task<IActionResult> UpdateCompanyAsync([FromForm] Company_Update company_Update)
        {

            // This model binds from form fields rather than JSON, so clients must send multipart
            // or URL-encoded form data.
            if (company_Update == null)

                return BadRequest();
            CompanyService service = new CompanyService();
            var data = await service.UpdateCompany(company_Update);
            return Ok(data);

        }

        /// <summary>
        /// The route ends in the literal segment "id" rather than a parameter. For a complex type
        /// like Update_Status, ApiController infers binding from the request body.
        /// </summary>
        [HttpPut("update_status/company/id")]
        public async Task<IActionResult> UpdateCompanyStatus(Update_Status update_Status)
        {

            if (update_Status == null)
                return BadRequest();

            CompanyService service = new CompanyService();
            var data = await service.UpdateCompanyStatus(update_Status);
            return Ok(data);
        }

        [HttpDelete("deletecompany")]
        public async Task<IActionResult> Delete(int id)

        {

            // id comes from the query string. A missing id leaves it at 0, which gets a 400 and
            // never reaches the service.
            if (id != 0)

            {
                CompanyService service = new CompanyService();
                var data = await service.Delete(id);
                return Ok(data);

            }

            return BadRequest("Invalid request dela");

        }


        [HttpGet("companypaging")]
        public async Task<IActionResult> GetCompanies([FromQuery] CompanyRequest queryParameters)
        {
            // The query-string values are forwarded without any checks here.
            CompanyService service = new CompanyService();
            var data = await service.GetCompanyPaging(queryParameters);
            return Ok(data);
        }


        [HttpGet("companyallcount")]
        public async Task<IActionResult> GetActiveCompanyCount()
        {
  
                CompanyService service = new CompanyService();
                var data = await service.GetActiveCompanyCount();
                return Ok(data);
            
        }

        [HttpGet("counts-active-inactive")]
        public async Task<IActionResult> GetActiveAndInactiveCompanyCounts()
        {
            CompanyService service = new CompanyService();
            var data = await service.GetActiveAndInactiveCompanyCounts();
            return Ok(data);
        }
    }
}
