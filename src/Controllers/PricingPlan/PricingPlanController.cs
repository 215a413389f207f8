/*
 * Exposes price plan endpoints under api/PricingPlan. Each action answers directly, without
 * calling any other type or holding state, so no call order applies. The create action echoes the
 * posted plan back as its response body. Every other action returns 200 with no body.
 */
using DataLayer.Models.Request.Price;
using DataLayer.Models.Request.Tutorial;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace Controller.Controllers.PricingPlan
{
    [Route("api/[controller]")]
    [ApiController]
    public class PricingPlanController : ControllerBase
    {
        
        [HttpPost("create_priceplan")]
        public async Task<ActionResult> PostPricePlan([FromBody] Create_Priceplan pricing)
        {

            // The response is the object that model binding built from the request, serialized
            // back, so a client receives what it sent.
            return Ok(pricing);

        }



        [AllowAnonymous]
        [HttpGet]
        [Route("get_priceplan")]
        public async Task<IActionResult> GetPricePlan()
        {
            return Ok();
        }
        [HttpPost]
        [Route("get_planby_id")]
        public async Task<ActionResult> GetByPlanId([FromBody] Price_GetId price_GetId)
        {

            return Ok();  
                                            

        }
        [HttpPut]
        [Route("update_priceplan")]
        public async Task<IActionResult> UpdatePricePlan([FromBody] Update_Priceplan update_Priceplan)
        {
           
            return Ok();

        }

        /// <summary>
        /// "id" is a literal path segment, not a route parameter, so the URL is
        /// api/PricingPlan/update_status/plan/id. ApiController infers the complex Update_Status
        /// parameter from the body.
        /// </summary>
        [HttpPut("update_status/plan/id")]
        public async Task<IActionResult> UpdatePlanStatus(Update_Status update_Status)
        {

            return Ok();
   
        }
        /// <summary>
        /// With no route placeholder, id is bound from the query string, e.g. deleteprice?id=3. A
        /// request without it binds 0.
        /// </summary>
        [HttpPut("deleteprice")]
        public async Task<IActionResult> Delete(int id)
        {
           
            return Ok();

        }

        [HttpGet("active-count")]
        public async Task<IActionResult> GetActivePlanCount()
        {
           
            return Ok();

        }
        [AllowAnonymous]

        [HttpGet("priceplanactive")]
        public async Task<ActionResult<IEnumerable<Priceplan_All>>> GetActivePricePlans()
        {
          
            // Ok() with no value sends an empty 200, not a list of the declared type.
            return Ok();

        }
        [HttpPost("best_priceplan")]
        public async Task<IActionResult> SetBestPricePlan([FromBody] Price_GetId price_GetId)
        {

            return Ok();

        }


    }

}
