/*
 * Reads the checklist tree of masters, items and subitems for one inspection, with progress counts
 * at each level, and writes that inspection's records against each subitem. Every read first
 * checks that the inspection reference exists and returns null if it does not. A subitem counts as
 * answered once its record has a non-null status. Writes find or create the one record per
 * inspection reference and subitem through Record. Media files are stored through WebRootFiles,
 * and only the relative path is kept on the record; the old file is deleted when it is replaced or
 * removed.
 */
using DataLayer.Helpers;
using DataLayer.Models.CheckList;
using DataLayer.Models.Request.Checklist;
using DataLayer.Models.Response.Checklist;
using DataLayer.Models.ViewModel;

namespace DataLayer.Data
{
    /// <summary>
    /// Checklist masters, items and subitems as one inspection sees them, and what it records against each subitem.
    /// Media lands under the web root in Admin/Checklist; the stored path is relative to the web root.
    /// </summary>
    public class CheckList_Data
    {
        private static bool InspectionExists(gallenex_incheckContext1 context, string inspRefId) =>
            context.Inspections.Any(i => i.InspectionRefid == inspRefId);

        /// <summary>
        /// Counts how many of the given subitems appear in answered. Worked example: subitems 4, 5
        /// and 6 with answered [5, 9] give total 3 and answered 1.
        /// </summary>
        private static ChecklistGroup_Response Group(int id, string name, List<Checklistsubitem> subitems, List<int> answered) => new()
        {
            id = id, name = name, total_subitems = subitems.Count, answered_subitems = subitems.Count(s => answered.Contains(s.Id))
        };

        /// <summary>
        /// Records whose status is null, for example after UpdateSubItemData stored a null status,
        /// do not count as answered.
        /// </summary>
        private static List<int> Answered(gallenex_incheckContext1 context, string inspRefId) =>
            context.Inspectionsubitems.Where(s => s.InspectionRefid == inspRefId && s.Status != null).Select(s => s.SubitemId).ToList();

        public List<ChecklistGroup_Response> GetMasterData(string inspRefId)
        {
            using var context = new gallenex_incheckContext1();
            if (!InspectionExists(context, inspRefId))
                return null;
            var answered = Answered(context, inspRefId);
            // Loads all items and subitems into memory so that each master's subitems can be found
            // through their item's ChecklistmasterId. A master with no items gets a total of 0.
            var items = context.Checklistitems.ToList();
            var subitems = context.Checklistsubitems.ToList();
            // ToList before Select makes Group run in memory instead of being translated into SQL.
            return context.Checklistmasters.OrderBy(m => m.Id).ToList().Select(m => Group(m.Id, m.Name,
                subitems.Where(s => items.Any(i => i.Id == s.ChecklistitemId && i.ChecklistmasterId == m.Id)).ToList(), answered)).ToList();
        }

        public List<ChecklistGroup_Response> GetItemData(string inspRefId, int ckId)
        {
            using var context = new gallenex_incheckContext1();
            if (!InspectionExists(context, inspRefId))
                return null;
            var answered = Answered(context, inspRefId);
            var subitems = context.Checklistsubitems.ToList();
            // ckId is a master id. An unknown ckId returns an empty list, not null, because only
            // the inspection is checked.
            return context.Checklistitems.Where(i => i.ChecklistmasterId == ckId).OrderBy(i => i.Id).ToList()
                .Select(i => Group(i.Id, i.Name, subitems.Where(s => s.ChecklistitemId == i.Id).ToList(), answered)).ToList();
        }

        public List<ChecklistSubitem_Response> GetSubItemData(string inspRefId, int itemid)
        {
            using var context = new gallenex_incheckContext1();
            if (!InspectionExists(context, inspRefId))
                return null;
            // This is a left join: a subitem with no record for this inspection still appears,
            // with null status, comment, odometer and media.
            return (from s in context.Checklistsubitems
                    where s.ChecklistitemId == itemid
                    from r in context.Inspectionsubitems.Where(r => r.InspectionRefid == inspRefId && r.SubitemId == s.Id).DefaultIfEmpty()
                    orderby s.Id
                    select new ChecklistSubitem_Response
                    {
                        subitem_id = s.Id, name = s.Name, status = r.Status, comment = r.Comment, odometer = r.Odometer, media = r.Mediapath
                    }).ToList();
        }

