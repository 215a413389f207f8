/*
 * Exposes HTTP endpoints under api/TripOwnDriver for trips, service managers, drivers and
 * vehicles, and each action passes its bound request model to a static method on OwnDriverRepo.
 * Each action then turns the returned value into a response. Create and update methods report
 * their outcome as an integer, and read methods return null when nothing matches. The controller
 * keeps no state of its own, so its actions share nothing between requests.
 */
using DataLayer.Models.Master.Company_Profile;
using DataLayer.Models.Master.User_Master;
using DataLayer.Models.Master.Vehicle_Master;
using DataLayer.Models.Request;
using DataLayer.Models.Request.Carai_UserReq;
using DataLayer.Models.Request.Carai_vehicleReq;
using DataLayer.Models.Request.Paging;
using DataLayer.Models.Request.Trip;
using DataLayer.Models.Request.User;
using DataLayer.Models.Response.OwnDriver_res;
using DataLayer.Models.Response.Trip;
using Microsoft.AspNetCore.Mvc;
using Repository.Trip_MDriver;

namespace Controller.Controllers.Trip_MDriver
{
    [Route("api/[controller]")]
    [ApiController]
    public class TripOwnDriverController : ControllerBase
    {
        /// <summary>
        /// The body is the repository's integer itself rather than a fixed code, so a Createtrip
        /// result of 57 is sent back as 57, and only 0 is treated as failure.
        /// </summary>
        [HttpPost("create_trip")]
        public async Task<ActionResult> CreatetripOwn(Trip_CreatedOwn trip_CreatedOwn)
        {
            try
            {
                var result = await OwnDriverRepo.Createtrip(trip_CreatedOwn);
                if (result == 0)
                {
                    // ValidationProblem with no arguments yields a 400 problem-details response
                    // built from the current ModelState.
                    return ValidationProblem();
                }
                return Ok(result);
            }
            catch (Exception ex)
            {
                // Unlike the other actions, exceptions are rethrown here, so they reach the
                // ASP.NET Core pipeline instead of becoming a 400 "Error".
                throw;
            }
        }

        [HttpPost("create_opservicemanager")]
        public async Task<ActionResult> Createservice(ServiceManager_Creation serviceManager_Creation)
        {
            try
            {
                var result = await OwnDriverRepo.Create_ServiceManager(serviceManager_Creation);
                // Only exactly 1 counts as success; 0, 2 or a negative value all produce a
                // validation problem.
                if (result != 1)
                {
                    return ValidationProblem();
                }
                // Ok(200) sends status 200 with the number 200 as the JSON body, a pattern the
                // update actions repeat.
                return Ok(200);
            }
            catch (Exception ex)
            {
                // Failures here become a 500, whereas every later action maps exceptions to a 400.
                return StatusCode(500, "Error");
            }
        }

        /// <summary>
        /// id is bound from the query string because it is a simple type with no matching route
        /// placeholder.
        /// </summary>
        [HttpGet]
        [Route("get_dashboardowndriver")]
        public async Task<ActionResult<TripDriverResponseDto>> Getdashboarddriver(int id)
        {
            try
            {
                TripDriverResponseDto result = await OwnDriverRepo.driverdashboard(id);
                if (result == null)
                {
                    // A missing dashboard yields 404, while the trip list below answers a missing
                    // result with a bare 400.
                    return NotFound();
                }
                return Ok(result);
            }
            catch (Exception e)
            {
                // Exceptions become a 400 with the text "Error", so the exception message does not
                // reach the client.
                return BadRequest("Error");
            }
        }

        [HttpPut]
        [Route("update_owndriverstartdate")]
        public async Task<IActionResult> Updatedriverstart(Trip_StartEnd trip_StartEnd)
        {
            try
            {
                var result = await OwnDriverRepo.UpdatedriverStart(trip_StartEnd);
                // Zero is taken as nothing updated; any other value, negatives included, is
                // reported as success.
                if (result == 0)
                {
                    return BadRequest("Updataion Failed");
                }
                return Ok(200);
            }
            catch (Exception e)
            {
                return BadRequest("Error");
            }
        }

        [HttpPut]
        [Route("update_owndriverenddate")]
        public async Task<IActionResult> UpdatedriverEnd(Trip_Enddate trip_Enddate)
        {
            try
            {
                var result = await OwnDriverRepo.UpdatedriverEnd(trip_Enddate);
                if (result == 0)
                {
                    return BadRequest("Updataion Failed");
                }
                return Ok(200);
            }
            catch (Exception e)
            {
                return BadRequest("Error");
            }
        }

