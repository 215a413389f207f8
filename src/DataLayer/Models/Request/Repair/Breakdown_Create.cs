/*
 * Request bodies for breakdowns and repairs: reporting a breakdown on a trip or inspection,
 * creating and editing a repair, updating one repair component, setting a repair's status, and
 * recording its summary with cost.
 */
namespace DataLayer.Models.Request.Repair
{
    public class Breakdown_Create
    {
        /// <summary>
        /// Nullable, so a breakdown can be reported with no trip.
        /// </summary>
        public int? tripid { get; set; }
        public string inspection_refid { get; set; }
        public string description { get; set; }
        public string location { get; set; }
    }

    public class Repair_Create
    {
        public int? tripid { get; set; }
        public int? invoice_id { get; set; }
        public string service_name { get; set; }
        public string description { get; set; }
        /// <summary>
        /// Starts as an empty list, so a body that omits components yields zero names rather than
        /// null.
        /// </summary>
        public List<string> components { get; set; } = new();
    }

    public class Repair_UpdateRequest
    {
        public int repair_id { get; set; }
        public int? invoice_id { get; set; }
        public string service_name { get; set; }
        public string description { get; set; }
    }

    public class RepairComponent_Update
    {
        public int component_id { get; set; }
        public string component_name { get; set; }
        public string status { get; set; }
    }

    public class Repair_Status
    {
        public int repair_id { get; set; }
        public string status { get; set; }
    }

    public class SummaryRepair
    {
        public int repair_id { get; set; }
        public string summary { get; set; }
        public decimal? cost { get; set; }
    }
}
