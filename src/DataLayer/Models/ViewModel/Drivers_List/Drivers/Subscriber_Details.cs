/*
 * Read model for one course subscription joined to its user and course, with ids for the
 * subscription, user, course admin and course, an amount, a domain id text and an optional
 * creation time.
 */
namespace DataLayer.Models.ViewModel.Drivers_List.Drivers
{
    /// <summary>A course subscription with its user's and course's names.</summary>
    public class Subscriber_Details
    {
        public int id { get; set; }
        public int user_id { get; set; }
        public string user_name { get; set; }
        public string email { get; set; }
        public int course_admin_id { get; set; }
        public int course_id { get; set; }
        public string course_name { get; set; }
        public decimal amount { get; set; }
        public string domain_id { get; set; }
        public DateTime? createddate { get; set; }
    }
}
