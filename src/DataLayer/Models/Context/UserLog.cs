/*
 * Entity class for one login record of an app user, mapped through the context's UserLogs set.
 */
namespace DataLayer.Models.Context
{
    public class UserLog
    {
        public int Id { get; set; }
        public int AppUserId { get; set; }
        public DateTime? Logintime { get; set; }
        public string Logintype { get; set; }
        public string Loginstatus { get; set; }
        public string Loginipaddress { get; set; }
    }
}
