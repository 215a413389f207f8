using DataLayer.Data;
using DataLayer.Models.CheckList;
using DataLayer.Models.Request.Paging;
using DataLayer.Models.Request.Checklist;
using DataLayer.Models.Response.Checklist;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using DataLayer.Models.Child.Inspection;
using Nhvr_Pdf;
using System.Threading.Tasks;

namespace Controller.Controllers.Checklist
{
    /// <summary>
    /// Controller for managing checklist operations.
    /// </summary>
    // Rev 9.0 Added
    [Route("api/[controller]")]
    [ApiController]
    public class checklistController : ControllerBase
    {
        [HttpGet("checklist_master")]
        public async Task<IActionResult> GetMaster(string inspRefId)
        {
            return this.Ok(new CheckList_Data().GetMasterData(inspRefId));
        }

        [HttpGet("checklist_item")]
        public async Task<IActionResult> GetItem(string inspRefId, int ckId)
        {
            return this.Ok(new CheckList_Data().GetItemData(inspRefId, ckId));
        }

        [HttpGet("checklist_subitem")]
        public async Task<IActionResult> GetSubitem(string inspRefId, int itemid)
        {
            return this.Ok(new CheckList_Data().GetSubItemData(inspRefId, itemid));
        }

        /// <summary>
        /// Method to update media files associated with a subitem.
        /// </summary>
        /// <param name="mediaFiles">Subitem media DTO containing information about the media files.</param>
        /// <returns>Update result indicating success or failure.</returns>
        [HttpPut("update_media")]
        public async Task<IActionResult> UpdateMediaFiles([FromForm] DataLayer.Models.CheckList.SubItemMedia mediaFiles)
        {
            if (User_Access_Data.CheckStateRetry(mediaFiles.InspectionRefId, mediaFiles.itemId, mediaFiles.subitemId))
                CheckList_Data.CheckState_InspSubItem(mediaFiles, 1);

            // Return an appropriate response
            return this.Ok($"Media files for subitem updated successfully. {mediaFiles.media}");
        }

        // Method to update list of Checklist subitems
        [HttpPut("update_subitems")]
        public async Task<IActionResult> UpdateSubItems([FromBody] List<SubItemUpdateDtos> updateDtos)
        {
            for (int index = 0; index < updateDtos.Count; index++)
            {
                var updateDto = updateDtos[index];

                CheckList_Data.UpdateSubItemData(updateDto);
            }

            // Returning a success response if the operation completes successfully
            return Ok("checklist items updated successfully.");
        }
        // Method to update a single Checklist subitem
        [HttpPut("update_subitem")]
        public async Task<IActionResult> UpdateSubItem([FromForm] SubItemUpdateDto updateDto)
        {

            int itemid = CheckList_Data.UpdateSubItemData(updateDto);

            // Returning a success response if the operation completes successfully
            return Ok($"checklist item updated successfully. {itemid}");
        }





        /// <summary>
        /// Rev8.0 Inspection List For Login - Mobile/Web
        /// </summary>
        // Rev 9.0 Added
        [HttpGet("webinspection_list")]
        public async Task<IActionResult> GetAllInspectionList([FromQuery] CompanyRequest queryParameters)
        {
            return this.Ok(new Checklist_Data_webinspections().CheckList(queryParameters));
        }


        /// <summary>
        /// Rev9.0 For Getting Inspection For DashboardEvent,NightlyInspection And MiscellaneousInspection
        /// </summary>
        [HttpGet]
        [Route("get_Inspectiobyid")]
        public async Task<ActionResult<Inspection_Creation>> GetInspectionId(int Insp_id)
        {

            return this.Ok(new Inspection_Data().GetInspectionId(Insp_id));



        }



        /// <summary>
        /// Rev9.0 Checklist Inspection Add Comment Box Update API-Web
        /// </summary>
        [HttpPut("update_overallcomment")]
        public async Task<IActionResult> UpdateOverallCommentAsync(string inspectionRefId, string newComment)
        {

            return this.Ok(CheckList_Data.UpdateOverallComment(inspectionRefId, newComment));
        }


        /// <summary>
        /// Rev9.0 Inspecttion Start API - Mobile/Web
        /// </summary>
        [HttpPut("update_inspectionstatus")]
        public async Task<IActionResult> UpdateInspectionStatus([FromBody] Inspection_Start inspection_Start)
        {

            return this.Ok(Checklist_Data_webinspections.UpdateInspectionStatus(inspection_Start.InspectionRefId, inspection_Start.InspectionId

                ));
        }

        /// <summary>
        /// Rev8.0 Checklist Media Image Delete API - Web
        /// </summary>
        [HttpPut("delete_media")]
        public async Task<IActionResult> DeleteMediaFiles([FromBody] Delete_Image delete_Image)
        {
            return this.Ok(CheckList_Data.DeleteMediaFiles(delete_Image.InspRefId, delete_Image.item_id, delete_Image.subItemId));
        }

        /// <summary>
        /// Rev9.0 Inspection Dashboard For Monthly,Weekly,Pass,Fail
        /// </summary>
        [HttpGet("admin_weeklycounts")]
        public async Task<IActionResult> GetMonthlyInspectionCounts()
        {
            return this.Ok(new Nhvr_Data().GetMonthlyInspectionCounts(TimeHelper.GetSAStandardTime()));

        }


    }
}
