namespace DataLayer.Models.Request.Repair
{
    public class Breakdown_Create
    {
        public string inspection_refid { get; set; }
        public string description { get; set; }
        public string location { get; set; }
    }
}
