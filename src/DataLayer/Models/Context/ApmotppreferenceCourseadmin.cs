/*
 * Holds only a row id and an admin id.
 */
namespace DataLayer.Models.Context
{
    public class ApmotppreferenceCourseadmin
    {
        public int Id { get; set; }
        public int AdmId { get; set; }
    }
}
