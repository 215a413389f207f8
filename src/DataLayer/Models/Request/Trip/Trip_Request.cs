namespace DataLayer.Models.Request.Trip
{
    public class TripCreate_Request { }

    public class Trip_UpdateRequest { }

    public class Assign_NewVehicle { }

    public class Trip_StartEnd { }

    public class Trip_Enddate { }
}
