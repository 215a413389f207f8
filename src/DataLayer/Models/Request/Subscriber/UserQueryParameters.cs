using DataLayer.Models.Request.Paging;

namespace DataLayer.Models.Request.Subscriber
{
    /// <summary>A page of course subscribers, of one course admin when course_admin_id is given.</summary>
    public class UserQueryParameters : CompanyRequest
    {
        public int? course_admin_id { get; set; }
    }
}
