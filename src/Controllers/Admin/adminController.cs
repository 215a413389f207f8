/*
 * Returns a fixed list of two strings at the users route, and only to authenticated users who hold
 * the Admin role.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Controller.Controllers.Admin
{
    /// <summary>
    /// A caller without a valid identity gets 401. An authenticated caller with no Admin role claim
    /// gets 403.
    /// </summary>
    [Authorize(Roles = "Admin")]
    [Route("api/[controller]")]
    [ApiController]
    public class admincontroller : ControllerBase
    {
        // Method to get multiple users
        [HttpGet("users")]
        public IEnumerable<string> Get()
        {
            return new string[] { "value1", "value2" };
        }
    }
}
