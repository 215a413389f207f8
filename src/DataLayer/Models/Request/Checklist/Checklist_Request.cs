/*
 * Request bodies for inspection checklists: the result for one sub-item of an inspection, a
 * reference to a sub-item's image to delete, and the pair of ids that starts an inspection.
 */
namespace DataLayer.Models.Request.Checklist
{
    public class SubItemUpdateDto
    {
        public string InspectionRefId { get; set; }
        public int itemId { get; set; }
        public int subitemId { get; set; }
        /// <summary>1 passed, 2 failed.</summary>
        public int? status { get; set; }
        public string comment { get; set; }
        public float? Odometer { get; set; }
    }

    /// <summary>
    /// Same shape as SubItemUpdateDto, with nothing added.
    /// </summary>
    public class SubItemUpdateDtos : SubItemUpdateDto
    {
    }

    public class Delete_Image
    {
        public string InspRefId { get; set; }
        public int item_id { get; set; }
        public int subItemId { get; set; }
    }

    public class Inspection_Start
    {
        public string InspectionRefId { get; set; }
        public int InspectionId { get; set; }
    }
}
