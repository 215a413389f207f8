/*
 * Exposes HTTP endpoints under api/Tutorial to create, list, fetch, update, change the status of,
 * delete and page tutorials. Each action passes its bound model to a static TutorialRepo method
 * and maps the outcome to a response. A zero from a write and a null from a read both become a
 * 400, and every caught exception becomes a 400 with the text "Error".
 */
using DataLayer.Models.Master.Tutorial;
using DataLayer.Models.Request.Tutorial;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Repository.Tutorial_;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;
using DataLayer.Models.Request.Paging;

namespace Controller.Controllers.Tutorial_
{
    [Route("api/[controller]")]
    [ApiController]
    public class TutorialController : ControllerBase
    {

        /// <summary>
        /// The model is bound from form fields; a null model is rejected with a 400 before
        /// TutorialRepo is called, and a zero result means the tutorial was not stored.
        /// </summary>
        [HttpPost("create_tutorial")]
        public async Task<ActionResult<tutorial>> PostTutorial([FromForm] Tutorial_Request tutorial)
        {
            try
            {
                if (tutorial == null)
                {
                    return BadRequest("Please Add the Image");
                }
                var result = await TutorialRepo.Createtutorialasync(tutorial);
                if (result == 0)
                {
                    return BadRequest("Image Fail to Add");
                }
                // This sends status 200 with the number 200 as its body, not the created tutorial,
                // despite the declared ActionResult<tutorial> type.
                return Ok(200);
            }
            catch (Exception e)
            {
                return BadRequest("Error");
            }

        }

        [HttpGet]
        [Route("get_tutorial")]
        public async Task<IActionResult> GetTutorial()
        {
            try
            {
                // A null collection is treated as failure and gives a bare 400.
                IEnumerable<tutorial> tutorials = await TutorialRepo.GettutorialsAsync();
                if (tutorials == null)
                {
                    return BadRequest();
                }
                return Ok(tutorials);

            }
            catch (Exception e)
            {
                return BadRequest("Error");
            }
        }

        /// <summary>
        /// A single tutorial is looked up through POST with the TutorialId read from the JSON body,
        /// and a null result gives 400 "Not Found" rather than 404.
        /// </summary>
        [HttpPost]
        [Route("get_tutorialby_id")]
        public async Task<ActionResult> GetByTutorialId([FromBody] TutorialId tutorialId)
        {
            try
            {
                tutorial tutorial = await TutorialRepo.GettutorialsByAsync(tutorialId);
                if (tutorial == null)
                {
                    return BadRequest("Not Found");
                }
                return Ok(tutorial);
            }
            catch (Exception e)
            {
                return BadRequest("Error");
            }
        }

        /// <summary>
        /// The model is bound from form fields as in creation, and a zero from UpdatetAsync is
        /// reported as a failed update.
        /// </summary>
        [HttpPut]
        [Route("update_tutorial")]
        public async Task<IActionResult> UpdateTutorialAsync([FromForm] Tutorial_Update tutorial_Update)
        {
            try
            {
                var result = await TutorialRepo.UpdatetAsync(tutorial_Update);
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
        /// The trailing "id" in the route is literal text, not a parameter, so the identifier has
        /// to travel inside the Update_Status body.
        /// </summary>
        [HttpPut("update_status/tutorial/id")]
        public async Task<IActionResult> UpdateTutorialStatus(Update_Status update_Status)
        {
            try
            {
                var result = await TutorialRepo.UpdateTutorialStatus(update_Status);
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
        /// id comes from the query string, and the response body is the collection
        /// DeletetutorialAsync returns; a null collection yields a 400 with an empty body.
        /// </summary>
        [HttpDelete("deletetutorial")]
        public async Task<IActionResult> Delete(int id)
        {
            try
            {
                IEnumerable<tutorial> data = await TutorialRepo.DeletetutorialAsync(id);
                if (data == null)
                {
                    return BadRequest(data);
                }
                return Ok(data);
            }
            catch (Exception e)
            {
                return BadRequest("Error");
            }


        }

        /// <summary>
        /// The paging values are bound from the query string into the properties of CompanyRequest,
        /// and a null page result gives a 400.
        /// </summary>
        [HttpGet("tutorial_paging")]
        public async Task<IActionResult> GetTutorials([FromQuery] CompanyRequest queryParameters)
        {
            try
            {
                var tutorialsPage = await TutorialRepo.GetTutorialPagedAsync(queryParameters);
                if (tutorialsPage == null)
                {
                    return BadRequest();
                }
                return Ok(tutorialsPage);

            }
            catch (Exception e)
            {
                return BadRequest("Error");
            }
        }
    }
}
