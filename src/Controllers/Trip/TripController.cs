/*
 * Exposes trip endpoints under api/Trip for staff trip management, driver dashboards, start and
 * end times, logs and continuing trips. The actions share no state and do not call one another,
 * and each returns an empty 200 OK without reading its argument, so nothing is returned or stored.
 * Because of [ApiController], class-typed parameters bind from the JSON body and int parameters
 * from the query string, and a body that fails model validation is rejected with 400 before the
 * action runs.
 */
using DataLayer.Models.Child.Logs;
using DataLayer.Models.Child.User;
using DataLayer.Models.Request;
using DataLayer.Models.Request.Paging;
using DataLayer.Models.Request.Trip;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

namespace Controller.Controllers.Trip;

[Route("api/[controller]")]
[ApiController]
public class TripController : ControllerBase
{



    /// <summary>
    /// A valid TripCreate_Request still yields 200 with no created record or id in the response.
    /// </summary>
    [HttpPost("create_trip")]
    public async Task<ActionResult> Createtrip(TripCreate_Request tripCreate_Request)
    {
       return Ok();
    }


    [HttpGet]
    [Route("get_trip")]
    public async Task<IActionResult> GetTrip()
    {
        return Ok();
    }

    /// <summary>
    /// [FromQuery] binds CompanyRequest from query-string pairs such as ?name=value instead of a
    /// body.
    /// </summary>
    [HttpGet("get_trippaging")]
    public async Task<IActionResult> GetAlltrip([FromQuery] CompanyRequest queryParameters)
    {




        return Ok();
    }


    [HttpGet]
    [Route("get_tripbyid")]
    public async Task<ActionResult<User_Creation>> Gettripdetailid(int id)

    {

        return Ok();
    }


    [HttpPut]
    [Route("update_trip")]
    public async Task<IActionResult> Updatetrip (Trip_UpdateRequest trip_Update)
    {
        return Ok();


    }

    [HttpDelete("deletetrip")]
    public async Task<IActionResult> Delete(int id)
    {
        return Ok();
    }


    [HttpPut]
    [Route("update_assignnewvehicle")]
    public async Task<IActionResult> UpdateAssign(Assign_NewVehicle assign_NewVehicle)
    {
        return Ok();
    }



    [HttpGet]
    [Route("get_dashboarddriver")]
    public async Task<ActionResult<User_Creation>> Getdashboarddriver(int id)

    {
        return Ok();
    }


    [HttpGet]
    [Route("get_tripallmobile")]
    public async Task<IActionResult> GetTripallmobile(int userid)
    {
      

        return Ok();

    }

    [HttpPut]
    [Route("update_driverstartdate")]
    public async Task<IActionResult> Updatedriverstart(Trip_StartEnd trip_StartEnd)
    {
        return Ok();
    }

    [HttpPut]
    [Route("update_driverenddate")]
    public async Task<IActionResult> UpdatedriverEnd(Trip_Enddate trip_Enddate)
    {
        return Ok();
    }


    [HttpGet]
    [Route("get_triplogbyid")]
    public async Task<ActionResult<Trip_Logs>> GetTripLogid(int tripid)
    {
        return Ok();
    }

    [HttpPost]
    [Route("continue_trip")]
    public async Task<ActionResult<Trip_Logs>> Continue_trip(int tripid)
    {
        return Ok();
    }


}
