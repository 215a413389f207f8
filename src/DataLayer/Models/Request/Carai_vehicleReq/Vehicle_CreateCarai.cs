/*
 * One form body serves both adding and updating a vehicle, with the vehicle image sent as an
 * uploaded file beside the text fields.
 */
using Microsoft.AspNetCore.Http;

namespace DataLayer.Models.Request.Carai_vehicleReq
{
    /// <summary>A vehicle to add (vc_id 0) or to update.</summary>
    public class Vehicle_CreateCarai
    {
        public int vc_id { get; set; }
        public int user_id { get; set; }
        public string registration_no { get; set; }
        public string make { get; set; }
        public string model { get; set; }
        public IFormFile vehicle_image { get; set; }
    }
}
