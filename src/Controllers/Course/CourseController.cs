/*
 * Exposes HTTP endpoints that create, update, soft-delete, page and read course-admin records and
 * courses, upload course media and course-admin logos, and list lookup values. Every action opens
 * its own database context in a using scope. The create and full-update actions check each
 * referenced lookup id against rows whose Isdeleted is not 1, and a bad id gets a 400 listing the
 * ids still available. Deletes set Isdeleted to 1 instead of removing rows, and the paging and
 * by-id reads filter those rows out. Reads build the course, module, topic and course-topic tree
 * by loading each level in one query and matching children to parents in memory.
 */
using DataLayer.Data;
using DataLayer.Models.Request.Course;
using DataLayer.Models.Request.Course_Admin;
using DataLayer.Models.Request.Courses;
using DataLayer.Models.Request.Paging;
using DataLayer.Models.Request.Tutorial;
using DataLayer.Models.Response.Course;
using DataLayer.Models.Response.CourseAdmin;
using DataLayer.Models.Response.CourseAdmin.Dashboard;
using DataLayer.Helpers;
using Helper.Helpers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Controller.Controllers.Course
{
    [Route("api/[controller]")]
    [ApiController]
    public partial class CourseController : ControllerBase
    {
        /// <summary>
        /// Creates a course admin from form fields after checking four lookup ids in turn:
        /// communication mode, category, type and pricing type. The first id that is unknown or
        /// soft-deleted ends the request with 400 and the live ids for that lookup, so a client
        /// learns about one bad field per call. Nothing is written until all four checks pass, and
        /// the response carries the new admin's generated id.
        /// </summary>
        [HttpPost("create_courseadmin")]
        public async Task<ActionResult<DataLayer.Models.Master.Course_Admin.Courseadmin>> PostCourseAdmin([FromForm] Course_Createquest courseCreatequest)
        {
            try
            {
                // Rejects the request when form binding or data-annotation validation failed,
                // returning the ModelState entries under data so each failing field is visible to
                // the caller.
                if (!ModelState.IsValid)
                    return BadRequest(new { status = 0, message = "Invalid input data.", data = ModelState });

                // One context per call, disposed when the method returns. Every lookup query and
                // the final insert run on it, so the entity added below is tracked by the same
                // instance that saves it.
                using var context = new gallenex_incheckContext1();

                // Validate mode of communication exists
                var modeOfCommunicationId = await context.Commmodes
                    .Where(c => c.Id == courseCreatequest.mode_of_communication_id && c.Isdeleted != 1)
                    .Select(c => c.Id)
                    .FirstOrDefaultAsync();

                // Zero means no live row matched, because FirstOrDefaultAsync over a projected int
                // id yields default(int). Example: mode id 7 exists but has Isdeleted = 1, so the
                // query returns 0 and this branch answers 400. A request id of 0 also lands here.
                if (modeOfCommunicationId == 0)
                {
                    // The list of live ids comes from a second query that runs only on this
                    // failure path, so a successful request makes one lookup per id.
                    return BadRequest(new
                    {
                        status = 0,
                        message = "Invalid mode of communication ID.",
                        available_mode_of_communication_id = await context.Commmodes
                            .Where(c => c.Isdeleted != 1)
                            .Select(c => c.Id)
                            .ToListAsync()
                    });
                }

                // Validate Course Category Id
                var coursecategoryId = await context.Coursecategories
                    .Where(t => t.Id == courseCreatequest.course_category_id && t.Isdeleted != 1)
                    .Select(t => t.Id)
                    .FirstOrDefaultAsync();

                // Same zero-means-missing rule as the communication mode check. A soft-deleted
                // category can never be attached to a new admin.
                if (coursecategoryId == 0)
                {
                    return BadRequest(new
                    {
                        status = 0,
                        message = "Invalid course category ID.",
                        available_course_category = await context.Coursecategories
                            .Where(t => t.Isdeleted != 1)
                            .Select(t => t.Id)
                            .ToListAsync()
                    });
                }

                // Validate Course Type Id
                var courseTypeId = await context.Coursetypes
                    .Where(v => v.Id == courseCreatequest.course_type_id && v.Isdeleted != 1)
                    .Select(v => v.Id)
                    .FirstOrDefaultAsync();

                // A missing or soft-deleted course type stops the request here, before the pricing
                // type is looked at.
                if (courseTypeId == 0)
                {
                    return BadRequest(new
                    {
                        status = 0,
                        message = "Invalid course type ID.",
                        available_course_type = await context.Coursetypes
                            .Where(v => v.Isdeleted != 1)
                            .Select(v => v.Id)
                            .ToListAsync()
                    });
                }

                // Validate Pricing Type
                var pricingTypeId = await context.Pricingtypes
                    .Where(a => a.Id == courseCreatequest.pricing_type_id && a.Isdeleted != 1)
                    .Select(a => a.Id)
                    .FirstOrDefaultAsync();

                // Pricing types are called amount type in messages, matching the get_amounttype
                // endpoint that lists the same table.
                if (pricingTypeId == 0)
                {
                    return BadRequest(new
                    {
                        status = 0,
                        message = "Invalid amount type ID.",
                        available_pricing_type = await context.Pricingtypes
                            .Where(a => a.Isdeleted != 1)
                            .Select(a => a.Id)
                            .ToListAsync()
                    });
                }

                // The validated ids are stored, and they equal the request values once the checks
                // above have passed. Releasestatus is set to released, Createddate to UTC now and
                // Isdeleted to 0, so the admin shows in courseadminpaging at once. Email is
                // lower-cased, and a null billing_username is replaced by that lower-cased email.
                // A null email makes ToLower throw, and the catch turns that into a 500.
                var coursecreatedCollegeinfo = new DataLayer.Models.Master.Course_Admin.Courseadmin
                {
                    Courseadminname = courseCreatequest.course_admin_name,
                    Shortname = courseCreatequest.short_name,
                    Website = courseCreatequest.website,
                    Email = courseCreatequest.email.ToLower(),
                    BillingUsername = courseCreatequest.billing_username ?? courseCreatequest.email.ToLower(),
                    Phonenumber = courseCreatequest.phonenumber,
                    CommModeId = modeOfCommunicationId,
                    Instansrc = courseCreatequest.instansrc,
                    Address = courseCreatequest.address,
                    CourseCategoryId = coursecategoryId,
                    CourseTypeId = courseTypeId,
                    Tabcount = courseCreatequest.tabcount,
                    Studentscount = courseCreatequest.studentscount,
                    PricingTypeId = pricingTypeId,
                    BillingAmount = courseCreatequest.billing_amount,
                    PocName = courseCreatequest.poc_name,
                    WhatsappNumber = courseCreatequest.whatsapp_number,
                    Status = courseCreatequest.status,
                    Releasestatus = "released",
                    Createddate = DateTime.UtcNow,
                    Createdby = courseCreatequest.Createdby,
                    Isdeleted = 0
                };
                // Add only marks the entity for insertion. Nothing reaches the database until the
                // save on the next line.
                context.Courseadmins.Add(coursecreatedCollegeinfo);
                // After this synchronous save returns, the database-generated Courseadminid has
                // been copied onto the entity, which is why the log line and the response can read
                // it.
                context.SaveChanges();
                // Logged only after the save succeeds, so a failed insert never produces a created
                // entry.
                WatchLogSafe("INFO", "CourseAdmin created: " + coursecreatedCollegeinfo.Email);
                // The new id is returned under the key courseadmintid, and clients must read that
                // exact key.
                return Ok(new
                {
                    courseadmintid = coursecreatedCollegeinfo.Courseadminid,
                    message = "Course admin created successfully!"
                });
            }
            catch (Exception ex)
            {
                // Exceptions from the lookups and from the save both end here as a 500. The
                // response carries the exception message and the inner exception message, which is
                // where EF reports database errors raised during a save.
                return StatusCode(StatusCodes.Status500InternalServerError, new
                {
                    status = 0,
                    message = "An error occurred while creating the course admin.",
                    error = ex.Message,
                    inner_exception = ex.InnerException?.Message
                });
            }
        }
        /// <summary>
        /// Overwrites every editable field of an existing course admin from form data. The checks
        /// run in a fixed order: the record exists (404), the trimmed name length, the
        /// communication mode is present, no other admin has the name, then the four lookup ids.
        /// Each failing check returns before any property is assigned, so the tracked entity is
        /// never saved half-changed.
        /// </summary>
        [HttpPut]
        [Route("update_courseadmin")]
        public async Task<IActionResult> UpdateCourseadmin([FromForm] Courseadmin_Update courseadmin_Update)
        {
            try
            {
                using var updateDbContext = new gallenex_incheckContext1();
                // The entity comes back tracked, so the plain property assignments further down
                // are picked up by change tracking and written by the single SaveChangesAsync.
                var courseadmin = await updateDbContext.Courseadmins.FirstOrDefaultAsync(s => s.Courseadminid == courseadmin_Update.course_admin_id);
                if (courseadmin == null)
                {
                    return NotFound("updatecoummodeid ID not found.");
                }

                // Determine String Column Size
                int productNameMaxLength = Helpers.StringValidator.GetColumnMaxLength(updateDbContext.Model, "courseadmin", "courseadminname");
                // GetColumnMaxLength reads the limit for courseadmin.courseadminname from the EF
                // model metadata, and 0 is taken to mean no limit is configured. Example: with a
                // configured length of 150, a trimmed name of 151 characters is rejected below.
                // With no configuration, the 200 fallback applies.
                if (productNameMaxLength == 0) productNameMaxLength = 200; // Fallback

                // The name is trimmed once here. The trimmed value feeds the length check, the
                // duplicate lookup and the stored name, so ' Alpha ' and 'Alpha' count as the same
                // name. A null courseadminname makes Trim throw and ends in the generic 500.
                string productName = courseadmin_Update.courseadminname.Trim();
                // An empty name passes this check; only names longer than the limit are rejected.
                if (!string.IsNullOrEmpty(productName) && productName.Length > productNameMaxLength)
                {
                    return BadRequest(new
                    {
                        status = 0,
                        message = $"Product name exceeds maximum allowed length of {productNameMaxLength} characters.",
                        currentLength = productName.Length,
                        maxLength = productNameMaxLength
                    });
                }

                // ✅ Validate Communication Mode ID
                if (courseadmin_Update.comm_mode_id == null)
                {
                    // The possible_values list is a fixed literal, not read from Commmodes. The
                    // lookup further down is what reports the live ids.
                    return BadRequest(new
                    {
                        status = 0,
                        message = "Communication mode ID is required.",
                        possible_values = new object[] { 1, 2, 3 }
                    });
                }

                // Check for duplicate course admin name
                var existingCourseadmin = await updateDbContext.Courseadmins
                    .FirstOrDefaultAsync(t => t.Courseadminname == productName && t.Courseadminid != courseadmin_Update.course_admin_id);

                // The record being updated is excluded, so an admin may keep its own name. There
                // is no Isdeleted filter, so a soft-deleted admin's name still counts as taken.
                // The comparison is sent to SQL as written, so whether case is ignored depends on
                // the database collation.
                if (existingCourseadmin != null)
                {
                    return BadRequest(new
                    {
                        status = 0,
                        message = $"A tutorial with name '{productName}' already exists.",
                        existing_tutorial_id = existingCourseadmin.Courseadminid
                    });
                }

                // Validate mode of communication exists
                var collegemodeId = await updateDbContext.Commmodes
                    .Where(c => c.Id == courseadmin_Update.comm_mode_id && c.Isdeleted != 1)
                    .Select(c => c.Id)
                    .FirstOrDefaultAsync();

                // comm_mode_id reaches this query only when it is non-null, because of the check
                // above. Zero means it matched no live mode.
                if (collegemodeId == 0)
                {
                    return BadRequest(new
                    {
                        status = 0,
                        message = "Invalid mode of Communication ID.",
                        available_mode_of_communication_id = await updateDbContext.Commmodes
                            .Where(c => c.Isdeleted != 1)
                            .Select(c => c.Id)
                            .ToListAsync()
                    });
                }

                // Validate Course Category Id
                var coursecategoryId = await updateDbContext.Coursecategories
                    .Where(t => t.Id == courseadmin_Update.course_category_id && t.Isdeleted != 1)
                    .Select(t => t.Id)
                    .FirstOrDefaultAsync();

                // A soft-deleted or unknown category stops the update before any field changes.
                if (coursecategoryId == 0)
                {
                    return BadRequest(new
                    {
                        status = 0,
                        message = "Invalid course category ID.",
                        available_course_category = await updateDbContext.Coursecategories
                            .Where(t => t.Isdeleted != 1)
                            .Select(t => t.Id)
                            .ToListAsync()
                    });
                }

                // Validate Course Type Id
                var courseTypeId = await updateDbContext.Coursetypes
                    .Where(v => v.Id == courseadmin_Update.course_type_id && v.Isdeleted != 1)
                    .Select(v => v.Id)
                    .FirstOrDefaultAsync();

                // Same rule for course type; the live type ids are listed only on this failure
                // path.
                if (courseTypeId == 0)
                {
                    return BadRequest(new
                    {
                        status = 0,
                        message = "Invalid course type ID.",
                        available_course_type = await updateDbContext.Coursetypes
                            .Where(v => v.Isdeleted != 1)
                            .Select(v => v.Id)
                            .ToListAsync()
                    });
                }

                // Validate pricing_type_id
                var pricingTypeId = await updateDbContext.Pricingtypes
                    .Where(a => a.Id == courseadmin_Update.pricing_type_id && a.Isdeleted != 1)
                    .Select(a => a.Id)
                    .FirstOrDefaultAsync();

                // Pricing type is the last check. Passing it means every referenced id is live.
                if (pricingTypeId == 0)
                {
                    return BadRequest(new
                    {
                        status = 0,
                        message = "Invalid amount type ID.",
                        available_pricing_type = await updateDbContext.Pricingtypes
                            .Where(a => a.Isdeleted != 1)
                            .Select(a => a.Id)
                            .ToListAsync()
                    });
                }

                // ✅ Update
                courseadmin.Courseadminname = productName;
                courseadmin.Shortname = courseadmin_Update.shortname;
                courseadmin.Website = courseadmin_Update.website;
                // Email is lower-cased the same way as on create. A null email throws and ends in
                // the generic 500.
                courseadmin.Email = courseadmin_Update.email.ToLower();
                // Unlike create, there is no fallback to the email here: a null billing_username
                // clears the stored value.
                courseadmin.BillingUsername = courseadmin_Update.billing_username;
                courseadmin.Phonenumber = courseadmin_Update.phone_number;
                courseadmin.CommModeId = collegemodeId;
                courseadmin.Instansrc = courseadmin_Update.Instansrc;
                courseadmin.Address = courseadmin_Update.address;
                courseadmin.CourseCategoryId = coursecategoryId;
                courseadmin.CourseTypeId = courseTypeId;
                courseadmin.Tabcount = courseadmin_Update.tab_count;
                courseadmin.Studentscount = courseadmin_Update.students_count;
                courseadmin.PricingTypeId = pricingTypeId;
                courseadmin.BillingAmount = courseadmin_Update.billing_amount;
                courseadmin.PocName = courseadmin_Update.poc_name;
                courseadmin.WhatsappNumber = courseadmin_Update.whatsapp_number;
                courseadmin.Status = courseadmin_Update.status;
                // Releasestatus is reset to released on every update, whatever it held before.
                courseadmin.Releasestatus = "released";
                // Createddate is overwritten on each update and uses local server time, while
                // create stores UTC.
                courseadmin.Createddate = DateTime.Now;
                // Createdby takes the modifying user's id, so after an update it names the last
                // editor rather than the creator.
                courseadmin.Createdby = courseadmin_Update.modifiedby;
                // Because Isdeleted is set to 0, updating a soft-deleted admin brings it back into
                // the paging results.
                courseadmin.Isdeleted = 0;
                // One save writes every assigned column. If it throws, nothing from this request
                // is persisted and the catch below returns 500.
                await updateDbContext.SaveChangesAsync();
                WatchLogSafe("INFO", $"CourseAdmin updated: {courseadmin.Email}");
                // Success is reported with page_status = 1 and the admin's id, while the create
                // endpoint returns no status field.
                return Ok(new
                {
                    page_status = 1,
                    message = "Course admin form is updated successfully !",
                    course_admin_id = courseadmin.Courseadminid
                });
            }
            catch (FormatException ex)
            {
                // Specific handling for invalid number formats
                return StatusCode(500, new { message = "Invalid number format in one of the request fields.", error = ex.Message });
            }
            catch (Exception ex)
            {
                // Handles every other failure, including database errors raised by the save, and
                // adds the inner exception message when there is one.
                return StatusCode(500, new { error = "An error occurred while updating the course admin.", message = ex.Message, innerException = ex.InnerException?.Message });
            }
        }
        /// <summary>
        /// Changes only the Status column of a course admin; no lookup ids or other fields are
        /// touched. Update_Status is a complex parameter with no source attribute, so
        /// [ApiController] binds it from the request body.
        /// </summary>
        [HttpPut("update_status/courseadmin")]
        public async Task<IActionResult> UpdateCourseStatus(Update_Status update_Status)
        {
            try
            {
                using (var context = new gallenex_incheckContext1())
                {
                    // There is no Isdeleted filter, so a soft-deleted admin's status can still be
                    // changed.
                    var update_coursestatus = await context.Courseadmins.FirstOrDefaultAsync(p => p.Courseadminid == update_Status.id);

                    if (update_coursestatus != null)
                    {
                        update_coursestatus.Status = update_Status.status;
                        await context.SaveChangesAsync();
                        WatchLogSafe("INFO", $"CourseAdmin status updated: id={update_Status.id}, status={update_Status.status}");

                        return Ok(new
                        {
                            page_status = 1,
                            message = "Status is updated successfully !",
                        });
                    }
                    else
                    {
                        // The 404 is a plain string rather than the status/message object used by
                        // the validation failures.
                        return NotFound($"{update_Status.id} - ID not found.");
                    }
                }
            }
            catch (Exception ex)
            {
                // The 500 text includes the exception type name, for example DbUpdateException
                // when the save fails.
                return StatusCode(500, $"Internal server error: {ex.Message} (Exception Type: {ex.GetType().Name})");
            }
        }
        /// <summary>
        /// Soft-deletes a course admin by setting Isdeleted to 1. That hides it from
        /// courseadminpaging and from every check that requires Isdeleted != 1, such as the admin
        /// check in create_course. Courses belonging to the admin are left unchanged.
        /// </summary>
        [HttpDelete("delete_courseadmin")]
        public async Task<IActionResult> Delete(int id)
        {
            try
            {
                using (var context = new gallenex_incheckContext1())
                {
                    // FindAsync checks tracked entities first and then the database; with this
                    // fresh context it always queries. An admin that is already soft-deleted is
                    // still found, so repeating the call returns 204 again.
                    var record = await context.Courseadmins.FindAsync(id);

                    if (record != null)
                    {
                        record.Isdeleted = 1;
                        await context.SaveChangesAsync();
                        WatchLogSafe("INFO", $"CourseAdmin deleted: id={id}");
                        // Returns 204 with no body on success.
                        return NoContent();
                    }
                    else
                    {
                        return NotFound($"{id} - ID not found.");
                    }
                }
            }
            catch (Exception ex)
            {
                return StatusCode(500, $"Internal server error: {ex.Message} (Exception Type: {ex.GetType().Name})");
            }
        }
        /// <summary>
        /// Pages through live course admins, newest first. Each row flattens the lookup names and
        /// counts the admin's live courses.
        /// </summary>
        [HttpGet("courseadminpaging")]
        public async Task<IActionResult> GetCourseadmin([FromQuery] CompanyRequest queryParameters)
        {
            using var context = new gallenex_incheckContext1();
            try
            {
                // Ordering comes before paging, so page 1 holds the most recently created admins.
                // The lookup names are read through navigations inside Select, which EF translates
                // into joins. course_count becomes a correlated count over Coursemasters for each
                // admin row.
                var query = context.Courseadmins
                    .Include(d => d.Commitype)
                    .Include(p => p.PricingType)
                    .Include(m => m.CourseCategory)
                    .Include(m => m.CourseType)
                    .Where(p => p.Isdeleted != 1)
                    .OrderByDescending(p => p.Createddate)
                    .Select(colleges => new
                    {
                        course_admin_id = colleges.Courseadminid,
                        courseadminname = colleges.Courseadminname,
                        shortname = colleges.Shortname,
                        website = colleges.Website,
                        email = colleges.Email,
                        billing_username = colleges.BillingUsername,
                        phonenumber = colleges.Phonenumber,
                        mode_of_communication = colleges.Commitype.Name,
                        instansrc = colleges.Instansrc,
                        address = colleges.Address,
                        course_category_name = colleges.CourseCategory.Name,
                        course_type_name = colleges.CourseType.Name,
                        tabcount = colleges.Tabcount,
                        studentscount = colleges.Studentscount,
                        pricing_type_name = colleges.PricingType.Name,
                        billing_amount = colleges.BillingAmount,
                        poc_name = colleges.PocName,
                        whatsapp_number = colleges.WhatsappNumber,
                        status = colleges.Status,
                        course_count = context.Coursemasters.Count(t => t.Isdeleted != 1 && t.Courseadminid == colleges.Courseadminid),

                    });

                // page_number and page_size go straight to the ToPaginatedListAsync extension,
                // which runs the query for that slice.
                var result = await query.ToPaginatedListAsync(queryParameters.page_number, queryParameters.page_size);
                return Ok(result);
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { message = "Internal server error.", error = ex.Message });
            }
        }
        /// <summary>
        /// Replaces the banner, the video, or both for one course. Each new file gets a GUID-based
        /// name under the web root's Admin/Course folder, the previous file named in the record is
        /// deleted from disk, and the record then points at the new full path. The uploader's id
        /// goes into Createdby, and one save at the end persists all the path changes.
        /// </summary>
        [HttpPut("update_media")]
        public async Task<IActionResult> UpdateMediaFiles([FromForm] MediaTypeVideo mediaFile)
        {
            using var context = new gallenex_incheckContext1();
            try
            {
                // Every course row is loaded here. First() throws InvalidOperationException when
                // the table is empty, and the catch reports that as a 500 before any file is
                // written.
                var courses = await context.Coursemasters.ToListAsync();  // Fetch the list of courses
                var Course_path = courses.First();
                // Absolute folder under the web root. New media files are written here, and stored
                // paths are rebuilt relative to the same Admin folder.
                string baseFilePath = Path.Combine(_env.WebRootPath, "Admin", "Course");
                                                                // Check if baseFilePath is null or empty
                if (string.IsNullOrWhiteSpace(baseFilePath))
                {
                    return BadRequest("Base file path is null or empty.");
                }
                string courseIdText = mediaFile.course_id.ToString();
                if (string.IsNullOrWhiteSpace(courseIdText))
                {
                    return BadRequest("Course ID is required.");
                }
                // Ensure the directory exists
                if (!Directory.Exists(baseFilePath))
                {
                    // CreateDirectory also creates any missing parent folders, so a fresh web root
                    // needs no setup.
                    Directory.CreateDirectory(baseFilePath);
                }
                // One list serves both uploads, so a banner may be an mp4 and a video may be a
                // jpg. Matching is case-sensitive: clip.MP4 yields MP4 and is rejected.
                var supportedTypes = new[] { "jpg", "png", "mp4", "jpeg", "gif" };
                // Ensure at least one file is uploaded
                bool fileuploaded = mediaFile.banner != null || mediaFile.video != null;
                // Only a request with neither file is refused; either file alone is enough.
                if (!fileuploaded)
                {
                    return BadRequest("At least one file (image or video) is required.");
                }

                // Validate and save the image
                if (mediaFile.banner != null)
                {

                    // GetExtension returns the dot and the suffix, for example .png for
                    // banner.png, and [1..] drops the dot to give png. A file name without an
                    // extension yields an empty string, where [1..] throws and the catch returns
                    // 500.
                    var img_extension = Path.GetExtension(mediaFile.banner.FileName)[1..];
                    if (!supportedTypes.Contains(img_extension))
                    {
                        return BadRequest($"Invalid image file extension. Supported types: {string.Join(", ", supportedTypes)}");
                    }

                    var image_rename = $"course{Guid.NewGuid()}.{img_extension}";  // Unique name for the image
                    var image_newfile = Path.Combine(baseFilePath, image_rename);
                    // FileMode.Create creates the file or truncates an existing one. The stream is
                    // disposed when this if block ends.
                    using var stream = new FileStream(image_newfile, FileMode.Create);
                    await mediaFile.banner.CopyToAsync(stream);

                    // Update the course with the new image path
                    var course = await context.Coursemasters.FindAsync(mediaFile.course_id);
                    // When the course does not exist, the request ends with 404 and no database
                    // change is saved.
                    if (course != null)
                    {
                        if (!string.IsNullOrEmpty(course.CourseBanner))
                        {


                            // Get the existing file path from the database
                            string existingFilePath = course.CourseBanner;
                            if (existingFilePath.Length > 0)
                            {
                                // The stored value is an absolute path. Splitting on the Admin
                                // folder segment keeps the part after it, and the file is located
                                // again under the current web root. Example:
                                // /site/wwwroot/Admin/Course/courseA.png splits into /site/wwwroot
                                // and Course/courseA.png, giving
                                // WebRootPath/Admin/Course/courseA.png. A stored path without that
                                // segment yields a single part, and pathParts[1] throws, ending in
                                // a 500.
                                var pathParts = existingFilePath.Split(Path.DirectorySeparatorChar + "Admin" + Path.DirectorySeparatorChar);
                                var image_Path = Path.Combine(_env.WebRootPath, "Admin", pathParts[1]);

                                // ✅ Delete file if exists
                                if (image_Path != null && System.IO.File.Exists(image_Path))
                                {
                                    System.IO.File.Delete(image_Path);
                                }
                            }
                        }

                        // The record keeps the full absolute path of the new banner, which is the
                        // form the split above expects on the next replacement.
                        course.CourseBanner = image_newfile;
                    }
                    else return NotFound(new { status = 0, message = "Course not found." });
                }

                // Validate and save the video
                if (mediaFile.video != null)
                {
                    // The video's file name follows the same extension rule as the banner.
                    var vid_extension = Path.GetExtension(mediaFile.video.FileName)[1..];
                    if (!supportedTypes.Contains(vid_extension))
                    {
                        return BadRequest($"Invalid video file extension. Supported types: {string.Join(", ", supportedTypes)}");
                    }
                    // FindAsync returns the already tracked instance when the banner branch loaded
                    // this course, so both changes land on one entity.
                    var course = await context.Coursemasters.FindAsync(mediaFile.course_id);
                    if (course != null)
                    {

                        // For the video, the old file is deleted before the new one is written;
                        // for the banner, the new file is written first.
                        if (!string.IsNullOrEmpty(course.CourseVideoPath))
                        {
                            // Get the existing file path from the database
                            string existingFilePath = course.CourseVideoPath;
                            if (existingFilePath.Length > 0)
                            {
                                var pathParts = existingFilePath.Split(Path.DirectorySeparatorChar + "Admin" + Path.DirectorySeparatorChar);
                                var video_Path = Path.Combine(_env.WebRootPath, "Admin", pathParts[1]);

                                // ✅ Delete file if exists
                                if (video_Path != null && System.IO.File.Exists(video_Path))
                                {
                                    System.IO.File.Delete(video_Path);
                                }
                            }
                        }
                    }
                    else return NotFound(new { status = 0, message = "Course not found." });
                    // Save the video file
                    var video_rename = $"Coursevedio{Guid.NewGuid()}.{vid_extension}";  // Unique name for the video
                    // The new video goes into the same Admin/Course folder as banners; only its
                    // Coursevedio name prefix tells the two apart.
                    var video_newfile = Path.Combine(baseFilePath, video_rename);
                    using var stream = new FileStream(video_newfile, FileMode.Create);
                    await mediaFile.video.CopyToAsync(stream);
                    // course is non-null here, because the else branch above returned 404.
                    course.CourseVideoPath = video_newfile;
                }
                // By this point the course is known to exist, because each upload branch returns
                // 404 otherwise. This call returns the tracked instance changed above.
                var courseRecord = await context.Coursemasters.FirstOrDefaultAsync(p => p.Id == mediaFile.course_id);
                if (courseRecord != null)
                {
                    // Createdby takes the uploader's id, so it names the last user who changed the
                    // media.
                    courseRecord.Createdby = mediaFile.userid;
                }

                // Save changes to the database
                await context.SaveChangesAsync();
                WatchLogSafe("INFO", $"Course media updated: course_id={mediaFile.course_id}");
                return Ok(new
                {
                    status = 1,
                    message = "Media is updated successfully!",
                });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { status = 0, message = "An error occurred while processing your request.", error = ex.Message });
            }
        }
        /// <summary>
        /// Creates a course inside a database transaction. It first checks the admin id and three
        /// lookup ids, that no course has the same name ignoring case, and the lengths of the name
        /// and the removal criteria. Media files, when present, are saved while the entity is being
        /// built. An early return disposes the transaction without committing, so a failed check
        /// writes no row.
        /// </summary>
        [HttpPost("create_course")]
        public async Task<ActionResult<DataLayer.Models.Master.Course_Admin.Course_Creation>> PostCoursecreate(Create_Coursescs create_Coursescs)
        {
            // Model validation runs before any context or transaction is opened.
            if (!ModelState.IsValid)
                return BadRequest(new { status = 0, message = "Invalid input data.", data = ModelState });

            using var context = new gallenex_incheckContext1();
            // Disposing the transaction without CommitAsync rolls it back, which covers every
            // return and exception path below.
            using var transaction = await context.Database.BeginTransactionAsync();

            try
            {
                // Validate Courseadmin
                var courseadminid = await context.Courseadmins
                    .Where(t => t.Courseadminid == create_Coursescs.course_admin_id && t.Isdeleted != 1)
                    .Select(t => t.Courseadminid)
                    .FirstOrDefaultAsync();

                // Zero means no live admin has that id, so admins with Isdeleted = 1 cannot
                // receive new courses.
                if (courseadminid == 0)
                {
                    // The ids listed under available_tutorials are course admin ids.
                    return BadRequest(new
                    {
                        status = 0,
                        message = "Invalid course admin ID.",
                        available_tutorials = await context.Courseadmins
                            .Where(t => t.Isdeleted != 1)
                            .Select(t => t.Courseadminid)
                            .ToListAsync()
                    });
                }

                // Validate Course Category Id
                var coursecategoryId = await context.Coursecategories
                    .Where(t => t.Id == create_Coursescs.course_category_id && t.Isdeleted != 1)
                    .Select(t => t.Id)
                    .FirstOrDefaultAsync();

                // A soft-deleted or unknown category stops creation before the type is checked.
                if (coursecategoryId == 0)
                {
                    return BadRequest(new
                    {
                        status = 0,
                        message = "Invalid course category ID.",
                        available_course_category = await context.Coursecategories
                            .Where(t => t.Isdeleted != 1)
                            .Select(t => t.Id)
                            .ToListAsync()
                    });
                }

                // Validate Course Type Id
                var courseTypeId = await context.Coursetypes
                    .Where(v => v.Id == create_Coursescs.course_type_id && v.Isdeleted != 1)
                    .Select(v => v.Id)
                    .FirstOrDefaultAsync();

                // Same zero-means-missing rule for course type.
                if (courseTypeId == 0)
                {
                    return BadRequest(new
                    {
                        status = 0,
                        message = "Invalid course type ID.",
                        available_course_type = await context.Coursetypes
                            .Where(v => v.Isdeleted != 1)
                            .Select(v => v.Id)
                            .ToListAsync()
                    });
                }

                // Validate pricing Type
                var pricingTypeId = await context.Pricingtypes
                    .Where(a => a.Id == create_Coursescs.pricing_type_id && a.Isdeleted != 1)
                    .Select(a => a.Id)
                    .FirstOrDefaultAsync();

                // The pricing type check is the last id check before the name rules.
                if (pricingTypeId == 0)
                {
                    return BadRequest(new
                    {
                        status = 0,
                        message = "Invalid amount type ID.",
                        available_pricing_type = await context.Pricingtypes
                            .Where(a => a.Isdeleted != 1)
                            .Select(a => a.Id)
                            .ToListAsync()
                    });
                }
                // Check for duplicate Course name
                var existingCourse = await context.Coursemasters
                    .Where(t => t.Coursename.ToLower() == create_Coursescs.course_name.Trim().ToLower())
                    .FirstOrDefaultAsync();

                // Both sides are lower-cased and the request name is trimmed, so ' Intro ' matches
                // an existing 'intro'. Soft-deleted courses are not excluded, so their names stay
                // taken.
                if (existingCourse != null)
                {
                    // The duplicate check runs before the length check, so an over-long name that
                    // matches an existing course gets this message instead.
                    return BadRequest(new
                    {
                        status = 0,
                        message = "Product Name already exists.",
                        existing_tutorial_id = existingCourse.Id
                    });
                }

                // Determine String Column Sizes
                int productNameMaxLength = Helpers.StringValidator.GetColumnMaxLength(context.Model, "coursemaster", "coursename");
                // The limit for coursemaster.coursename comes from the EF model metadata. 0 means
                // none is configured, and 200 is used instead.
                if (productNameMaxLength == 0) productNameMaxLength = 200; // Fallback

                // The trimmed name is the one stored, so surrounding spaces never reach the
                // database.
                string productName = create_Coursescs.course_name.Trim();
                if (!string.IsNullOrEmpty(productName) && productName.Length > productNameMaxLength)
                {
                    return BadRequest(new
                    {
                        status = 0,
                        message = $"Product name exceeds maximum allowed length of {productNameMaxLength} characters.",
                        currentLength = productName.Length,
                        maxLength = productNameMaxLength
                    });
                }

                // The removal criteria limit is read from the removed_reason column of
                // apmincheck_checkinginstance, not from coursemaster. 1000 is used when no length
                // is configured there.
                int removalCriteriaMaxLength = Helpers.StringValidator.GetColumnMaxLength(context.Model, "apmincheck_checkinginstance", "removed_reason");
                if (removalCriteriaMaxLength == 0) removalCriteriaMaxLength = 1000; // Fallback

                // A null removal_criteria becomes an empty string, so the course stores empty text
                // rather than null.
                string removalCriteria = (create_Coursescs.removal_criteria ?? string.Empty).Trim();
                if (!string.IsNullOrEmpty(removalCriteria) && removalCriteria.Length > removalCriteriaMaxLength)
                {
                    return BadRequest(new
                    {
                        status = 0,
                        message = $"Removal criteria exceeds maximum allowed length of {removalCriteriaMaxLength} characters.",
                        currentLength = removalCriteria.Length,
                        maxLength = removalCriteriaMaxLength
                    });
                }
                // Built only after every check has passed. Courseadminid comes from the request
                // and equals the validated id at this point. Each media file present is passed to
                // WebRootFiles.SaveAsync with Course and a name prefix, and the path it returns is
                // combined with WebRootPath to form the stored value; a missing file leaves the
                // column null. Createddate is UTC and Isdeleted is 0, so the course appears in
                // coursepaging at once.
                var coursecreated = new DataLayer.Models.Master.Course_Admin.Coursemaster
                {
                    Courseadminid = create_Coursescs.course_admin_id,
                    Coursename = productName,
                    CourseCategoryId = coursecategoryId,
                    CourseShortName = create_Coursescs.course_short_name,
                    CourseDescription = create_Coursescs.course_description,
                    Isdeleted = 0,
                    Timelimit = create_Coursescs.time_limit,
                    TestTimelimit = create_Coursescs.test_time_limit,
                    Startdate = create_Coursescs.start_date,
                    Enddate = create_Coursescs.end_date,
                    Courseselecttimefrom = create_Coursescs.course_select_timefrom,
                    Courseselecttimeto = create_Coursescs.course_select_timeto,
                    EnablePricing = create_Coursescs.is_enable_pricing,
                    PricingTypeId = pricingTypeId,
                    MaximumTestOfEarn = create_Coursescs.max_test_earn,
                    MaximumTestPoints = create_Coursescs.max_test_points,
                    IncreaseRank = create_Coursescs.increase_rank,
                    CourseVideoPath = create_Coursescs.media_files?.video == null ? null : Path.Combine(_env.WebRootPath, await WebRootFiles.SaveAsync(create_Coursescs.media_files.video, "Course", "Coursevedio")),
                    CourseTypeId = courseTypeId,
                    IsAutomaticUserActivation = create_Coursescs.is_automatic_user_activation,
                    SendMailCourseAdmin = create_Coursescs.send_Mail_Course_Admin,
                    LoginNotification = create_Coursescs.login_notification,
                    Createddate = DateTime.UtcNow,
                    CourseBanner = create_Coursescs.media_files?.banner == null ? null : Path.Combine(_env.WebRootPath, await WebRootFiles.SaveAsync(create_Coursescs.media_files.banner, "Course", "course")),
                    CreateTestUsingAi = create_Coursescs.create_test_using_ai,
                    Createdby = create_Coursescs.userid,
                    RemovalCriteria = removalCriteria
                };
                // Add only stages the insert. The save on the next line sends it inside the open
                // transaction.
                context.Coursemasters.Add(coursecreated);
                // After this returns, the database-generated Id is on the entity, but the row
                // becomes permanent only at the commit.
                context.SaveChanges();
                // Committing makes the insert permanent. A failure before this point leaves no
                // course row once the transaction is disposed.
                await transaction.CommitAsync();

                WatchLogSafe("INFO", "Course created: " + coursecreated.Coursename);
                // The response gives the new course id, which update_media expects as course_id.
                return Ok(new
                {
                    course_id = coursecreated.Id,
                    message = "Course is created successfully !",

                });
            }
            catch (Exception ex)
            {
                // Any failure ends as a 500 with the inner exception message. The uncommitted
                // transaction is rolled back when it is disposed at method exit.
                return StatusCode(StatusCodes.Status500InternalServerError, new
                {
                    status = 0,
                    message = "An error occurred while creating the course admin.",
                    error = ex.Message,
                    inner_exception = ex.InnerException?.Message
                });
            }
        }
        /// <summary>
        /// Overwrites the editable fields of an existing course after checking the admin id, three
        /// lookup ids, that no other course has the same trimmed name, and both text lengths. One
        /// save follows the checks, and no transaction is opened. Media paths and IsActive are not
        /// touched; update_media and update_status/course change those.
        /// </summary>
        [HttpPut]
        [Route("update_course")]
        public async Task<IActionResult> UpdateCourses(Update_Courses update_Courses)
        {
            try
            {
                using (var updateDbContext = new gallenex_incheckContext1())
                {
                    // The course is looked up without an Isdeleted filter, so a soft-deleted
                    // course can still be updated, and it stays deleted.
                    var course = await updateDbContext.Coursemasters.FirstOrDefaultAsync(s => s.Id == update_Courses.course_id);
                    if (course == null)
                    {
                        return NotFound("courses Id not found.");
                    }
                    // Validate Course Admin Id
                    var courseadminId = await updateDbContext.Courseadmins
                        .Where(t => t.Courseadminid == update_Courses.course_admin_id && t.Isdeleted != 1)
                        .Select(t => t.Courseadminid)
                        .FirstOrDefaultAsync();

                    // Zero means no live admin has that id, so a course cannot be moved to a
                    // soft-deleted admin.
                    if (courseadminId == 0)
                    {
                        return BadRequest(new
                        {
                            status = 0,
                            message = "Invalid course Admin ID.",
                            available_course_admin_id = await updateDbContext.Courseadmins
                                .Where(t => t.Isdeleted != 1)
                                .Select(t => t.Courseadminid)
                                .ToListAsync()
                        });
                    }
                    // Same zero-means-missing lookup used by create, run against this context.
                    var coursecategoryId = await updateDbContext.Coursecategories
                        .Where(v => v.Id == update_Courses.course_category_id && v.Isdeleted != 1)
                        .Select(v => v.Id)
                        .FirstOrDefaultAsync();

                    // An unknown or soft-deleted category stops the update before any field
                    // changes.
                    if (coursecategoryId == 0)
                    {
                        return BadRequest(new
                        {
                            status = 0,
                            message = "Invalid course category ID.",
                            available_course_category = await updateDbContext.Coursecategories
                                .Where(v => v.Isdeleted != 1)
                                .Select(v => v.Id)
                                .ToListAsync()
                        });
                    }

                    // Validate Course Type Id
                    var courseTypeId = await updateDbContext.Coursetypes
                        .Where(v => v.Id == update_Courses.course_type_id && v.Isdeleted != 1)
                        .Select(v => v.Id)
                        .FirstOrDefaultAsync();

                    // Same rule for course type.
                    if (courseTypeId == 0)
                    {
                        return BadRequest(new
                        {
                            status = 0,
                            message = "Invalid course type ID.",
                            available_course_type = await updateDbContext.Coursetypes
                                .Where(v => v.Isdeleted != 1)
                                .Select(v => v.Id)
                                .ToListAsync()
                        });
                    }

                    // Validate pricing Type
                    var pricingTypeId = await updateDbContext.Pricingtypes
                        .Where(a => a.Id == update_Courses.pricing_type_id && a.Isdeleted != 1)
                        .Select(a => a.Id)
                        .FirstOrDefaultAsync();

                    // Pricing type is the last id check before the name rules.
                    if (pricingTypeId == 0)
                    {
                        return BadRequest(new
                        {
                            status = 0,
                            message = "Invalid amount type ID.",
                            available_pricing_type = await updateDbContext.Pricingtypes
                                .Where(a => a.Isdeleted != 1)
                                .Select(a => a.Id)
                                .ToListAsync()
                        });
                    }
                    // Check for duplicate course name
                    var existingcourse = await updateDbContext.Coursemasters
                        .FirstOrDefaultAsync(t => t.Coursename == update_Courses.course_name.Trim() && t.Id != update_Courses.course_id);

                    // Unlike create, this match uses the trimmed name without lower-casing, so
                    // case handling follows the database collation. The course being updated is
                    // excluded from the match.
                    if (existingcourse != null)
                    {
                        return BadRequest(new
                        {
                            status = 0,
                            message = $"A course with name '{update_Courses.course_name.Trim()}' already exists.",
                            existing_course_id = existingcourse.Id
                        });
                    }
                    // Determine String Column Sizes
                    int productNameMaxLength = Helpers.StringValidator.GetColumnMaxLength(updateDbContext.Model, "coursemaster", "coursename");
                    // Same coursemaster.coursename limit and 200 fallback as create.
                    if (productNameMaxLength == 0) productNameMaxLength = 200; // Fallback

                    // Trimmed before the length check, so surrounding spaces do not count toward
                    // the limit.
                    string productName = update_Courses.course_name.Trim();
                    if (!string.IsNullOrEmpty(productName) && productName.Length > productNameMaxLength)
                    {
                        return BadRequest(new
                        {
                            status = 0,
                            message = $"Product name exceeds maximum allowed length of {productNameMaxLength} characters.",
                            currentLength = productName.Length,
                            maxLength = productNameMaxLength
                        });
                    }

                    // Same removed_reason limit and 1000 fallback as create.
                    int removalCriteriaMaxLength = Helpers.StringValidator.GetColumnMaxLength(updateDbContext.Model, "apmincheck_checkinginstance", "removed_reason");
                    if (removalCriteriaMaxLength == 0) removalCriteriaMaxLength = 1000; // Fallback

                    // A null removal_criteria becomes an empty string, the same as on create.
                    string removalCriteria = (update_Courses.removal_criteria ?? string.Empty).Trim();
                    if (!string.IsNullOrEmpty(removalCriteria) && removalCriteria.Length > removalCriteriaMaxLength)
                    {
                        return BadRequest(new
                        {
                            status = 0,
                            message = $"Removal criteria exceeds maximum allowed length of {removalCriteriaMaxLength} characters.",
                            currentLength = removalCriteria.Length,
                            maxLength = removalCriteriaMaxLength
                        });
                    }

                    // Trimmed again here, with the same result as productName.
                    course.Coursename = update_Courses.course_name.Trim();
                    course.Courseadminid = update_Courses.course_admin_id;
                    // Category and type are assigned from the request, and they equal the
                    // validated ids once the checks above have passed.
                    course.CourseCategoryId = update_Courses.course_category_id;
                    course.CourseShortName = update_Courses.course_short_name;
                    course.CourseDescription = update_Courses.course_description;
                    course.CourseTypeId = update_Courses.course_type_id;
                    course.Timelimit = update_Courses.time_limit;
                    course.TestTimelimit = update_Courses.test_time_limit;
                    course.Startdate = update_Courses.start_date;
                    course.Enddate = update_Courses.end_date;
                    course.Courseselecttimefrom = update_Courses.course_select_timefrom;
                    course.Courseselecttimeto = update_Courses.course_select_timeto;
                    course.EnablePricing = update_Courses.is_enable_pricing;
                    // The validated pricing type id is stored, which equals the request value at
                    // this point.
                    course.PricingTypeId = pricingTypeId;
                    course.MaximumTestOfEarn = update_Courses.max_test_earn;
                    course.MaximumTestPoints = update_Courses.max_test_points;
                    course.IncreaseRank = update_Courses.increase_rank;
                    course.IsAutomaticUserActivation = update_Courses.is_automatic_user_activation;
                    course.SendMailCourseAdmin = update_Courses.Send_Mail_Course_Admin;
                    course.LoginNotification = update_Courses.login_notification;
                    // Createddate is reset to UTC now on every update, which also moves the course
                    // to the top of coursepaging's newest-first order.
                    course.Createddate = DateTime.UtcNow;
                    course.CreateTestUsingAi = update_Courses.create_test_using_ai;
                    // Createdby takes the updating user's id, so it names the last editor.
                    course.Createdby = update_Courses.userid;
                    course.RemovalCriteria = removalCriteria;
                    // One save writes every assigned column. On failure the row is left unchanged
                    // and the catch below returns 500.
                    await updateDbContext.SaveChangesAsync();

                    WatchLogSafe("INFO", $"Course updated: id={update_Courses.course_id}");
                    return Ok(new
                    {
                        status = 1,
                        message = "Course form is updated successfully !",
                        course_id = course.Id
                    });
                }
            }
            catch (FormatException ex)
            {
                // Specific handling for invalid number formats
                return StatusCode(500, new { message = "Invalid number format in one of the request fields.", error = ex.Message });
            }
            catch (Exception ex)
            {
                // The full exception, including its stack trace, goes to standard output before
                // the 500 is returned.
                Console.Write(ex);
                // InnerException is sent through ToString, so the response includes its stack
                // trace as well as its message.
                return StatusCode(500, new { error = "An error occurred while updating the coures.", message = ex.Message, InnerException = ex.InnerException?.ToString() });
            }
        }
        /// <summary>
        /// Sets IsActive on a course, the value coursepaging reports as status. The admin's Status
        /// and the course's Isdeleted are left alone, and the lookup has no Isdeleted filter.
        /// </summary>
        [HttpPut("update_status/course")]
        public async Task<IActionResult> CoursesStatusupdate(Update_Status update_Status)
        {
            try
            {
                using (var context = new gallenex_incheckContext1())
                {
                    var update_coursestatus = await context.Coursemasters.FirstOrDefaultAsync(p => p.Id == update_Status.id);

                    if (update_coursestatus != null)
                    {
                        update_coursestatus.IsActive = update_Status.status;
                        await context.SaveChangesAsync();
                        WatchLogSafe("INFO", $"Course status updated: id={update_Status.id}, status={update_Status.status}");
                        return Ok(new
                        {
                            status = 1,
                            message = "status is updated successfully !",
                        });
                    }
                    else
                    {
                        return NotFound($"{update_Status.id} - id not found.");
                    }
                }
            }
            catch (Exception ex)
            {
                return StatusCode(500, $"Internal server error: {ex.Message} (Exception Type: {ex.GetType().Name})");
            }
        }
        /// <summary>
        /// Soft-deletes a course through PUT, setting Isdeleted to 1 and recording in Deletedby who
        /// deleted it. Modules and topics under the course keep their own Isdeleted values.
        /// course_byid and coursepaging skip the course afterwards.
        /// </summary>
        [HttpPut("delete_course")]
        public async Task<IActionResult> CourseDelete(int id, int deleted_by)
        {
            try
            {
                using (var context = new gallenex_incheckContext1())
                {
                    // A course that is already soft-deleted is still found, so repeating the call
                    // overwrites Deletedby and returns 204 again.
                    var record = await context.Coursemasters.FirstOrDefaultAsync(p => p.Id == id);

                    if (record != null)
                    {
                        record.Isdeleted = 1;
                        record.Deletedby = deleted_by;
                        await context.SaveChangesAsync();
                        WatchLogSafe("INFO", $"Course deleted: id={id}");
                        return NoContent();
                    }
                    else
                    {
                        return NotFound($"{id} - id not found.");
                    }
                }
            }
            catch (Exception ex)
            {
                return StatusCode(500, $"Internal server error: {ex.Message} (Exception Type: {ex.GetType().Name})");
            }
        }
        /// <summary>
        /// Returns one live course with its full module, topic and course-topic tree. Each level is
        /// loaded in a single query, filtered to non-deleted rows and ordered newest first, then
        /// matched to its parent in memory.
        /// </summary>
        [HttpGet("course_byid")]
        public async Task<IActionResult> GetCourseId(int course_id, int courseadmin_id)
        {
            using var context = new gallenex_incheckContext1();
            try
            {
                // Include loads the admin entity, so course_highlights can read the admin's name
                // in memory.
                var query = context.Coursemasters
                    .Include(t => t.Courseadmin)
                    .Where(s => s.Isdeleted != 1 && s.Id == course_id)
                    .OrderByDescending(s => s.Createddate);

                // Loaded into memory here, so the projection below runs against tracked entities.
                var results = await query.ToListAsync();

                // Fetch all hierarchical data for enriching module and topic responses
                var allModules = await context.Modules.Where(t => results.Select(r => r.Id).Contains(t.CourseId) && t.IsDeleted != 1).OrderByDescending(t => t.Createddate).ToListAsync();
                // Topics are limited to the modules just loaded, so topics under soft-deleted
                // modules never appear even when the topic itself is live.
                var allTopics = await context.Topics.Where(t => allModules.Select(m => m.Id).Contains(t.ModuleId) && t.IsDeleted != 1).OrderByDescending(t => t.Createddate).ToListAsync();
                // Course topics follow the same rule one level down and are limited to the live
                // topics loaded above.
                var allCourseTopics = await context.Coursetopics.Where(t => allTopics.Select(to => to.Id).Contains(t.TopicId) && t.IsDeleted != 1).OrderByDescending(t => t.CreatedDate).ToListAsync();

                // Navigation chains below, such as m.Course.Courseadmin and
                // ct.Topic.Module.Course, resolve because the course, modules and topics were
                // loaded into this same context, and EF's change tracker links them. company_name
                // runs a count query and then a second query for the first match; it is null when
                // the admin has no company details.
                var courseDetails = results
                    .Select(course => new DataLayer.Models.Response.Course.Course
                    {
                        course_id = course.Id,
                        course_name = course.Coursename,
                        course_highlights = course.Courseadmin.Courseadminname,
                        course_short_name = course.CourseShortName,
                        course_description = course.CourseDescription,
                        time_limit = course.Timelimit,
                        test_time_limit = course.TestTimelimit,
                        start_date = course.Startdate,
                        end_date = course.Enddate,
                        course_select_timefrom = course.Courseselecttimefrom,
                        course_select_timeto = course.Courseselecttimeto,
                        is_enable_pricing = course.EnablePricing,
                        max_test_earn = course.MaximumTestOfEarn,
                        max_test_points = course.MaximumTestPoints,
                        increase_rank = course.IncreaseRank,
                        video_path_file = course.CourseVideoPath,
                        course_banner = course.CourseBanner,
                        is_automatic_user_activation = course.IsAutomaticUserActivation,
                        Send_Mail_Course_Admin = course.SendMailCourseAdmin ?? 1,
                        login_notification = course.LoginNotification ?? 1,
                        create_test_using_ai = course.CreateTestUsingAi ?? 1,
                        mode_of_communication_crud = DataLayer.Models.Response.Course.ModeOfCommunication_Course.Getbyid(course),
                        course_category_crud = DataLayer.Models.Response.Course.CourseCategory_Course.Getbyid(course),
                        course_type_crud = DataLayer.Models.Response.Course.CourseType_Course.Getbyid(course),
                        amount_type_crud = DataLayer.Models.Response.Course.Amounttype_Course.Getbyid(course),
                        removal_criteria = course.RemovalCriteria,
                        login_notification_crud = DataLayer.Models.Response.Course.Login_Notification_course.Getbyid(course),
                        automatic_certificate_generationget = DataLayer.Models.Response.Course.automatic_certificate_generation_Course.Getbyid(course),
                        company_name = context.Companydetails.Where(t => t.CourseadminId == course.Courseadminid).Count() > 0 ? context.Companydetails.Where(t => t.CourseadminId == course.Courseadminid).First().Companyname : null,

                        modules = allModules.Where(m => m.CourseId == course.Id).Select(m => new DataLayer.Models.Response.Course.Module
                        {
                            module_id = m.Id,
                            module_name = m.ModuleName,
                            module_description = m.ModuleDescription,
                            course_highlights = m.Course.Courseadmin.Courseadminname,
                            topics = allTopics.Where(t => t.ModuleId == m.Id).Select(t => new DataLayer.Models.Response.Course.Topic
                            {
                                topic_id = t.Id,
                                topic_name = t.TopicName,
                                topic_description = t.TopicDescription,
                                module_id = t.ModuleId,
                                course_name = t.Module.Course.Coursename,
                                course_highlights = t.Module.Course.Courseadmin.Courseadminname,
                                course_topics = allCourseTopics.Where(ct => ct.TopicId == t.Id).Select(ct => new DataLayer.Models.Response.Course.CourseTopic
                                {
                                    course_topic_id = ct.Id,
                                    course_topic_shortname = ct.ShortName,
                                    course_topic_name = ct.TopicName,
                                    course_topic_description = ct.TopicDescription,
                                    guidelinespath = ct.Guidelinespath,
                                    coursespath = ct.Coursespath,
                                    course_topic_highlights = ct.Topic.Module.Course.Courseadmin.Courseadminname,
                                    media_files = ct.Mediafiles.Select(f => new DataLayer.Models.Response.Course.Common_media_files
                                    {
                                        file_id = f.Fileid,
                                        file_type = f.Filetype,
                                        file_path = f.Filepath,
                                    }).ToList()
                                }).ToArray()
                            }).ToList()
                        }).ToList()
                    })
                    .FirstOrDefault();

                // When no live course has the id, FirstOrDefault yields null. ASP.NET Core's
                // default formatters send Ok(null) as 204 No Content.
                return Ok(courseDetails);
            }
            catch (Exception ex)
            {
                Console.Write(ex);
                // The caller gets only the exception message; the full exception went to standard
                // output above.
                return StatusCode(500, new { message = "Internal server error.", error = ex.Message });
            }
        }
        /// <summary>
        /// Pages through one admin's live courses, newest first. It then attaches each course's
        /// live modules and their topics, without course topics. The page query runs first, and the
        /// modules and topics for all courses on the page are each fetched with one query and
        /// grouped in memory.
        /// </summary>
        [HttpGet("coursepaging")]
        public async Task<IActionResult> GetCourses([FromQuery] Product_pagiingReqeust queryParameters)
        {
            using var context = new gallenex_incheckContext1();
            try
            {
                // Filtering after ordering gives the same rows in the same order as filtering
                // first. The paging below slices this newest-first list.
                var query = context.Coursemasters
                    .OrderByDescending(p => p.Createddate)
                    .Where(tp => tp.Isdeleted != 1 && tp.Courseadminid == queryParameters.course_admin_id)
                    .Include(t => t.Courseadmin)
                    .Select(t => new DataLayer.Models.Response.Course.Course
                    {
                        course_id = t.Id,
                        course_name = t.Coursename,
                        course_highlights = t.Courseadmin.Courseadminname,
                        course_short_name = t.CourseShortName,
                        course_description = t.CourseDescription,
                        time_limit = t.Timelimit,
                        test_time_limit = t.TestTimelimit,
                        start_date = t.Startdate,
                        end_date = t.Enddate,
                        course_select_timefrom = t.Courseselecttimefrom,
                        course_select_timeto = t.Courseselecttimeto,
                        is_enable_pricing = t.EnablePricing,
                        max_test_earn = t.MaximumTestOfEarn,
                        max_test_points = t.MaximumTestPoints,
                        increase_rank = t.IncreaseRank,
                        video_path_file = t.CourseVideoPath,
                        course_banner = t.CourseBanner,
                        is_automatic_user_activation = t.IsAutomaticUserActivation,
                        Send_Mail_Course_Admin = t.SendMailCourseAdmin ?? 1,
                        login_notification = t.LoginNotification ?? 1,
                        create_test_using_ai = t.CreateTestUsingAi ?? 1,
                        mode_of_communication_crud = DataLayer.Models.Response.Course.ModeOfCommunication_Course.Getbyid(t),
                        course_category_crud = DataLayer.Models.Response.Course.CourseCategory_Course.Getbyid(t),
                        course_type_crud = DataLayer.Models.Response.Course.CourseType_Course.Getbyid(t),
                        amount_type_crud = DataLayer.Models.Response.Course.Amounttype_Course.Getbyid(t),
                        removal_criteria = t.RemovalCriteria,
                        login_notification_crud = DataLayer.Models.Response.Course.Login_Notification_course.Getbyid(t),
                        automatic_certificate_generationget = DataLayer.Models.Response.Course.automatic_certificate_generation_Course.Getbyid(t),
                        status = t.IsActive,

                    });

                // 🔹 Get basic course data
                var courses = await query.ToPaginatedListAsync(queryParameters.page_number, queryParameters.page_size);
                // Items is copied into a list of the same DTO objects, so setting modules below
                // changes what courses returns.
                var courseList = courses.Items.ToList();

                // 🔹 Early return if no courses found
                if (!courseList.Any())
                {
                    // An empty page is returned as is, and the module and topic queries are
                    // skipped.
                    return Ok(courses);
                }

                // 🔹 Get all course IDs for efficient querying
                var courseIds = courseList.Select(c => c.course_id).ToList();

                // 🔹 Fetch all related modules in a single query
                var allModules = await context.Modules
                    .Where(m => courseIds.Contains(m.CourseId) && m.IsDeleted != 1)
                    .OrderByDescending(m => m.Createddate)
                    .ToListAsync();

                // Topic ids come only from live modules of courses on this page.
                var moduleIds = allModules.Select(m => m.Id).ToList();

                // 🔹 Fetch all related topics in a single query
                var allTopics = await context.Topics
                    .Where(t => moduleIds.Contains(t.ModuleId) && t.IsDeleted != 1)
                    .OrderByDescending(t => t.Createddate)
                    .ToListAsync();
                // Each course's modules keep the newest-first order of allModules, and each
                // module's topics keep the order of allTopics.
                foreach (var course in courseList)
                {
                    var courseModules = allModules
                        .Where(m => m.CourseId == course.course_id)
                        .Select(m => new DataLayer.Models.Response.Course.Module
                        {
                            module_id = m.Id,
                            module_name = m.ModuleName,
                            module_description = m.ModuleDescription,
                            course_highlights = m.Course?.Courseadmin?.Courseadminname, // 🔹 Use navigation properties
                            topics = allTopics
                                .Where(t => t.ModuleId == m.Id)
                                .Select(t => new DataLayer.Models.Response.Course.Topic
                                {
                                    topic_id = t.Id,
                                    topic_name = t.TopicName,
                                    topic_description = t.TopicDescription,
                                    module_id = t.ModuleId,
                                    course_name = t.Module?.Course?.Coursename, // 🔹 Use navigation properties
                                    course_highlights = t.Module?.Course?.Courseadmin?.Courseadminname // 🔹 Use navigation properties
                                })
                                .ToList()
                        })
                        .ToList();

                    course.modules = courseModules;
                }
                // The paginated wrapper now carries the enriched items.
                return Ok(courses);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error fetching course with hierarchy: {ex.Message}");
                return StatusCode(500, new { message = "Internal server error.", error = ex.Message });
            }
        }
        /// <summary>
        /// Lists live course categories as id and name pairs; these ids are the ones create and
        /// update accept as course_category_id.
        /// </summary>
        [HttpGet]
        [Route("get_coursecategory")]
        public async Task<IActionResult> GetCourseCategory()
        {
            try
            {
                using (var context = new gallenex_incheckContext1())
                {
                    var result = await context.Coursecategories
                   .Where(c => c.Isdeleted != 1)
                     .Select(category => new
                     {
                         course_category_id = category.Id,
                         course_category_name = category.Name
                     })
                     .ToListAsync();
                    return Ok(result);
                }
            }
            catch (Exception ex)
            {
                // Any failure gives 400 with a fixed message, and no exception detail is returned.
                return BadRequest(new { message = "Failed to fetch Course Category" });
            }
        }
        /// <summary>
        /// Lists live course types; these ids are the ones create and update accept as
        /// course_type_id.
        /// </summary>
        [HttpGet]
        [Route("get_coursetype")]
        public async Task<IActionResult> GetCourseType()
        {
            try
            {
                using (var context = new gallenex_incheckContext1())
                {
                    var result = await context.Coursetypes
                        .Where(t => t.Isdeleted != 1)
                        .Select(courseType => new
                        {
                            course_type_id = courseType.Id,
                            course_type_name = courseType.Name,
                        })
                        .ToListAsync();
                    return Ok(result);
                }
            }
            catch (Exception ex)
            {
                return BadRequest(new { message = "Failed to fetch Course type" });
            }
        }
        /// <summary>
        /// Lists live pricing types under amount_type names; these ids are the ones accepted as
        /// pricing_type_id.
        /// </summary>
        [HttpGet]
        [Route("get_amounttype")]
        public async Task<IActionResult> GetAmount_type()
        {
            try
            {
                using (var context = new gallenex_incheckContext1())
                {
                    var result = await context.Pricingtypes
                        .Where(p => p.Isdeleted != 1)
                        .Select(pricingType => new
                        {
                            amount_type_id = pricingType.Id,
                            amount_type_name = pricingType.Name,
                        })
                        .ToListAsync();
                    return Ok(result);
                }
            }
            catch (Exception ex)
            {
                return BadRequest(new { message = "Failed to fetch amount type" });
            }
        }
        /// <summary>
        /// Counts live modules, topics and course topics for one course. The courseadmin_id value
        /// is compared with module CourseId, so it selects a course, not an admin. Topics and
        /// course topics are reached through their Module and Topic navigations, which EF turns
        /// into joins. Only each counted row's own IsDeleted is checked; the parent rows' flags are
        /// not.
        /// </summary>
        [HttpGet]
        [Route("get_coursecount")]
        public async Task<IActionResult> Getcourse_count(int courseadmin_id)
        {
            using var context = new gallenex_incheckContext1();
            try
            {
                // Each Count runs synchronously as its own query.
                var modulecount = context.Modules.Where(t => t.IsDeleted != 1 && t.CourseId == courseadmin_id).Count();
                var topiccount = context.Topics.Where(t => t.IsDeleted != 1 && t.Module.CourseId == courseadmin_id).Count();
                var coursetopiccount = context.Coursetopics.Where(t => t.IsDeleted != 1 && t.Topic.Module.CourseId == courseadmin_id).Count();

                var queryall = new
                {
                    total_modules_count = modulecount,
                    total_topics_count = topiccount,
                    total_coursetopics_count = coursetopiccount,
                };

                return Ok(queryall);
            }
            catch (Exception ex)
            {
                Console.Write(ex);
                return StatusCode(500, new { message = "Internal server error.", error = ex.Message });
            }
        }
        /// <summary>
        /// Builds the module, topic and course-topic tree for every course owned by one admin. All
        /// live modules, topics and course topics in the database are loaded first and then
        /// narrowed in memory to this admin's course ids.
        /// </summary>
        [HttpGet("get_course_admin_dashboard")]
        public async Task<IActionResult> GetCourseAdminDashboard(int courseadmin_id)
        {
            using var context = new gallenex_incheckContext1();
            try
            {
                // Modules
                var allModules = await context.Modules
                    .Where(m => m.IsDeleted != 1)
                    .OrderByDescending(m => m.Createddate)
                    .ToListAsync();

                // Course ids are taken without an Isdeleted filter, so modules of soft-deleted
                // courses still appear.
                var courseIds = await context.Coursemasters
                    .Where(c => c.Courseadminid == courseadmin_id)
                    .Select(c => c.Id)
                    .ToListAsync();

                // CourseId is nullable, and modules with no course are left out.
                var currentModules = allModules.Where(m => m.CourseId.HasValue && courseIds.Contains(m.CourseId.Value)).ToList();

                // Topics
                var allTopics = await context.Topics
                    .Where(t => t.IsDeleted != 1)
                    .OrderByDescending(t => t.Createddate)
                    .ToListAsync();

                // This check walks t.Module, which EF's change tracker links to the modules loaded
                // above. Topics with no linked module are skipped.
                var currentTopics = allTopics.Where(t => t.Module != null && t.Module.CourseId.HasValue && courseIds.Contains(t.Module.CourseId.Value)).ToList();

                // Course Topics
                var allCourseTopics = await context.Coursetopics
                    .Where(ct => ct.IsDeleted != 1 && ct.TopicId != null)
                    .OrderByDescending(ct => ct.CreatedDate)
                    .ToListAsync();

                // Same linking one level deeper: a course topic is kept only when its topic and
                // that topic's module are linked and the module belongs to one of this admin's
                // courses.
                var currentCourseTopics = allCourseTopics.Where(ct => ct.Topic != null && ct.Topic.Module != null && ct.Topic.Module.CourseId.HasValue && courseIds.Contains(ct.Topic.Module.CourseId.Value)).ToList();

                // Each level keeps the newest-first order of the list it is drawn from.
                var responseData = new CourseAdminDashboardResponse
                {
                    modules = currentModules.Select(m => new DataLayer.Models.Response.CourseAdmin.Dashboard.DashboardModule
                    {
                        module_id = m.Id,
                        module_name = m.ModuleName,
                        module_description = m.ModuleDescription,
                        topics = currentTopics.Where(t => t.ModuleId == m.Id).Select(t => new DataLayer.Models.Response.CourseAdmin.Dashboard.DashboardTopic
                        {
                            topic_id = t.Id,
                            topic_name = t.TopicName,
                            topic_description = t.TopicDescription,
                            course_topics = currentCourseTopics.Where(ct => ct.TopicId == t.Id).Select(ct => new DataLayer.Models.Response.CourseAdmin.Dashboard.DashboardCourseTopic
                            {
                                course_topic_id = ct.Id,
                                course_topic_name = ct.TopicName,
                                course_topic_short_name = ct.ShortName,
                                course_topic_description = ct.TopicDescription,
                                guidelinespath = ct.Guidelinespath,
                                coursespath = ct.Coursespath,
                                media_files = ct.Mediafiles.Select(f => new DataLayer.Models.Response.CourseAdmin.Dashboard.DashboardCommonMediaFile
                                {
                                    file_id = f.Fileid,
                                    file_type = f.Filetype,
                                    file_path = f.Filepath,
                                }).ToList()
                            }).ToList()
                        }).ToList()
                    }).ToList()
                };

                return Ok(responseData);
            }
            catch (Exception ex)
            {
                Console.Write(ex);
                return StatusCode(500, new { message = "Internal server error.", error = ex.Message });
            }
        }
        /// <summary>
        /// Replaces a course admin's logo and updates the name, email, billing username, WhatsApp
        /// number and phone number. The old logo path is worked out first, and the new file is
        /// written before the field checks. The old file is deleted only after the save succeeds,
        /// so the record never points at a deleted file.
        /// </summary>
        [HttpPut("courseadmin_update")]
        public async Task<IActionResult> UpdateCourseadmin([FromForm] CourseadminUpdateDto updateDto)
        {
            using var context = new gallenex_incheckContext1();
            // Stays null when the admin has no stored logo, which skips the deletion at the end.
            string image_Path = null;
            // FindAsync tracks the admin, and the later FirstOrDefaultAsync for the same id
            // returns this same instance.
            var courseadmin = await context.Courseadmins.FindAsync(updateDto.course_admin_id);
            if (courseadmin != null)
            {

                if (!string.IsNullOrEmpty(courseadmin.Logo))
                {


                    // Get the existing file path from the database
                    string existingFilePath = courseadmin.Logo;
                    if (existingFilePath.Length > 0)
                    {
                        // Same Admin-segment split as update_media. A stored logo path without
                        // that segment makes pathParts[1] throw.
                        var pathParts = existingFilePath.Split(Path.DirectorySeparatorChar + "Admin" + Path.DirectorySeparatorChar);
                        image_Path = Path.Combine(_env.WebRootPath, "Admin", pathParts[1]);
                    }
                }
            }
            else
            {
                return NotFound(new { message = "Course admin not found" });
            }

            // Checked with OrdinalIgnoreCase below, so the mixed-case entries add nothing beyond
            // jpg, png and jpeg, and a file named logo.JpEg is accepted. The error message still
            // lists all five entries.
            var supportedTypes = new[] { "jpg", "JPG", "png", "Png", "jpeg" };
            if (updateDto != null)
            {
                // A logo is required on every call, even when only text fields change.
                if (updateDto.logo == null)
                {
                    return BadRequest(new
                    {
                        page_status = 0,
                        message = $"please uploading {updateDto.logo}"
                    });
                }
            }
            // Drops the extension's leading dot, so .png becomes png, which is also the new file's
            // extension.
            var img_extension = Path.GetExtension(updateDto.logo.FileName)[1..];


            if (!supportedTypes.Contains(img_extension, StringComparer.OrdinalIgnoreCase))
            {
                return BadRequest(new
                {
                    status = 0,
                    message = $"Invalid image file extension. Supported types: {string.Join(", ", supportedTypes)}"
                });
            }
            var logoFileName = $"CollegeIcon{Guid.NewGuid()}.{img_extension}";
            // The trailing separator makes GetDirectoryName return the Logo folder itself, so the
            // next line creates Admin/CourseAdmin/Logo and any missing parents.
            var newPath = Path.Combine(_env.WebRootPath, "Admin", "CourseAdmin", "Logo") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Path.GetDirectoryName(newPath));
            var path_file = Path.Combine(newPath, logoFileName);
            // The stream stays open until the method returns, because a using declaration at
            // method scope is disposed at the end of the method.
            using var stream = new FileStream(path_file, FileMode.Create);
            await updateDto.logo.CopyToAsync(stream);
            try
            {
                if (updateDto == null)
                {
                    return BadRequest(new
                    {
                        page_status = 0,
                        message = "updatedproduct id is undefined"
                    });
                }
                // Validate if Course Admin Id exists
                var collegeExists = await context.Courseadmins.FirstOrDefaultAsync(tp => tp.Courseadminid == updateDto.course_admin_id);
                if (collegeExists == null)
                {
                    return BadRequest(new
                    {
                        page_status = 0,
                        message = "college ID is undefined"
                    });
                }


                // The current admin is excluded, so it may keep its name. The requested name is
                // trimmed before comparing, and soft-deleted admins still count.
                var existingCourseadmin = await context.Courseadmins.FirstOrDefaultAsync(t =>
                    t.Courseadminname == updateDto.courseadmin_name.Trim() &&
                    t.Courseadminid != updateDto.course_admin_id);

                if (existingCourseadmin != null)
                {
                    return BadRequest(new
                    {
                        page_status = 0,
                        message = $"A tutorial with name '{updateDto.courseadmin_name.Trim()}' already exists.",
                        existing_tutorial_id = existingCourseadmin.Courseadminid
                    });
                }

                // Update fields
                collegeExists.Logo = path_file;
                collegeExists.Courseadminname = updateDto.courseadmin_name.Trim();
                collegeExists.Email = updateDto.email.ToLower();
                // BillingUsername is trimmed, so a null value throws and ends in the generic 500.
                collegeExists.BillingUsername = updateDto.BillingUsername.Trim();
                collegeExists.WhatsappNumber = updateDto.WhatsappNumber;
                collegeExists.Phonenumber = updateDto.phone_number;

                // The save comes before the file deletion below, so a failed save leaves the old
                // logo on disk and still referenced by the record.
                await context.SaveChangesAsync();

                // ✅ Delete the old file if exists, once the record points to the new one
                if (image_Path != null && System.IO.File.Exists(image_Path))
                {
                    System.IO.File.Delete(image_Path);
                }
                return Ok(new
                {
                    page_status = 1,
                    message = $"Courseadmin form is updated successfully !",
                    course_admin_id = collegeExists.Courseadminid
                });
            }
            catch (FormatException ex)
            {
                // Handle invalid number formats
                return BadRequest(new { message = "Invalid number format in one of the request fields.", error = ex.Message });
            }
            catch (Exception ex)
            {
                return StatusCode(500, new { message = "Internal server error.", error = ex.Message });
            }
        }
    }
}
