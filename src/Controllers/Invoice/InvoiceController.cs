/*
 * Exposes HTTP endpoints under api/Invoice for invoices and their repair components. They create,
 * read by id, page through, update and delete invoices; read an invoice log; change inspection
 * status from the invoice side; and read or update payment key settings. Each action opens its own
 * DBConnection in a using block, builds a repository on it (InvoiceApi_Repo for most invoice work,
 * MediaHandler for invoice updates, InspectionStatus_Repo and Payment_KeyRepo for the rest),
 * awaits one call and maps the result to an HTTP response. Most actions test a status field on the
 * result, but the paging and log endpoints test the result itself for null or emptiness.
 */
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
    /// <summary>
    /// The [controller] token makes the route prefix api/Invoice.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class InvoiceController : ControllerBase
    {
        /// <summary>
        /// Invoice_Create is bound from form fields so it can arrive as multipart data. Any status
        /// other than 1 is reported as 406, with no separate conflict code.
        /// </summary>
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

        /// <summary>
        /// The component list arrives as one JSON array and is passed whole to a single repository
        /// call. Status 1 gives 200, and anything else gives 406.
        /// </summary>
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
        /// <summary>
        /// Here a missing record and any other failure look the same to the client: every status
        /// other than 1 gives 404.
        /// </summary>
        [HttpGet("repaircomponentbyid")]
        public async Task<IActionResult> GetRepairComponentById(int id)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new InvoiceApi_Repo(dbcon);
                var repairComponent = await repo.GetByIdRepairComponent(id);
                if (repairComponent.status == 1)
                {
                    return Ok(repairComponent);
                }
                else
                {
                    return NotFound(repairComponent);
                }
            }
        }
        /// <summary>
        /// invoice_id is read from the query string, as are the other id parameters in this
        /// controller.
        /// </summary>
        [HttpGet("get_invoicebyid")]
        public async Task<IActionResult>GetInvoiceById([FromQuery]int invoice_id)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new InvoiceApi_Repo(dbcon);
                var invoice = await repo.GetByInvoiceId(invoice_id);
                if(invoice.status == 1)
                {
                   return Ok(invoice); 
                }
                else
                {
                    return NotFound(invoice);
                }
            }
        }
        /// <summary>
        /// Deletion is routed as PUT with the id in the query string. Status -1 maps to 412
        /// Precondition Failed, not the 409 used elsewhere, and other failures map to 406.
        /// </summary>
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
        /// <summary>
        /// Unlike the status-based actions, paging checks the returned page itself. A null result
        /// or an empty Items list gives 404, so a page past the last one is reported as not found,
        /// not as an empty 200.
        /// </summary>
        [HttpGet("get_invoicepaging")]
        public async Task<IActionResult>GetAllInvoice([FromQuery]CompanyRequest queryParameters)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new InvoiceApi_Repo(dbcon);
                var invoices = await repo.GetByInvoiceIdPaging(queryParameters);
                // The null check must come first, because && short-circuits and so Items is never
                // read on a null result.
                if (invoices != null && invoices.Items.Count > 0)
                {
                    return Ok(invoices);
                }
                else
                {
                    return NotFound(invoices);
                }
            }
        }
        /// <summary>
        /// The Consumes constraint makes this action match only multipart/form-data requests;
        /// requests with other content types get 415 Unsupported Media Type.
        /// </summary>
        [HttpPut, Route("update_invoice"),Consumes("multipart/form-data")]
        public async Task<IActionResult> UpdateInvoice([FromForm] Invoice_Update invoice_Update)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new MediaHandler(dbcon);
                // The literal "update" is passed to MediaHandler.UpdateInvoice as its second
                // argument, alongside the bound form data.
                var type = "update";
                var updatedInvoice = await repo.UpdateInvoice(invoice_Update,type);
                if (updatedInvoice.status == 1)
                {
                    return Ok(updatedInvoice);
                }
                else if (updatedInvoice.status == -1)
                {
                    return StatusCode(409, updatedInvoice);
                }
                else
                {
                    return NotFound(updatedInvoice);
                }
            }
        }

        /// <summary>
        /// The action is declared as ActionResult&lt;Invoice_Log&gt;, but the body is whatever
        /// GetInvoiceLogId returns. A null result gives 400 with no body.
        /// </summary>
        [HttpGet, Route("get_invoicelogbyid")] 
        public async Task<ActionResult<Invoice_Log>>GetInvoiceLogId(int invoiceid)
        {
            // Any exception from opening the connection or from the repository call is caught by
            // the empty catch block. Control then falls through to the 500 below, and no exception
            // detail is returned.
            try
            {
                using (var dbcon = new DBConnection())
                {
                    var repo = new InvoiceApi_Repo(dbcon);
                    var response = await repo.GetInvoiceLogId(invoiceid);

                    if(response != null)
                    {
                        return Ok(response);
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
            // Reached only when the try block threw, since every path inside it returns.
            return StatusCode(500);
        }

        /// <summary>
        /// Uses the same null-or-empty rule as get_invoicepaging, but the page comes from
        /// GetByUserInvoiceIdPaging with the Invoice_Paging query parameters.
        /// </summary>
        [HttpGet("get_userbasedinvoicepaging")]
        public async Task<IActionResult> GetAllInvoicebyUserId([FromQuery] Invoice_Paging queryParameters)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new InvoiceApi_Repo(dbcon);
                var invoices = await repo.GetByUserInvoiceIdPaging(queryParameters);
                if (invoices != null && invoices.Items.Count > 0)
                {
                    return Ok(invoices);
                }
                else
                {
                    return NotFound(invoices);
                }
            }
        }
        /// <summary>
        /// invoice_id is bound with an explicit [FromQuery], and user_id is bound from the query
        /// string by inference, so both come from the URL. Any status other than 1 gives 404.
        /// </summary>
        [HttpGet("get_invoiceuserbasedbyid")]
        public async Task<IActionResult> GetInvoiceuserById([FromQuery] int invoice_id,int user_id)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new InvoiceApi_Repo(dbcon);
                var invoice = await repo.GetByInvoiceUserId(invoice_id,user_id);
                if (invoice.status == 1)
                {
                    return Ok(invoice);
                }
                else
                {
                    return NotFound(invoice);
                }
            }
        }
        /// <summary>
        /// Calls the InspectionStatus_Repo method of the same name that the inspection controller's
        /// opupdate_inspectionstatus uses, but with an Invoice_Status body. The argument type
        /// decides which method runs.
        /// </summary>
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
                        // As in the inspection controller, failures other than -1 return only the
                        // Message text.
                        return StatusCode(406, checklistinspection.Message);
                    }               
            }
        }

        /// <summary>
        /// [ApiController] binds Payment_Keylive from the JSON body by inference. The same
        /// 200/409/406 mapping applies, with only Message sent on the 406.
        /// </summary>
        [HttpPut("update_paymentkeylive")]
        public async Task<IActionResult> UpdatePaymentKey(Payment_Keylive payment_Keylive_Update)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new Payment_KeyRepo(dbcon);
                var paymentKeys = await repo.UpdatePaymentLive(payment_Keylive_Update);
                if (paymentKeys.status == 1)
                {
                    return Ok(paymentKeys);
                }
                else if (paymentKeys.status == -1)
                {
                    return StatusCode(409, paymentKeys);
                }
                else
                {
                    return StatusCode(406, paymentKeys.Message);
                }
            }
        }
        /// <summary>
        /// Takes no parameters. The repository alone decides what key data is returned, and the
        /// whole response object is sent as the 200 body.
        /// </summary>
        [HttpGet("GetPaymentKeys")]
        public async Task<IActionResult> GetPaymentKeys()
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new Payment_KeyRepo(dbcon);
                var paymentKeys = await repo.GetPaymentKeylive();
                if (paymentKeys.status == 1)
                {
                    return Ok(paymentKeys);
                }
                else if (paymentKeys.status == -1)
                {
                    return StatusCode(409, paymentKeys);
                }
                else
                {
                    return StatusCode(406, paymentKeys.Message);
                }
            }
        }
    }
}
