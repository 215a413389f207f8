/*
 * Shapes one app user for a response, nesting vehicle records from the vehicle master models and a
 * service manager from the company profile models.
 */
using DataLayer.Models.Master.Company_Profile;
using DataLayer.Models.Master.Vehicle_Master;

namespace DataLayer.Models.Response.OwnDriver_res
{
    /// <summary>An app user with their vehicles, service manager and number of trips.</summary>
    public class CaraiUserServiceDetails
    {
        public int user_id { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string phone_no { get; set; }
        public string user_type { get; set; }
        public string licence_no { get; set; }
        public string profile_image { get; set; }
        /// <summary>
        /// Only a count; the trips themselves are not carried.
        /// </summary>
        public int total_trips { get; set; }
        public List<Vehicle_CreationCarai> vehicles { get; set; }
        public Service_OpManager service_manager { get; set; }
    }
}