        /// <summary>
        /// Matches on inspection reference and subitem only; itemId is set only when a new record
        /// is created. A new record is only added to the context, so the caller's SaveChanges is
        /// what persists it.
        /// </summary>
        private static Inspectionsubitem Record(gallenex_incheckContext1 context, string inspRefId, int itemId, int subitemId)
        {
            var record = context.Inspectionsubitems.FirstOrDefault(s => s.InspectionRefid == inspRefId && s.SubitemId == subitemId);
            if (record == null)
                context.Inspectionsubitems.Add(record = new Inspectionsubitem { InspectionRefid = inspRefId, ItemId = itemId, SubitemId = subitemId });
            return record;
        }

        /// <summary>Stores the status, comment and odometer of a subitem; answers its item id, or 0 for an unknown inspection.</summary>
        public static int UpdateSubItemData(SubItemUpdateDto updateDto)
        {
            using var context = new gallenex_incheckContext1();
            if (!InspectionExists(context, updateDto.InspectionRefId))
                return 0;
            // Status, comment and odometer are all overwritten, including with null, and the
            // returned item id is taken from the request.
            var record = Record(context, updateDto.InspectionRefId, updateDto.itemId, updateDto.subitemId);
            record.Status = updateDto.status;
            record.Comment = updateDto.comment;
            record.Odometer = updateDto.Odometer;
            context.SaveChanges();
            return updateDto.itemId;
        }

        /// <summary>Saves the uploaded file for the subitem, replacing the one before; state is the status it then takes.</summary>
        public static void CheckState_InspSubItem(SubItemMedia mediaFiles, int state)
        {
            // With no file, nothing is written to disk or to the database.
            if (mediaFiles.media == null)
                return;
            // The file is written before the record is touched, and the call blocks until the
            // async save has finished. Its name starts with the inspection reference and an
            // underscore.
            var relativePath = WebRootFiles.SaveAsync(mediaFiles.media, "Checklist", mediaFiles.InspectionRefId + "_").GetAwaiter().GetResult();

            using var context = new gallenex_incheckContext1();
            var record = Record(context, mediaFiles.InspectionRefId, mediaFiles.itemId, mediaFiles.subitemId);
            // The old file is removed only after the new one is saved. On a first upload the path
            // is null, so Delete does nothing.
            WebRootFiles.Delete(record.Mediapath);
            record.Mediapath = relativePath;
            // state applies only when no status has been recorded yet; an existing status is kept.
            record.Status ??= state;
            context.SaveChanges();
        }

        public static GeneralExecutionResponse UpdateOverallComment(string inspectionRefId, string newComment)
        {
            using var context = new gallenex_incheckContext1();
            // Returns status 0 with a message when the reference is unknown, and status 1 once the
            // comment is saved.
            var inspection = context.Inspections.FirstOrDefault(i => i.InspectionRefid == inspectionRefId);
            if (inspection == null)
                return new GeneralExecutionResponse { status = 0, Message = "Inspection not found." };
            inspection.Overallcomment = newComment;
            context.SaveChanges();
            return new GeneralExecutionResponse { status = 1, Message = "Overall comment updated successfully." };
        }

        public static GeneralExecutionResponse DeleteMediaFiles(string inspRefId, int itemId, int subItemId)
        {
            using var context = new gallenex_incheckContext1();
            // The item id must match as well, and so must a non-null media path, so a record
            // without media reports status 0.
            var record = context.Inspectionsubitems.FirstOrDefault(s =>
                s.InspectionRefid == inspRefId && s.ItemId == itemId && s.SubitemId == subItemId && s.Mediapath != null);
            if (record == null)
                return new GeneralExecutionResponse { status = 0, Message = "No media found for this subitem." };
            // The file is deleted from disk before the path is cleared; the record itself, with
            // its status and comment, is kept.
            WebRootFiles.Delete(record.Mediapath);
            record.Mediapath = null;
            context.SaveChanges();
            return new GeneralExecutionResponse { status = 1, Message = "Media deleted successfully." };
        }
    }
}
