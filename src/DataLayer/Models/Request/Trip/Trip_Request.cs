/*
 * Request bodies for trips: three types have no fields, two carry a trip id with an optional start
 * or end date, and one names a user's own trip with an optional vehicle.
 */
namespace DataLayer.Models.Request.Trip
{
    public class TripCreate_Request { }

    public class Trip_UpdateRequest { }

    public class Assign_NewVehicle { }

    public class Trip_StartEnd
    {
        public int trip_id { get; set; }
        public DateTime? start_date { get; set; }
    }

    public class Trip_Enddate
    {
        public int trip_id { get; set; }
        public DateTime? end_date { get; set; }
    }

    public class Trip_CreatedOwn
    {
        public int user_id { get; set; }
        public int? vehicle_id { get; set; }
        public string source { get; set; }
        public string destination { get; set; }
    }
}
