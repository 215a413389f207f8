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
    [Route("api/[controller]")]
    [ApiController]
    public class RepairController : ControllerBase
    {
        [HttpPost("create_repair")]
        public async Task<ActionResult> CreateRepair(Repair_Create repair_Create )// New Driver
        {           
            return Ok(await new RepairBL().CreateRepairAsync(repair_Create));
        }


        [HttpGet("get_repairpaging")]
        public async Task<IActionResult> GetAllrepair([FromQuery] CompanyRequest queryParameters)// New Driver
        {
            GeneralExecutionResponse entity = new GeneralExecutionResponse();
            entity = await new RepairBL().GetrepairDetailsPagingAsync(queryParameters);
            return Ok(entity);
        }


        [HttpGet("get_repairById")]
        public async Task<IActionResult> GetRepairById([FromQuery] int repair_id)// New Driver
        {
            GeneralExecutionResponse entity = new GeneralExecutionResponse();
            entity = await new RepairBL().GetRepairByIdAsync(repair_id);
            return Ok(entity);
        }


        [HttpPut]
        [Route("update_Repair")]
        public async Task<IActionResult> UpdateRepair(Repair_UpdateRequest repair_UpdateRequest)// update Driver
        {
            GeneralExecutionResponse entity = new GeneralExecutionResponse();
            entity = await new RepairBL().UpdateRepairAsync(repair_UpdateRequest);
            return Ok(entity);
        }


        [HttpPut]
        [Route("update_RepairComponent")]
        public async Task<IActionResult> UpdateRepairComponent(RepairComponent_Update repairComponent_Update)// update Driver
        {
            GeneralExecutionResponse entity = new GeneralExecutionResponse();
            entity = await new RepairBL().UpdateRepairCopomentAsync(repairComponent_Update);
            return Ok(entity);
        }


        [HttpPut]
        [Route("update_RepairStatus")]
        public async Task<IActionResult> UpdateRepairStatus(Repair_Status repairComponent_Update)// update Driver
        {
            GeneralExecutionResponse entity = new GeneralExecutionResponse();
            entity = await new RepairBL().RepairStatusAsync(repairComponent_Update);
            return Ok(entity);
        }

        [HttpPost("create_breakdown")]
        public async Task<ActionResult> CreateBreakdown(Breakdown_Create breakdown_Create)// New Driver
        {
            return Ok(await new RepairBL().CreateBreakdownAsync(breakdown_Create));
        }

        [HttpGet("get_Announce")]
        public async Task<ActionResult> GetBreakdown(int tripid)// New Driver
        {
            return Ok(await new RepairBL().GetAnnouncementbyid(tripid));
        }



        [HttpGet("get_inspectionservice")]
        public async Task<IActionResult> GetAllinspectionservice(int tripid)// New Driver
        {
            GeneralExecutionResponse entity = new GeneralExecutionResponse();
            entity = await new RepairBL().GetAllinspectionserviceAsync(tripid);
            return Ok(entity);
        }

        [HttpPut]
        [Route("update_summary")]
        public async Task<IActionResult> UpdateRepairsemmary(SummaryRepair summaryRepair)
        {
            GeneralExecutionResponse entity = new GeneralExecutionResponse();
            entity = await new RepairBL().UpdateRepairsemmaryAsync(summaryRepair);
            return Ok(entity);
        }

        [HttpGet]
        [Route("get_repairlogbyid")]
        public async Task<ActionResult<Repair_Logs>> GetTripLogid(int repairid)//update travel service
        {

            Repair_Logs generalExecutionResponse = new Repair_Logs();
            generalExecutionResponse = await new RepairBL().GetRepairLogId(repairid);
            return generalExecutionResponse;
        }


        [HttpGet("get_invoicerepairpaging")]
        public async Task<IActionResult> GetAllrepairinvoice([FromQuery] CompanyRequest queryParameters)// New Driver
        {
            GeneralExecutionResponse entity = new GeneralExecutionResponse();
            entity = await new RepairBL().GetrepairInvoiceDetailsPagingAsync(queryParameters);
            return Ok(entity);
        }

        /// <summary>
        /// Retrieves repair details by service with paging support
        /// </summary>
        [AllowAnonymous]
        [HttpGet("get_repairpagingservice")]
        public async Task<IActionResult> GetAllrepairbasedservice([FromQuery] CompanyRequestservice queryParameters)// New Driver
        {
            GeneralExecutionResponse entity = new GeneralExecutionResponse();
            entity = await new RepairBL().GetrepairDetailsPagingadminAsync(queryParameters);
            return Ok(entity);
        }

    }
}
