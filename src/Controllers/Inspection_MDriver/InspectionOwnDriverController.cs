/*
 * Exposes HTTP endpoints under api/InspectionOwnDriver for an inspection checklist workflow. They
 * read checklist master, item and subitem data by inspection reference; update subitem media,
 * subitem values and the overall comment; delete media; change inspection status; report a
 * breakdown; and send emails. Every action has the same shape: it opens a fresh DBConnection in a
 * using block, builds a repository on it, awaits one repository call and turns the returned status
 * field into an HTTP result. The controller has no fields, so each request works only with its own
 * connection.
 */
using DataLayer.Models.CheckList;
using DataLayer.Models.Request.Checklist;
using DataLayer.Models.Request.Notification;
using DataLayer.Models.Request.Repair;
using DataLayer.Repository.Concreate;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Controller.Controllers.Inspection_MDriver
{
    /// <summary>
    /// The [controller] token makes the route prefix api/InspectionOwnDriver. [ApiController] binds
    /// complex parameters from the body and simple ones from the query string, and it answers 400
    /// on its own when model validation fails.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class InspectionOwnDriverController : ControllerBase
    {
        [HttpGet("opchecklist_master")]
        public async Task<IActionResult> GetMaster(string inspRefId)
        {
            // The connection lives only for this request. It is disposed when the using block
            // exits, after the result object has been built, so the repository must finish its
            // work inside the awaited call.
            using (var dbcon = new DBConnection())
            {
                var repo = new InspectionOwnDriver_Repo(dbcon);            

                    var master = await repo.GetChecklistMaster(inspRefId);

                    // Read endpoints map status 1 to 200 and every other status to 404, and they
                    // send the repository's response object as the body in both cases.
                    if (master.status == 1)
                    {
                        return Ok(master);
                    }
                    else
                    {
                        return NotFound(master);
                    }
            }
        }

        /// <summary>
        /// Returns item data for one checklist id within the inspection, with the same
        /// status-to-code mapping as GetMaster.
        /// </summary>
        [HttpGet("opchecklist_item")]
        public async Task<IActionResult> GetItem(string inspRefId, int ckId)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new InspectionOwnDriver_Repo(dbcon);
                var item = await repo.GetChecklistItemDatas(inspRefId, ckId);

                if (item.status == 1)
                {
                    return Ok(item);
                }
                else
                {
                    return NotFound(item);
                }
            }
        }

        /// <summary>
        /// itemid selects the item whose subitems are returned, and inspRefId scopes them to the
        /// inspection.
        /// </summary>
        [HttpGet("opchecklist_subitem")]
        public async Task<IActionResult> GetSubitem(string inspRefId, int itemid)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new InspectionOwnDriver_Repo(dbcon);
                var subitem = await repo.GetChecklistSubItems(inspRefId, itemid);

                if (subitem.status == 1)
                {
                    return Ok(subitem);
                }
                else
                {
                    return NotFound(subitem);
                }
            }
        }

        /// <summary>
        /// [FromForm] binds from form fields, such as multipart/form-data, instead of a JSON body.
        /// Without it, [ApiController] would expect JSON for this complex type.
        /// </summary>
        [HttpPut("opupdate_media")]
        public async Task<IActionResult> UpdateMediaFiles([FromForm] SubItemMedia mediaFiles)
        {
            using (var _dbcon = new DBConnection())
            {
                var repo = new InspectionOwnDriver_Repo(_dbcon);
                var response = await repo.UpdateSubItemMedia(mediaFiles);

                // Write endpoints use a three-way mapping: 1 gives 200, -1 gives 409 Conflict, and
                // anything else (for example 0) gives 406 Not Acceptable. The -1 code is the only
                // way a client can tell a conflict from other failures.
                if (response.status == 1)
                {
                    return Ok(response);
                }
                else if (response.status == -1)
                {
                    return StatusCode(409, response);
                }
                else
                {
                    return StatusCode(406, response);
                }                
            }
        }

        /// <summary>
        /// Takes the whole list of subitem updates in one JSON body and passes it to the repository
        /// in a single call.
        /// </summary>
        [HttpPut("opupdate_subitems")]
        public async Task<IActionResult> UpdateSubItems([FromBody] List<SubItemUpdateDtos> updateDtos)
        {
            using (var _dbcon = new DBConnection())
            {
                var repo = new InspectionOwnDriver_Repo(_dbcon);
                var response = await repo.UpdateSubItems(updateDtos);

                if (response.status == 1)
                {
                    return Ok(response);
                }
                else if (response.status == -1)
                {
                    return StatusCode(409, response);
                }
                else
                {
                    return StatusCode(406, response);
                }                
            }
        }

        /// <summary>
        /// Both parameters are simple types, so they are bound from the query string, not the body.
        /// The new comment therefore travels in the URL.
        /// </summary>
        [HttpPut("opupdate_overallcomment")]
        public async Task<IActionResult> UpdateOverallCommentAsync(string inspectionRefId, string newComment)
        {
            using (var _dbcon = new DBConnection())
            {
                var repo = new InspectionOwnDriver_Repo(_dbcon);

                var response = await repo.UpdateOverallCommentAsync(inspectionRefId, newComment);
                if (response.status == 1)
                {
                    return Ok(response);
                }
                else if (response.status == -1)
                {
                    return StatusCode(409, response);
                }
                else
                {
                    return StatusCode(406, response);
                }
            }
        }

        /// <summary>
        /// Although this action deletes media, it is routed as PUT with a JSON body, and the work
        /// is done by MediaHandler instead of the inspection repository. Failures other than -1
        /// return 404, not 406.
        /// </summary>
        [HttpPut("opdelete_media")]
        public async Task<IActionResult> DeleteMediaFiles([FromBody] Delete_Image delete_Image)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new MediaHandler(dbcon);
                var images = await repo.DeleteChecklistMedia(delete_Image);

                if (images.status == 1)
                {
                    return Ok(images);
                }
                else if (images.status == -1)
                {
                    return StatusCode(409, images);
                }
                else
                {
                    return NotFound(images);
                }
            }
        }

        /// <summary>
        /// The invoice controller calls a method of the same name on InspectionStatus_Repo with an
        /// Invoice_Status argument. Here the Inspection_Start argument type decides which method
        /// runs.
        /// </summary>
        [HttpPut("opupdate_inspectionstatus")]
        public async Task<IActionResult> UpdateInspectionStatus([FromBody] Inspection_Start inspection_Start)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new InspectionStatus_Repo(dbcon);
                var checklistinspection = await repo.UpdateInspectionStatuschecklist(inspection_Start);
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
                    // For failures other than -1, only the Message text is returned as the body,
                    // not the full response object as in most actions here.
                    return StatusCode(406, checklistinspection.Message);
                }
            }
        }

        /// <summary>
        /// Breakdown_Create has no source attribute, so [ApiController] binds it from the JSON
        /// body. Failures other than -1 map to 404.
        /// </summary>
        [HttpPost("opreport-breakdown")]
        public async Task<IActionResult> ReportBreakdown(Breakdown_Create breakdown_Create)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new Brekdown_Repo(dbcon);
                var createbreakdown =  await repo.CreateBreakDown(breakdown_Create);
                if (createbreakdown.status == 1)
                {
                    return Ok(createbreakdown);
                }
                else if (createbreakdown.status == -1)
                {
                    return StatusCode(409, createbreakdown);
                }
                else
                {
                    return NotFound(createbreakdown);
                }
            }
        }

        /// <summary>
        /// Delegates to Invoice_Repo.sendEmailtoserviceManager with the reference taken from the
        /// query string. Results follow the 200/409/406 mapping.
        /// </summary>
        [HttpPost("opsent_servicemanager")]
        public async Task<IActionResult> sendmailtoservicemanager(string inspectionRefId) {
            using (var dbcon = new DBConnection()) {
                var repo = new Invoice_Repo(dbcon);
                var response = await repo.sendEmailtoserviceManager(inspectionRefId);

                if (response.status == 1) {
                    return Ok(response);
                }
                else if (response.status == -1) {
                    return StatusCode(409, response);
                }
                else {
                    return StatusCode(406, response);
                }
            }
        }

        /// <summary>
        /// [AllowAnonymous] lets this action run without an authenticated user even when an
        /// authorization policy applies to the controller or globally. No other action in this
        /// controller has that exemption except Quickgmail_send.
        /// </summary>
        [AllowAnonymous]
        [HttpPost("landingpage_email")]
        public async Task<IActionResult> Landingmail_send(Email_Request email_Request)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new Invoice_Repo(dbcon);

                var sendmail = await repo.Send_Email_Replycard(email_Request);
                if (sendmail.status == 1)
                {
                    return Ok(sendmail);
                }
                else if (sendmail.status == -1)
                {
                    return StatusCode(409, sendmail);
                }
                else
                {
                    return StatusCode(406, sendmail);
                }
            }
        }

        /// <summary>
        /// Also anonymous. It is identical to Landingmail_send except that it calls
        /// Send_Email_Quick, so both take the same Email_Request body.
        /// </summary>
        [AllowAnonymous]
        [HttpPost("Quick_email")]
        public async Task<IActionResult> Quickgmail_send(Email_Request email_Request)
        {
            using (var dbcon = new DBConnection())
            {
                var repo = new Invoice_Repo(dbcon);

                var sendmail = await repo.Send_Email_Quick(email_Request);
                if (sendmail.status == 1)
                {
                    return Ok(sendmail);
                }
                else if (sendmail.status == -1)
                {
                    return StatusCode(409, sendmail);
                }
                else
                {
                    return StatusCode(406, sendmail);
                }
            }
        }
    }
}
