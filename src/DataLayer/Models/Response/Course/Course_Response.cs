/*
 * Response shapes for a course read: Course nests modules, modules nest topics, topics nest course
 * topics, and those list their media files. The option types pair an id with a display name. Four
 * of them look the name up in a lookup table through a new database context, matched on a key
 * taken from the course master. The other two derive Yes or No from a nullable flag on the course
 * master and read no database.
 */
using DataLayer.Models.Master.Course_Admin;

namespace DataLayer.Models.Response.Course
{
    /// <summary>
    /// The whole course tree in one object: the option fields hold id and name pairs, and modules
    /// hold the nested content.
    /// </summary>
    public class Course
    {
        public int? course_id { get; set; }
        public string course_name { get; set; }
        public string course_highlights { get; set; }
        public string course_short_name { get; set; }
        public string course_description { get; set; }
        public int? time_limit { get; set; }
        public int? test_time_limit { get; set; }
        public DateOnly? start_date { get; set; }
        public DateOnly? end_date { get; set; }
        public TimeOnly? course_select_timefrom { get; set; }
        public TimeOnly? course_select_timeto { get; set; }
        public int? is_enable_pricing { get; set; }
        public int? max_test_earn { get; set; }
        public int? max_test_points { get; set; }
        public int? increase_rank { get; set; }
        public string video_path_file { get; set; }
        public string course_banner { get; set; }
        public int? is_automatic_user_activation { get; set; }
        public int Send_Mail_Course_Admin { get; set; }
        public int login_notification { get; set; }
        public int create_test_using_ai { get; set; }
        public ModeOfCommunication_Course mode_of_communication_crud { get; set; }
        public CourseCategory_Course course_category_crud { get; set; }
        public CourseType_Course course_type_crud { get; set; }
        public Amounttype_Course amount_type_crud { get; set; }
        public string removal_criteria { get; set; }
        public Login_Notification_course login_notification_crud { get; set; }
        public automatic_certificate_generation_Course automatic_certificate_generationget { get; set; }
        public string company_name { get; set; }
        public int? status { get; set; }
        public List<Module> modules { get; set; }
    }

    public class Module
    {
        public int module_id { get; set; }
        public string module_name { get; set; }
        public string module_description { get; set; }
        public string course_highlights { get; set; }
        public List<Topic> topics { get; set; }
    }

    public class Topic
    {
        public int topic_id { get; set; }
        public string topic_name { get; set; }
        public string topic_description { get; set; }
        public int module_id { get; set; }
        public string course_name { get; set; }
        public string course_highlights { get; set; }
        public CourseTopic[] course_topics { get; set; }
    }

    public class CourseTopic
    {
        public int course_topic_id { get; set; }
        public string course_topic_shortname { get; set; }
        public string course_topic_name { get; set; }
        public string course_topic_description { get; set; }
        public string guidelinespath { get; set; }
        public string coursespath { get; set; }
        public string course_topic_highlights { get; set; }
        public List<Common_media_files> media_files { get; set; }
    }

    public class Common_media_files
    {
        public int file_id { get; set; }
        public string file_type { get; set; }
        public string file_path { get; set; }
    }

    /// <summary>
    /// One chosen option of a course, as the id and the name a form shows.
    /// </summary>
    public class Course_Option
    {
        public int? id { get; set; }
        public string name { get; set; }
    }

    public class ModeOfCommunication_Course : Course_Option
    {
        /// <summary>
        /// Needs course.Courseadmin loaded, because its CommModeId picks the row; returns null when
        /// no mode matches, as when that id is null.
        /// </summary>
        public static ModeOfCommunication_Course Getbyid(Coursemaster course)
        {
            // Each of these lookups opens its own context and disposes it when the method returns,
            // so filling four options opens four contexts.
            using var context = new gallenex_incheckContext1();
            return context.Commmodes.Where(x => x.Id == course.Courseadmin.CommModeId)
                .Select(x => new ModeOfCommunication_Course { id = x.Id, name = x.Name }).FirstOrDefault();
        }
    }

    public class CourseCategory_Course : Course_Option
    {
        /// <summary>
        /// Same pattern as the communication mode, but keyed on the course's own CourseCategoryId,
        /// so no navigation needs loading.
        /// </summary>
        public static CourseCategory_Course Getbyid(Coursemaster course)
        {
            using var context = new gallenex_incheckContext1();
            return context.Coursecategories.Where(x => x.Id == course.CourseCategoryId)
                .Select(x => new CourseCategory_Course { id = x.Id, name = x.Name }).FirstOrDefault();
        }
    }

    public class CourseType_Course : Course_Option
    {
        /// <summary>
        /// Keyed on CourseTypeId; null when the id is null or unknown.
        /// </summary>
        public static CourseType_Course Getbyid(Coursemaster course)
        {
            using var context = new gallenex_incheckContext1();
            return context.Coursetypes.Where(x => x.Id == course.CourseTypeId)
                .Select(x => new CourseType_Course { id = x.Id, name = x.Name }).FirstOrDefault();
        }
    }

    public class Amounttype_Course : Course_Option
    {
        /// <summary>
        /// Keyed on PricingTypeId; null when the id is null or unknown.
        /// </summary>
        public static Amounttype_Course Getbyid(Coursemaster course)
        {
            using var context = new gallenex_incheckContext1();
            return context.Pricingtypes.Where(x => x.Id == course.PricingTypeId)
                .Select(x => new Amounttype_Course { id = x.Id, name = x.Name }).FirstOrDefault();
        }
    }

    public class Login_Notification_course : Course_Option
    {
        /// <summary>
        /// No database read: a null LoginNotification counts as 1 and reads Yes, while 0 or any
        /// other value reads No; the raw number is kept as id.
        /// </summary>
        public static Login_Notification_course Getbyid(Coursemaster course)
        {
            var value = course.LoginNotification ?? 1;
            return new Login_Notification_course { id = value, name = value == 1 ? "Yes" : "No" };
        }
    }

    public class automatic_certificate_generation_Course : Course_Option
    {
        /// <summary>
        /// Reads the course's IsAutomaticUserActivation value: null counts as 0 and reads No, and
        /// only 1 reads Yes.
        /// </summary>
        public static automatic_certificate_generation_Course Getbyid(Coursemaster course)
        {
            var value = course.IsAutomaticUserActivation ?? 0;
            return new automatic_certificate_generation_Course { id = value, name = value == 1 ? "Yes" : "No" };
        }
    }
}
