/*
 * Body naming a course admin and an optional terms-and-conditions value.
 */
namespace DataLayer.Models.Request.Course_Admin
{
    public class UpdateTermConditionRequest
    {
        public int course_admin_id { get; set; }
        public int? termcondition { get; set; }
    }
}
