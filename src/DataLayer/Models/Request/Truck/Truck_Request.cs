/*
 * Three truck request types, each declared with no fields.
 */
namespace DataLayer.Models.Request.Truck
{
    public class CreateTruck_Details_Request { }

    public class Truck_Request { }

    public class Truck_Update_Request { }
}
