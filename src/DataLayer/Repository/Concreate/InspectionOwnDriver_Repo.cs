/*
 * Serves the own-driver app's checklist and also writes invoices and inspection statuses.
 * InspectionOwnDriver_Repo calls CheckList_Data and User_Access_Data synchronously and returns
 * their results as finished tasks in GeneralExecutionResponse form. MediaHandler removes checklist
 * media and rewrites an invoice, swapping its stored file and logging the change through
 * InvoiceApi_Repo. InspectionStatus_Repo sets an inspection's status by SQL and reports status 0
 * when no row changed.
 */
using Dapper;
using DataLayer.Data;
using DataLayer.Helpers;
using DataLayer.Models.CheckList;
using DataLayer.Models.Request.Checklist;
using DataLayer.Models.Request.Invoices;
using DataLayer.Models.ViewModel;

namespace DataLayer.Repository.Concreate
{
    /// <summary>
    /// The own-driver checklist: the same checklist data as the web, answered as GeneralExecutionResponse.
    /// </summary>
    public class InspectionOwnDriver_Repo
    {
        private readonly DBConnection _dbcon;

        public InspectionOwnDriver_Repo(DBConnection dbcon) => _dbcon = dbcon;

        /// <summary>
        /// Null from a checklist read means the reference matched nothing; any other value, even an
        /// empty list, counts as found with status 1.
        /// </summary>
        private static GeneralExecutionResponse Found(object data) => data == null
            ? new GeneralExecutionResponse { status = 0, Message = "Inspection not found." }
            : new GeneralExecutionResponse { status = 1, Message = "Success", Data = data };

        /// <summary>
        /// Each read builds a new CheckList_Data and runs synchronously, so the returned task is
        /// already complete.
        /// </summary>
        public Task<GeneralExecutionResponse> GetChecklistMaster(string inspRefId) =>
            Task.FromResult(Found(new CheckList_Data().GetMasterData(inspRefId)));

        public Task<GeneralExecutionResponse> GetChecklistItemDatas(string inspRefId, int ckId) =>
            Task.FromResult(Found(new CheckList_Data().GetItemData(inspRefId, ckId)));

        public Task<GeneralExecutionResponse> GetChecklistSubItems(string inspRefId, int itemid) =>
            Task.FromResult(Found(new CheckList_Data().GetSubItemData(inspRefId, itemid)));

        public Task<GeneralExecutionResponse> UpdateSubItemMedia(SubItemMedia mediaFiles)
        {
            // Refuses before any write when no file came or when CheckStateRetry returns false for
            // the inspection, item and subitem; both cases give the same status 0 message.
            if (mediaFiles.media == null || !User_Access_Data.CheckStateRetry(mediaFiles.InspectionRefId, mediaFiles.itemId, mediaFiles.subitemId))
                return Task.FromResult(new GeneralExecutionResponse { status = 0, Message = "A file for a subitem of a known inspection is required." });
            // The helper's result is not read, so success is reported once the call returns
            // without an exception.
            CheckList_Data.CheckState_InspSubItem(mediaFiles, 1);
            return Task.FromResult(new GeneralExecutionResponse { status = 1, Message = "Media files for subitem updated successfully." });
        }

        public Task<GeneralExecutionResponse> UpdateSubItems(List<SubItemUpdateDtos> updateDtos)
        {
            // Every DTO is tried even after a failure, and a helper result of 0 counts as one;
            // with five DTOs and two zeros the answer is status 0 naming 2, and the other three
            // updates are not undone. An empty list gives status 1.
            var failed = updateDtos.Count(d => CheckList_Data.UpdateSubItemData(d) == 0);
            return Task.FromResult(failed == 0
                ? new GeneralExecutionResponse { status = 1, Message = "checklist items updated successfully." }
                : new GeneralExecutionResponse { status = 0, Message = $"{failed} subitem(s) name an unknown inspection." });
        }

        /// <summary>
        /// The helper builds the whole response; this only wraps it in a finished task.
        /// </summary>
        public Task<GeneralExecutionResponse> UpdateOverallCommentAsync(string inspectionRefId, string newComment) =>
            Task.FromResult(CheckList_Data.UpdateOverallComment(inspectionRefId, newComment));
    }