        [HttpGet]
        [Route("get_tripallowndriver")]
        public async Task<IActionResult> GetTripallmobile(int userid)
        {
            try
            {
                // The result is nullable, and null leads to a 400 with no body.
                DashBoardResponse? trip = await OwnDriverRepo.GettripallAsync(userid);

                if (trip == null)
                {
                    return BadRequest();
                }
                return Ok(trip);
            }
            catch (Exception e)
            {
                return BadRequest("Error");
            }
        }

        [HttpPut]
        [Route("update_opservicemanager")]
        public async Task<IActionResult> UpdateService(ServiceManager_Update manager_Update)
        {
            try
            {
                var result = await OwnDriverRepo.Updateservice(manager_Update);
                if (result == 0)
                {
                    return BadRequest("Updataion Failed");
                }
                return Ok(200);
            }
            catch (Exception e)
            {
                return BadRequest("Error");
            }
        }

        /// <summary>
        /// [FromForm] binds form fields, so callers must send multipart or url-encoded data rather
        /// than JSON; the vehicle update below works the same way.
        /// </summary>
        [HttpPut]
        [Route("update_opdriver")]
        public async Task<IActionResult> UpdateCaraiUser([FromForm] Update_CaraiUser update_CaraiUser)
        {
            try
            {
                var result = await OwnDriverRepo.Updatecaraiuser(update_CaraiUser);
                if (result == 0)
                {
                    return BadRequest("Updataion Failed");
                }
                return Ok(200);
            }
            catch (Exception e)
            {
                return BadRequest("Error");
            }
        }

        [HttpPut]
        [Route("update_opvehicle")]
        public async Task<IActionResult> UpdateVehiclecarai([FromForm] Vehicle_CreateCarai vehicle_CreateCarai)
        {
            try
            {
                var result = await OwnDriverRepo.UpdatevehicleCarai(vehicle_CreateCarai);
                if (result == 0)
                {
                    return BadRequest("Updataion Failed");
                }
                return Ok(200);
            }
            catch (Exception e)
            {
                return BadRequest("Error");
            }
        }

        /// <summary>
        /// Both ids come from the query string and are passed to GetvehicleOwn in the order vc_id,
        /// user_id.
        /// </summary>
        [HttpGet]
        [Route("get_opvehicledetail")]
        public async Task<ActionResult<Vehicle_CreationCarai>> Getvehicledetails(int vc_id, int user_id)
        {
            try
            {
                Vehicle_CreationCarai result = await OwnDriverRepo.GetvehicleOwn(vc_id, user_id);
                if (result == null)
                {
                    return ValidationProblem();
                }
                return Ok(result);
            }
            catch (Exception e)
            {
                return BadRequest("Error");
            }
        }

        /// <summary>
        /// A lookup is done through POST, with the Get_MobileUser criteria read from the request
        /// body.
        /// </summary>
        [HttpPost]
        [Route("get_opdriverdetail")]
        public async Task<ActionResult<CaraiUserServiceDetails>> GetDriverdetails(Get_MobileUser user_)
        {
            try
            {
                CaraiUserServiceDetails? result = await OwnDriverRepo.GettotaldriverAsync(user_);
                if (result == null)
                {
                    return ValidationProblem();
                }
                return Ok(result);
            }
            catch (Exception e)
            {
                return BadRequest("Error");
            }
        }

        [HttpGet]
        [Route("get_opservicemanagerdetail")]
        public async Task<ActionResult<Service_OpManager>> Getservicedetails(int user_id)
        {
            try
            {
                Service_OpManager? result = await OwnDriverRepo.GetservicemanagerAsync(user_id);
                if (result == null)
                {
                    return ValidationProblem();
                }
                return Ok(result);
            }
            catch (Exception e)
            {
                return BadRequest("Error");
            }
        }

        /// <summary>
        /// Deletion is exposed as a PUT that takes id from the query string, and it answers with
        /// the collection DeleteOpdrivers returns rather than a status code.
        /// </summary>
        [HttpPut("opdeleteuser")]
        public async Task<IActionResult> Delete(int id)
        {
            try
            {
                IEnumerable<CaraiUserServiceDetails> data = await OwnDriverRepo.DeleteOpdrivers(id);
                if (data == null)
                {
                    // When the collection is null this sends a 400 whose body is null.
                    return BadRequest(data);
                }
                return Ok(data);
            }
            catch (Exception e)
            {
                return BadRequest("Error");
            }
        }
    }
}
