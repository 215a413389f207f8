/*
 * Response for the course admin dashboard, a tree of modules holding topics, topics holding course
 * topics, and course topics holding media files. It follows the course response tree but carries
 * fewer fields at each level.
 */
namespace DataLayer.Models.Response.CourseAdmin.Dashboard
{
    public class CourseAdminDashboardResponse
    {
        public List<DashboardModule> modules { get; set; }
    }

    public class DashboardModule
    {
        public int module_id { get; set; }
        public string module_name { get; set; }
        public string module_description { get; set; }
        public List<DashboardTopic> topics { get; set; }
    }

    public class DashboardTopic
    {
        public int topic_id { get; set; }
        public string topic_name { get; set; }
        public string topic_description { get; set; }
        public List<DashboardCourseTopic> course_topics { get; set; }
    }

    /// <summary>
    /// One teachable unit with its short name, its guideline and course paths, and its attached
    /// media.
    /// </summary>
    public class DashboardCourseTopic
    {
        public int course_topic_id { get; set; }
        public string course_topic_name { get; set; }
        public string course_topic_short_name { get; set; }
        public string course_topic_description { get; set; }
        public string guidelinespath { get; set; }
        public string coursespath { get; set; }
        public List<DashboardCommonMediaFile> media_files { get; set; }
    }

    public class DashboardCommonMediaFile
    {
        public int file_id { get; set; }
        public string file_type { get; set; }
        public string file_path { get; set; }
    }
}
