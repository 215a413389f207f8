/*
 * Exposes repair and breakdown operations under api/Repair. Each action binds its request, passes
 * it to a new RepairBL instance and returns that result as the response body. The controller holds
 * no fields, so no state is shared between requests or actions. Validation, saving and ordering
 * are left to RepairBL. With [ApiController], complex parameters that have no attribute are bound
 * from the JSON body, and invalid models get a 400 response before the action runs.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using DataLayer;
using DataLayer.Models.Request.Tutorial;
using DataLayer.Models.Request.Paging;
using DataLayer.Models.Request.Repair;
using BusinessRepository.Repair;
using DataLayer.Models.ViewModel;
using Microsoft.AspNetCore.SignalR;
using DataLayer.Models.Response.Repair;

namespace Controller.Controllers.Repair
{
    /// <summary>
    /// [controller] is replaced by the class name without its Controller suffix, so every route
    /// below starts with api/Repair.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class RepairController : ControllerBase
    {
        [HttpPost("create_repair")]
        public async Task<ActionResult> CreateRepair(Repair_Create repair_Create )// New Driver
        {           
            // The response is 200 whenever CreateRepairAsync completes, whatever value it returns,
            // and any exception it throws is not caught here.
            return Ok(await new RepairBL().CreateRepairAsync(repair_Create));
        }


        [HttpGet("get_repairpaging")]
        public async Task<IActionResult> GetAllrepair([FromQuery] CompanyRequest queryParameters)// New Driver
        {
            // CompanyRequest properties are bound from the query string, so paging options travel
            // as URL parameters.
            return Ok(await new RepairBL().GetrepairDetailsPagingAsync(queryParameters));
        }


        [HttpGet("get_repairById")]
        public async Task<IActionResult> GetRepairById([FromQuery] int repair_id)// New Driver
        {
            return Ok(await new RepairBL().GetRepairByIdAsync(repair_id));
        }


        [HttpPut]
        [Route("update_Repair")]
        public async Task<IActionResult> UpdateRepair(Repair_UpdateRequest repair_UpdateRequest)// update Driver
        {
            return Ok(await new RepairBL().UpdateRepairAsync(repair_UpdateRequest));
        }


        [HttpPut]
        [Route("update_RepairComponent")]
        public async Task<IActionResult> UpdateRepairComponent(RepairComponent_Update repairComponent_Update)// update Driver
        {
            return Ok(await new RepairBL().UpdateRepairCopomentAsync(repairComponent_Update));
        }


        [HttpPut]
        [Route("update_RepairStatus")]
        public async Task<IActionResult> UpdateRepairStatus(Repair_Status repairComponent_Update)// update Driver
        {
            return Ok(await new RepairBL().RepairStatusAsync(repairComponent_Update));
        }

        [HttpPost("create_breakdown")]
        public async Task<ActionResult> CreateBreakdown(Breakdown_Create breakdown_Create)// New Driver
        {
            return Ok(await new RepairBL().CreateBreakdownAsync(breakdown_Create));
        }

        [HttpGet("get_Announce")]
        public async Task<ActionResult> GetAnnouncement(int tripid)// New Driver
        {
            // tripid is a simple type with no attribute, so it is read from the query string, and
            // a missing value binds as 0 and is passed on.
            return Ok(await new RepairBL().GetAnnouncementbyid(tripid));
        }



        [HttpGet("get_inspectionservice")]
        public async Task<IActionResult> GetAllinspectionservice(int tripid)// New Driver
        {
            return Ok(await new RepairBL().GetAllinspectionserviceAsync(tripid));
        }

        [HttpPut]
        [Route("update_summary")]
        public async Task<IActionResult> UpdateRepairsemmary(SummaryRepair summaryRepair)
        {
            return Ok(await new RepairBL().UpdateRepairsemmaryAsync(summaryRepair));
        }

        [HttpGet]
        [Route("get_repairlogbyid")]
        public async Task<ActionResult<Repair_Logs>> GetRepairLogId(int repairid)//update travel service
        {

            // Unlike its neighbours this action does not call Ok; the implicit conversion to
            // ActionResult<Repair_Logs> makes the returned value the body.
            return await new RepairBL().GetRepairLogId(repairid);
        }


        [HttpGet("get_invoicerepairpaging")]
        public async Task<IActionResult> GetAllrepairinvoice([FromQuery] CompanyRequest queryParameters)// New Driver
        {
            return Ok(await new RepairBL().GetrepairInvoiceDetailsPagingAsync(queryParameters));
        }

        /// <summary>
        /// Retrieves repair details by service with paging support
        /// </summary>
        [AllowAnonymous]
        [HttpGet("get_repairpagingservice")]
        public async Task<IActionResult> GetAllrepairbasedservice([FromQuery] CompanyRequestservice queryParameters)// New Driver
        {
            // [AllowAnonymous] lets this action skip authorization set on the controller or
            // globally, and it calls the admin paging method with the CompanyRequestservice query.
            return Ok(await new RepairBL().GetrepairDetailsPagingadminAsync(queryParameters));
        }

    }
}
