/*
 * Entity row for a vehicle, mapped through the context's Caraivehicles set; Userid ties it to an
 * app user by value only, with no navigation.
 */
namespace DataLayer.Models.Master.Vehicle_Master
{
    /// <summary>A vehicle of an app user.</summary>
    public class Vehicle_CreationCarai
    {
        public int Id { get; set; }
        public int Userid { get; set; }
        public string Registrationno { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string Vehicleimage { get; set; }
        public DateTime? Createddate { get; set; }
    }
}