    public class MediaHandler
    {
        private readonly DBConnection _dbcon;

        public MediaHandler(DBConnection dbcon) => _dbcon = dbcon;

        /// <summary>
        /// The helper decides the response from the reference, item id and subitem id.
        /// </summary>
        public Task<GeneralExecutionResponse> DeleteChecklistMedia(Delete_Image delete_Image) =>
            Task.FromResult(CheckList_Data.DeleteMediaFiles(delete_Image.InspRefId, delete_Image.item_id, delete_Image.subItemId));

        /// <summary>Changes the invoice's fields and, when a file comes, replaces its file; type names the change in the invoice log.</summary>
        public async Task<GeneralExecutionResponse> UpdateInvoice(Invoice_Update invoice_Update, string type)
        {
            // Deleted invoices count as missing; the nullable tuple lets QuerySingleOrDefault
            // return null for no row instead of a default pair.
            var invoice = await _dbcon.Connection.QuerySingleOrDefaultAsync<(int id, string path)?>(
                "SELECT id, filepath FROM invoices WHERE id = @invoice_id AND isdeleted = 0", new { invoice_Update.invoice_id });
            if (invoice == null)
                return new GeneralExecutionResponse { status = 0, Message = "Invoice not found." };
            var filePath = invoice.Value.path;
            // With a new file, the old one is deleted and the new saved path replaces it; without
            // one, the stored path is written back unchanged and returned as Data.
            if (invoice_Update.file != null)
            {
                WebRootFiles.Delete(filePath);
                filePath = await WebRootFiles.SaveAsync(invoice_Update.file, "Invoice", "invoice");
            }
            // Every listed column is set from the request, so a field the request leaves empty is
            // stored empty too.
            await _dbcon.Connection.ExecuteAsync(
                "UPDATE invoices SET userid = @user_id, invoiceno = @invoice_no, vendorname = @vendor_name, amount = @amount, " +
                "invoicedate = @invoice_date, filepath = @filePath WHERE id = @invoice_id",
                new { invoice_Update.user_id, invoice_Update.invoice_no, invoice_Update.vendor_name, invoice_Update.amount, invoice_Update.invoice_date, filePath, invoice_Update.invoice_id });
            // The log row is written after the update, with type stored as its action text.
            await new InvoiceApi_Repo(_dbcon).Log(invoice_Update.invoice_id, type);
            return new GeneralExecutionResponse { status = 1, Message = "Invoice updated successfully.", Data = filePath };
        }
    }

    public class InspectionStatus_Repo
    {
        private readonly DBConnection _dbcon;

        public InspectionStatus_Repo(DBConnection dbcon) => _dbcon = dbcon;

        /// <summary>Marks the inspection started (status 1).</summary>
        public async Task<GeneralExecutionResponse> UpdateInspectionStatuschecklist(Inspection_Start inspection_Start)
        {
            // The reference and the numeric id must both match the same row, so a mismatched pair
            // updates nothing and answers not found.
            var rows = await _dbcon.Connection.ExecuteAsync("UPDATE inspections SET status = 1 WHERE inspectionrefid = @refId AND id = @id",
                new { refId = inspection_Start.InspectionRefId, id = inspection_Start.InspectionId });
            return rows == 0
                ? new GeneralExecutionResponse { status = 0, Message = "Inspection not found." }
                : new GeneralExecutionResponse { status = 1, Message = "Inspection started." };
        }

        /// <summary>Sets the inspection's status to the one given.</summary>
        public async Task<GeneralExecutionResponse> UpdateInspectionStatuschecklist(Invoice_Status invoice_Status)
        {
            // Matches on the reference alone and writes the given status as it comes; only an
            // unknown reference gives status 0.
            var rows = await _dbcon.Connection.ExecuteAsync("UPDATE inspections SET status = @status WHERE inspectionrefid = @refId",
                new { invoice_Status.status, refId = invoice_Status.InspectionRefId });
            return rows == 0
                ? new GeneralExecutionResponse { status = 0, Message = "Inspection not found." }
                : new GeneralExecutionResponse { status = 1, Message = "Inspection status updated." };
        }
    }
}
