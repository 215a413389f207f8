namespace DataLayer.Models.Context
{
    /// <summary>A trip of an app user in their own vehicle: Created, then Started, then Completed.</summary>
    public class Tripowndriver
    {
        public int Id { get; set; }
        public int Userid { get; set; }
        public int? Vehicleid { get; set; }
        public string Source { get; set; }
        public string Destination { get; set; }
        public string Status { get; set; }
        public DateTime? Startdate { get; set; }
        public DateTime? Enddate { get; set; }
        public DateTime? Createddate { get; set; }
    }
}
