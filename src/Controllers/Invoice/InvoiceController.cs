using DataLayer.Models.Child.Invoice;
using DataLayer.Models.Entities.Invoice;
using DataLayer.Models.Master.Course_Admin;
using DataLayer.Models.Request.Invoices;
using DataLayer.Models.Request.Paging;
using DataLayer.Repository.Concreate;
using DataLayer.Sender;
using Microsoft.AspNetCore.Mvc;
using System;

namespace Controller.Controllers.Invoice
{
    [Route("api/[controller]")]
    [ApiController]
    public class InvoiceController : ControllerBase
    {
        [HttpPost("create_invoice")]
        public async Task<ActionResult>CreateInvoice([FromForm]Invoice_Create invoice_Create)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new InvoiceApi_Repo(dbcon);
               var data= await repo.CreateInvoice(invoice_Create);
              if(data.status == 1)
                {
                    return Ok(data);
                }
                else
                {
                     return StatusCode(406, data);
                }
            }
        }

        [HttpPost("create_component")]
        public async Task<ActionResult>Create_component([FromBody]List<Invoice_repaircomponents_Create> invoiceRepairComponents)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new InvoiceApi_Repo(dbcon);
               var data = await repo.create_compoent(invoiceRepairComponents);
                if (data.status == 1)
                {
                    return Ok(data);
                }
                else
                {
                    return StatusCode(406, data);
                }
         
            }
        }
        [HttpGet("repaircomponentbyid")]
        public async Task<IActionResult> GetRepairComponentById(int id)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new InvoiceApi_Repo(dbcon);
                var repaircomponentId = await repo.GetByIdRepairComponent(id);
                if (repaircomponentId.status == 1)
                {
                    return Ok(repaircomponentId);
                }
                else
                {
                    return NotFound(repaircomponentId);
                }
            }
        }
        [HttpGet("get_invoicebyid")]
        public async Task<IActionResult>GetInvoiceById([FromQuery]int invoice_id)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new InvoiceApi_Repo(dbcon);
                var company_Id = await repo.GetByInvoiceId(invoice_id);
                if(company_Id.status == 1)
                {
                   return Ok(company_Id); 
                }
                else
                {
                    return NotFound(company_Id);
                }
            }
        }
        [HttpPut("deleteinvoice")]
        public async Task<IActionResult>Delete(int id)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new InvoiceApi_Repo(dbcon);
                var delete_invoice = await repo.Delete(id);
                if(delete_invoice.status == 1)
                {
                    return Ok(delete_invoice);
                }
                else if (delete_invoice.status == -1)
                {
                    return StatusCode(412, delete_invoice);
                }
                else
                {
                    return StatusCode(406, delete_invoice);
                }
            }
        }
        [HttpGet("get_invoicepaging")]
        public async Task<IActionResult>GetAllInvoice([FromQuery]CompanyRequest queryParameters)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new InvoiceApi_Repo(dbcon);
                var company_Invoice = await repo.GetByInvoiceIdPaging(queryParameters);
                if (company_Invoice != null && company_Invoice.Items.Count > 0)
                {
                    return Ok(company_Invoice);
                }
                else
                {
                    return NotFound(company_Invoice);
                }
            }
        }
        [HttpPut, Route("update_invoice"),Consumes("multipart/form-data")]
        public async Task<IActionResult> Updatetrip([FromForm] Invoice_Update invoice_Update)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new MediaHandler(dbcon);
                var type = "update";
                var updatetrip = await repo.UpdateInvoice(invoice_Update,type);
                if (updatetrip.status == 1)
                {
                    return Ok(updatetrip);
                }
                else if (updatetrip.status == -1)
                {
                    return StatusCode(409, updatetrip);
                }
                else
                {
                    return NotFound(updatetrip);
                }
            }
        }

        [HttpGet, Route("get_invoicelogbyid")] 
        public async Task<ActionResult<Invoice_Log>>GetTripLogid(int invoiceid)
        {
            try
            {
                using (var dbcon = new DBConnection())
                {
                    var repo = new InvoiceApi_Repo(dbcon);
                    var repsonse = await repo.GetInvoiceLogId(invoiceid);

                    if(repsonse != null)
                    {
                        return Ok(repsonse);
                    }
                    else
                    {
                        return BadRequest();
                    }
                  
                }
            }
            catch (Exception ex)
            {
               

            }
            return StatusCode(500);
        }

        [HttpGet("get_userbasedinvoicepaging")]
        public async Task<IActionResult> GetAllInvoicebyUserId([FromQuery] Invoice_Paging queryParameters)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new InvoiceApi_Repo(dbcon);
                var company_Invoice = await repo.GetByUserInvoiceIdPaging(queryParameters);
                if (company_Invoice != null && company_Invoice.Items.Count > 0)
                {
                    return Ok(company_Invoice);
                }
                else
                {
                    return NotFound(company_Invoice);
                }
            }
        }
        [HttpGet("get_invoiceuserbasedbyid")]
        public async Task<IActionResult> GetInvoiceuserById([FromQuery] int invoice_id,int user_id)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new InvoiceApi_Repo(dbcon);
                var company_Id = await repo.GetByInvoiceUserId(invoice_id,user_id);
                if (company_Id.status == 1)
                {
                    return Ok(company_Id);
                }
                else
                {
                    return NotFound(company_Id);
                }
            }
        }
        [HttpPut("update_inspectionstatus")]
        public async Task<IActionResult> UpdateInspectionStatus([FromBody] Invoice_Status invoice_Status)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new InspectionStatus_Repo(dbcon);
                    var checklistinspection = await repo.UpdateInspectionStatuschecklist(invoice_Status);
                    if (checklistinspection.status == 1)
                    {
                        return Ok(checklistinspection);
                    }
                    else if (checklistinspection.status == -1)
                    {
                        return StatusCode(409, checklistinspection);
                    }
                    else
                    {
                        return StatusCode(406, checklistinspection.Message);
                    }               
            }
        }

        [HttpPut("update_paymentkeylive")]
        public async Task<IActionResult> UpdatePaymentKey(Payment_Keylive payment_Keylive_Update)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new Payment_KeyRepo(dbcon);
                var checklistinspection = await repo.UpdatePaymentLive(payment_Keylive_Update);
                if (checklistinspection.status == 1)
                {
                    return Ok(checklistinspection);
                }
                else if (checklistinspection.status == -1)
                {
                    return StatusCode(409, checklistinspection);
                }
                else
                {
                    return StatusCode(406, checklistinspection.Message);
                }
            }
        }
        [HttpGet("GetPaymentKeys")]
        public async Task<IActionResult> GetPaymentKeys()
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new Payment_KeyRepo(dbcon);
                var checklistinspection = await repo.GetPaymentKeylive();
                if (checklistinspection.status == 1)
                {
                    return Ok(checklistinspection);
                }
                else if (checklistinspection.status == -1)
                {
                    return StatusCode(409, checklistinspection);
                }
                else
                {
                    return StatusCode(406, checklistinspection.Message);
                }
            }
        }
    }
}
