/*
 * Serves notification endpoints under api/Notification for users, super admins and course admins.
 * Each group pairs a read with a mark-read PUT. The actions share no state, and each returns 200
 * with no body.
 */
using DataLayer.Models.Master.Course_Admin;
using DataLayer.Models.Request.Course_Admin;
using DataLayer.Models.Request.Notification;
using Microsoft.AspNetCore.Mvc;
using System.Web;

namespace Controller.Controllers.Notification
{
    [Route("api/[controller]")]
    [ApiController]
    public class NotificationController : ControllerBase
    {

        /// <summary>
        /// With no source attribute, ApiController infers the complex Create_Mobnotification
        /// parameter from the request body.
        /// </summary>
        [HttpPost("create_notificationmobile")]
        public async Task<ActionResult<Courseadmin>> Notification_Mobile(Create_Mobnotification create_Mobnotification) 
        {

            return Ok();

        }

        /// <summary>
        /// toUserId comes from the path, e.g. api/Notification/user/7. A non-numeric segment fails
        /// to bind, and ApiController answers 400.
        /// </summary>
        [HttpGet("user/{toUserId}")]
        public async Task<IActionResult> GetNotifications(int toUserId)
        {

            
                return Ok();
          
        }

        /// <summary>
        /// userid has no route placeholder, so it is read from the query string. A request without
        /// it binds 0.
        /// </summary>
        [HttpPut("notification_readstatus")]
        public async Task<IActionResult> NotificationStatus(int userid)
        {

            return Ok();


        }


        /// <summary>
        /// Unlike the user route, toUserId here is a query parameter, e.g.
        /// notification_superadmin?toUserId=7.
        /// </summary>
        [HttpGet("notification_superadmin")]
        public async Task<IActionResult> GetNotificationSuuperadmin(int toUserId)
        {


            return Ok();

        }

        [HttpPut("notification_readstatus_superadmin")]
        public async Task<IActionResult> NotificationStatusSuperadmin(int userid)
        {

            return Ok();


        }




        [HttpGet("notification_courseadmin")]
        public async Task<IActionResult> GetNotificationcourseadmin(int toUserId)
        {


            return Ok();

        }

        [HttpPut("notification_readstatus_courseadmin")]
        public async Task<IActionResult> NotificationStatucourseadmin(int userid)
        {

            return Ok();


        }
    }
}
