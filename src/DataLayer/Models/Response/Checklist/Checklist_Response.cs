namespace DataLayer.Models.Response.Checklist
{
    /// <summary>A checklist master or item, with how many of its subitems the inspection has answered.</summary>
    public class ChecklistGroup_Response
    {
        public int id { get; set; }
        public string name { get; set; }
        public int total_subitems { get; set; }
        public int answered_subitems { get; set; }
    }

    public class ChecklistSubitem_Response
    {
        public int subitem_id { get; set; }
        public string name { get; set; }
        public int? status { get; set; }
        public string comment { get; set; }
        public float? odometer { get; set; }
        public string media { get; set; }
    }
}
