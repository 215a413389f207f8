/*
 * Binds vehicle requests under the truck route: create and update from form fields, a lookup by
 * JSON body, a list, a paged query, a status change, a delete by id, vehicle types, trip-selection
 * lists and count reports. The class keeps no state, so each action depends only on its own bound
 * input.
 */
using DataLayer.Models.Request.Company;
using DataLayer.Models.Request.Paging;
using DataLayer.Models.Request.Truck;
using DataLayer.Models.Request.Tutorial;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Security.Cryptography;

namespace Controller.Controllers.Admin.Truck
{
    /// <summary>
    /// The class has no Authorize attribute, so access depends only on the AllowAnonymous attribute
    /// on the vehicle-type action and on any global policy.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class truckController : ControllerBase
    {
        [HttpPost("create_truck")]
        public async Task<ActionResult> Createtruck([FromForm] CreateTruck_Details_Request createTruck_Details_)
        {
            return Ok();
        }

        [HttpGet]
        [Route("get_truck")]
        public async Task<IActionResult> GetTruck()
        {
            return Ok();
        }

        /// <summary>
        /// This lookup is a POST that takes its key from a JSON body rather than from the URL. It
        /// replies with 200 and the string p.
        /// </summary>
        [HttpPost]
        [Route("get_truckby_id")]
        public async Task<ActionResult> GetByTruckId([FromBody] Truck_Request truck_Request)
        {
            return Ok("p");
        }

        [HttpPut]
        [Route("update_truck")]
        public async Task<IActionResult> UpdateTruckAsync([FromForm] Truck_Update_Request truck_Update_n)
        {
            return Ok();
        }

        /// <summary>
        /// The template is literal, so it matches only the path update_status/truck/id and does not
        /// read a route value named id. Update_Status has no source attribute, so ApiController
        /// infers FromBody for this complex type.
        /// </summary>
        [HttpPut("update_status/truck/id")]
        public async Task<IActionResult> UpdateTruckStatus(Update_Status update_Status)
        {
            return Ok();
        }

        /// <summary>
        /// id has no route segment, so ApiController binds it from the query string, for example
        /// DELETE api/truck/deletetruck?id=5. If id is missing it binds as 0. If it is not a
        /// number, model validation fails and the caller gets a 400 response.
        /// </summary>
        [HttpDelete("deletetruck")]
        public async Task<IActionResult> Delete(int id)
        {
            return Ok();
        }

        /// <summary>
        /// Each property of CompanyRequest is filled from the query-string key with the same name.
        /// </summary>
        [HttpGet("vehiclepaging")]
        public async Task<IActionResult> GetCompanies([FromQuery] CompanyRequest queryParameters)
        {
            return Ok();
        }

        // get vehicle type
        [AllowAnonymous]
        [HttpGet]
        [Route("get_vehicletype")]
        public async Task<IActionResult> GetVehicle_type()
        {
            return Ok();
        }

        // get all vehicles for create trips
        [HttpGet]
        [Route("get_allvehiclefortrip")]
        public async Task<IActionResult> GetallVehicles()
        {
            return Ok();
        }

        // get all vehicles assigned driver in create trips
        [HttpGet]
        [Route("get_allvehiclefortripedit")]
        public async Task<IActionResult> GetallVehiclesedit()
        {
            return Ok();
        }

        /// <summary>
        /// The anonymous object is serialized to JSON with the keys count, status and message,
        /// which keep their names because they are already lowercase.
        /// </summary>
        [HttpGet("assign_unassign_count")]
        public async Task<IActionResult> GetVehicleStatusCounts()
        {
            var response = new { count = 1, status = true, message = "" };
            return Ok(response);
        }

        /// <summary>
        /// Like the assignment count above, this is a GET action that takes no input.
        /// </summary>
        [HttpGet("dashboard_count")]
        public async Task<IActionResult> GetStatusCounts()
        {
            return Ok();
        }
    }
}
