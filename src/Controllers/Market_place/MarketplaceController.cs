/*
 * Provides read-only marketplace endpoints under api/Marketplace for paging course admins and for
 * listing and detailing courses and products. Each is a GET that returns 200 with no body and
 * shares no state with the others.
 */
using DataLayer.Models.Request.Paging;
using DataLayer.Models.Request.Tutorial;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using System.Web;

namespace Controller.Controllers.Market_place
{
    [Route("api/[controller]")]
    [ApiController]
    public class MarketplaceController : ControllerBase
    {

        /// <summary>
        /// [FromQuery] binds each CompanyRequest property from a query-string key of the same name,
        /// so paging values travel in the URL.
        /// </summary>
        [HttpGet("courseadminpaging")]
        public async Task<IActionResult> GetCourseadmin([FromQuery] CompanyRequest queryParameters)
        {
         

            return Ok();
        }



        /// <summary>
        /// Both ids come from the query string, e.g. coursebyid?courseAdminId=4&amp;typeid=2.
        /// Omitted ones bind 0.
        /// </summary>
        [HttpGet("coursebyid")]
        public async Task<IActionResult> GetCoursesByAdminId(int courseAdminId,int typeid)
        {
          

            return Ok();
        }


        [HttpGet("marketplace-list")]
        public async Task<IActionResult> GetCourseAdminList([FromQuery] CompanyRequestmarket queryParameters)
        {
           
            return Ok();
        }


        [HttpGet("marketplace-course-detail")]
        public async Task<IActionResult> GetCourseDetailByAdminId(int courseAdminId, int userId)
        {
           

            return Ok();
        }


        /// <summary>
        /// Products page with the same CompanyRequest type as course-admin paging, while the course
        /// marketplace list uses CompanyRequestmarket.
        /// </summary>
        [HttpGet("marketplace-product-list")]
        public async Task<IActionResult> GetProductAdminList([FromQuery] CompanyRequest queryParameters)
        {
            
            return Ok();
        }


        /// <summary>
        /// productAdminId and userId are read from the query string, as in the course detail
        /// action.
        /// </summary>
        [HttpGet("marketplace-product-detail")]
        public async Task<IActionResult> GetProductDetailByAdminId(int productAdminId, int userId)
        {
            
            return Ok();
        }
    }
}
