/*
 * Groups the log entries of one repair under its repair id.
 */
namespace DataLayer.Models.Response.Repair
{
    public class Repair_Logs
    {
        public int repair_id { get; set; }
        public List<Repairlog> logs { get; set; }
    }
}
