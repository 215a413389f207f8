/*
 * Form body for updating a course admin's contact details, with the logo sent as an uploaded file;
 * course_admin_id picks the row.
 */
using Microsoft.AspNetCore.Http;

namespace DataLayer.Models.Request.Course
{
    public class CourseadminUpdateDto
    {
        public int course_admin_id { get; set; }
        public IFormFile logo { get; set; }
        public string courseadmin_name { get; set; }
        public string email { get; set; }
        public string BillingUsername { get; set; }
        public string WhatsappNumber { get; set; }
        public string phone_number { get; set; }
    }
}
