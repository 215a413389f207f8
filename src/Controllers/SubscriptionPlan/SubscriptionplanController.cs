/*
 * Serves subscription price plans under api/Subscriptionplan. Each action creates a new business
 * object for the request, passes the bound input through and returns the result with status 200.
 * Most actions use Subscription_PlanBL, but the discounted-market lookup goes to
 * SubscriptionFlowService and the amount-difference lookup goes to SubscriptionPlanBL. No state is
 * kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using DataLayer;
using DataLayer.Models.Request.Paging;
using BusinessRepository.Price;
using DataLayer.Models.Request.Price;
using DataLayer.Models.Request.Subscription_PlanReq;
using DataLayer.Models.ViewModel;
using DataLayer.Models.Request.Tutorial;
using BusinessRepository.Subscription_Plan;
using DataLayer.Models.Response.Driver;


namespace Controller.Controllers.SubscriptionPlan
{
    [Route("api/[controller]")]
    [ApiController]
    public class SubscriptionplanController : ControllerBase
    {
        /// <summary>
        /// This is the only action here marked [AllowAnonymous], so it skips any authorization
        /// applied to the controller or globally.
        /// </summary>
        [AllowAnonymous]
        [HttpGet]
        [Route("get_subscriptionpriceplan")]
        public async Task<IActionResult> GetPricePlan() // New Company
        {
            return Ok(await new Subscription_PlanBL().GetpriceplanAsync());
        }

        [HttpGet]
        [Route("get_owneroperatordetails")]
        public async Task<IActionResult> GetDriverVehicledetails([FromQuery] CompanyRequest queryParameters) // New Company
        {
            return Ok(await new Subscription_PlanBL().OwnerOperatorDetailsAsync(queryParameters));
        }


        //Subscription_Admin_Api
        [HttpPost("create_subscriptionpriceplan")]
        public async Task<ActionResult> PostPricePlan([FromBody] Subscription_Create pricing)
        {
            return Ok(await new Subscription_PlanBL().CreatePlanDetailsAsync(pricing));
           
        }


        //get_subscriptionplanbyid
        [HttpPost]
        [Route("get_subscriptionplanbyid")]
        public async Task<ActionResult> GetByPlanId(Price_GetId price_GetId)
        {
            // The plan id arrives in a JSON body on a POST; under [ApiController] an empty body is
            // answered with 400, so price_GetId is not null when sub_id is read.
            return Ok(await new Subscription_PlanBL().GetPlanDetailsAsync(price_GetId.sub_id));
        }

        [HttpPut]
        [Route("update_subscriptionpriceplan")]
        public async Task<IActionResult> UpdatePricePlan([FromBody] Subscription_Update update_Priceplan)
        {
            return Ok(await new Subscription_PlanBL().UpdatePlanDetailsAsync(update_Priceplan));
        }

        [HttpPut("update_subscriptionplanstatus")]
        public async Task<IActionResult> UpdatePlanStatus(Update_Status update_Status)
        {
            return Ok(await new Subscription_PlanBL().UpdatePlanstatusAsync(update_Status));

        }

        //Only for Admin Side and web side
        [HttpGet]
        [Route("get_subscriptionpriceplanweb")]
        public async Task<IActionResult> GetPricePlanall() // New Company
        {
            // This route calls GetpriceplanallAsync, which is a different method from the
            // GetpriceplanAsync used by the anonymous route above.
            return Ok(await new Subscription_PlanBL().GetpriceplanallAsync());
        }

        [HttpGet("GetmarketSubscription")]
        public async Task<IActionResult> GetDiscountedSubscriptions(int opdriver_id)
        {
            // opdriver_id is read from the query string, and a missing value binds as 0.
            return Ok(await new SubscriptionFlowService().GetDiscountedSubscriptionsAsync(opdriver_id));
        }

        [HttpGet("GetAmountDifferences")]
        public async Task<ActionResult<SubscriptionAmountDifferenceResponse>> GetAmountDifferences()
        {
            // The value is returned without Ok; the implicit conversion to
            // ActionResult<SubscriptionAmountDifferenceResponse> makes it the response body.
            return await new SubscriptionPlanBL().GetSubscriptionAmountDifferencesAsync();
        }


    }
}
