/*
 * Entities for inspections, their classification and checklist data, and for trip breakdowns,
 * repairs and announcements. Checklist code identifies an inspection by its string
 * InspectionRefid, not its numeric Id. Inspectionsubitem and Breakdown link through that
 * reference, while Apmincheckingcomponentremoved links through the numeric InspectionId. The
 * checklist tree runs from Checklistmaster to Checklistitem to Checklistsubitem through id columns
 * only, with no navigation properties, and CheckList_Data walks it through those ids.
 */
namespace DataLayer.Models.Context
{
    public class Inspection
    {
        public int Id { get; set; }
        /// <summary>
        /// Every checklist lookup matches on this reference; UpdateInspectionStatus requires it and
        /// Id to match together.
        /// </summary>
        public string InspectionRefid { get; set; }
        public string Capacity { get; set; }
        public int? InspectionClassificationId { get; set; }
        /// <summary>
        /// UpdateInspectionStatus sets this to 1.
        /// </summary>
        public int? Status { get; set; }
        public string Overallcomment { get; set; }
        public string Servicemanageremail { get; set; }
        /// <summary>
        /// Read as UTC: the weekly and monthly counts convert it from UTC to Adelaide time.
        /// </summary>
        public DateTime? Createddate { get; set; }

        public Apminspectionclassification InspectionClassification { get; set; }
        /// <summary>
        /// Starts as an empty list, so the collection is never null on a new object.
        /// </summary>
        public ICollection<Apmincheckingcomponentremoved> Apmincheckingcomponentremoveds { get; set; } = new List<Apmincheckingcomponentremoved>();
    }

    public class Apminspectionclassification
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class Apmincheckingcomponentremoved
    {
        public int Id { get; set; }
        public int InspectionId { get; set; }
        public string Checkingcompid { get; set; }
    }

    public class Classificationmodule
    {
        public int ClassificationmoduleId { get; set; }
        public string ModuleName { get; set; }
        public string Representative { get; set; }

        public ICollection<Apminspectionclassificationcomponent> Apminspectionclassificationcomponents { get; set; } = new List<Apminspectionclassificationcomponent>();
    }

    public class Apminspectionclassificationcomponent
    {
        public int Id { get; set; }
        public int ClassificationmoduleId { get; set; }
        public string InspectioncompRefid { get; set; }
        public string InspectioncompComp { get; set; }
        public string Subcategory { get; set; }
        public string InspectioncompMethod { get; set; }
        public string Inspectioncomptype { get; set; }
        public string BenchmarkStd { get; set; }
    }

    public class Checklistmaster
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class Checklistitem
    {
        public int Id { get; set; }
        /// <summary>
        /// This is the master id that GetItemData filters on through its ckId argument.
        /// </summary>
        public int ChecklistmasterId { get; set; }
        public string Name { get; set; }
    }

    public class Checklistsubitem
    {
        public int Id { get; set; }
        /// <summary>
        /// Links the subitem to its item; both GetItemData and CheckStateRetry match on it.
        /// </summary>
        public int ChecklistitemId { get; set; }
        public string Name { get; set; }
    }

    /// <summary>What an inspection recorded against one checklist subitem.</summary>
    public class Inspectionsubitem
    {
        public int Id { get; set; }
        /// <summary>
        /// Record looks up the single record for each pair of this reference and SubitemId.
        /// </summary>
        public string InspectionRefid { get; set; }
        /// <summary>
        /// Set only when the record is created; DeleteMediaFiles also requires it to match.
        /// </summary>
        public int ItemId { get; set; }
        public int SubitemId { get; set; }
        /// <summary>
        /// Null until a status is written; any non-null value counts as answered, and 2 marks the
        /// inspection as failed in the monthly counts.
        /// </summary>
        public int? Status { get; set; }
        public string Comment { get; set; }
        public float? Odometer { get; set; }
        /// <summary>
        /// Relative to the web root, as returned by WebRootFiles.SaveAsync; null when there is no
        /// media.
        /// </summary>
        public string Mediapath { get; set; }
    }

    public class Breakdown
    {
        public int Id { get; set; }
        public int? Tripid { get; set; }
        /// <summary>
        /// Links by inspection reference, as the checklist records do.
        /// </summary>
        public string InspectionRefid { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public DateTime? Createddate { get; set; }
    }

    public class Repair
    {
        public int Id { get; set; }
        public int? Tripid { get; set; }
        public int? Invoiceid { get; set; }
        public string Servicename { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public string Summary { get; set; }
        public decimal? Cost { get; set; }
        public int? Isdeleted { get; set; }
        public DateTime? Createddate { get; set; }

        /// <summary>
        /// Starts empty, so a new Repair's component list is never null.
        /// </summary>
        public List<Repaircomponent> Components { get; set; } = new();
    }

    public class Repaircomponent
    {
        public int Id { get; set; }
        /// <summary>
        /// Links the component to its repair by id; Repairlog links to a repair the same way.
        /// </summary>
        public int RepairId { get; set; }
        public string Componentname { get; set; }
        public string Status { get; set; }
    }

    public class Repairlog
    {
        public int Id { get; set; }
        public int RepairId { get; set; }
        public string Action { get; set; }
        public DateTime? Createddate { get; set; }
    }

    public class Announcement
    {
        public int Id { get; set; }
        public int? Tripid { get; set; }
        public string Message { get; set; }
        public DateTime? Createddate { get; set; }
    }
}
