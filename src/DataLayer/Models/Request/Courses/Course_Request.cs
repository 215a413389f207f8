/*
 * Request bodies for courses: one creates a course with its banner and video files nested in a
 * MediaTypeVideo, one updates a course without any files, and one uploads media for an existing
 * course. Their fields mirror Coursemaster columns under snake_case names.
 */
using Microsoft.AspNetCore.Http;

namespace DataLayer.Models.Request.Courses
{
    public class MediaTypeVideo
    {
        public int course_id { get; set; }
        /// <summary>
        /// Both files are IFormFile, so a body holding them must be posted as multipart form data.
        /// </summary>
        public IFormFile banner { get; set; }
        public IFormFile video { get; set; }
        public int? userid { get; set; }
    }

    public class Create_Coursescs
    {
        public int course_admin_id { get; set; }
        public string course_name { get; set; }
        public int course_category_id { get; set; }
        public string course_short_name { get; set; }
        public string course_description { get; set; }
        public int course_type_id { get; set; }
        public int? time_limit { get; set; }
        public int? test_time_limit { get; set; }
        /// <summary>
        /// These use the same DateOnly and TimeOnly types as the Coursemaster columns, so the UTC
        /// conversion that DateTime columns get does not apply to them.
        /// </summary>
        public DateOnly? start_date { get; set; }
        public DateOnly? end_date { get; set; }
        public TimeOnly? course_select_timefrom { get; set; }
        public TimeOnly? course_select_timeto { get; set; }
        public int? is_enable_pricing { get; set; }
        /// <summary>
        /// Non-nullable: when omitted it binds as 0, while the seeded pricing types are 1 (Free)
        /// and 2 (Paid).
        /// </summary>
        public int pricing_type_id { get; set; }
        public int? max_test_earn { get; set; }
        public int? max_test_points { get; set; }
        public int? increase_rank { get; set; }
        /// <summary>
        /// Nested files; with form binding their fields are posted under the media_files prefix,
        /// for example media_files.banner.
        /// </summary>
        public MediaTypeVideo media_files { get; set; }
        public int? is_automatic_user_activation { get; set; }
        public int? send_Mail_Course_Admin { get; set; }
        public int? login_notification { get; set; }
        public int? create_test_using_ai { get; set; }
        public int? userid { get; set; }
        public string removal_criteria { get; set; }
    }

    public class Update_Courses
    {
        /// <summary>
        /// Picks the course to change; this body has no media_files, so an update sends no banner
        /// or video.
        /// </summary>
        public int course_id { get; set; }
        public int course_admin_id { get; set; }
        public string course_name { get; set; }
        public int course_category_id { get; set; }
        public string course_short_name { get; set; }
        public string course_description { get; set; }
        public int course_type_id { get; set; }
        public int? time_limit { get; set; }
        public int? test_time_limit { get; set; }
        public DateOnly? start_date { get; set; }
        public DateOnly? end_date { get; set; }
        public TimeOnly? course_select_timefrom { get; set; }
        public TimeOnly? course_select_timeto { get; set; }
        public int? is_enable_pricing { get; set; }
        public int pricing_type_id { get; set; }
        public int? max_test_earn { get; set; }
        public int? max_test_points { get; set; }
        public int? increase_rank { get; set; }
        public int? is_automatic_user_activation { get; set; }
        public int? Send_Mail_Course_Admin { get; set; }
        public int? login_notification { get; set; }
        public int? create_test_using_ai { get; set; }
        public int? userid { get; set; }
        public string removal_criteria { get; set; }
    }
}
