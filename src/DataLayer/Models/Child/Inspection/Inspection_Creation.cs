/*
 * Flat view of an inspection returned by inspection queries; ToCreation fills each field from the
 * matching Inspection column.
 */
namespace DataLayer.Models.Child.Inspection
{
    public class Inspection_Creation
    {
        public int inspection_id { get; set; }
        public string inspection_refid { get; set; }
        public string capacity { get; set; }
        /// <summary>0 created, 1 started.</summary>
        public int? status { get; set; }
        public string overall_comment { get; set; }
        public DateTime? created_date { get; set; }
    }
}
