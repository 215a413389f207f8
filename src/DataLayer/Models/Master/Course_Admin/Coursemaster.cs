/*
 * Entity for a course, mapped to table coursemaster, with Coursename capped at 100 characters and
 * an optional link to its Courseadmin; an empty Course_Creation class sits beside it.
 */
namespace DataLayer.Models.Master.Course_Admin
{
    public class Coursemaster
    {
        public int? Id { get; set; }
        /// <summary>
        /// Foreign key for the Courseadmin navigation, set in the context to point at
        /// Courseadmin.Courseadminid; it is nullable, so a course may have no admin.
        /// </summary>
        public int? Courseadminid { get; set; }
        public string Coursename { get; set; }
        public int? CourseCategoryId { get; set; }
        public string CourseShortName { get; set; }
        public string CourseDescription { get; set; }
        public int? Isdeleted { get; set; }
        public int? IsActive { get; set; }
        public int? Timelimit { get; set; }
        public int? TestTimelimit { get; set; }
        /// <summary>
        /// These date-only and time-only values are not DateTime, so the UTC converter that the
        /// context puts on DateTime properties does not touch them.
        /// </summary>
        public DateOnly? Startdate { get; set; }
        public DateOnly? Enddate { get; set; }
        public TimeOnly? Courseselecttimefrom { get; set; }
        public TimeOnly? Courseselecttimeto { get; set; }
        public int? EnablePricing { get; set; }
        public int? PricingTypeId { get; set; }
        public int? MaximumTestOfEarn { get; set; }
        public int? MaximumTestPoints { get; set; }
        public int? IncreaseRank { get; set; }
        public string CourseVideoPath { get; set; }
        public int? CourseTypeId { get; set; }
        public int? IsAutomaticUserActivation { get; set; }
        public int? SendMailCourseAdmin { get; set; }
        public int? LoginNotification { get; set; }
        public DateTime? Createddate { get; set; }
        public string CourseBanner { get; set; }
        public int? CreateTestUsingAi { get; set; }
        public int? Createdby { get; set; }
        public int? Deletedby { get; set; }
        public string RemovalCriteria { get; set; }

        public Courseadmin Courseadmin { get; set; }
    }

    public class Course_Creation { }
}
