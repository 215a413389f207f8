/*
 * Maps an admin account: name, email, password column, a date-only date of birth, and flags for
 * deletion, first login and terms accepted, with the time the terms were updated.
 */
namespace DataLayer.Models.Context
{
    public class Admin
    {
        public int Admid { get; set; }
        public string Admname { get; set; }
        public string Email { get; set; }
        public string Admpassword { get; set; }
        public DateOnly? AdmDateofbirth { get; set; }
        public string Isdeleted { get; set; }
        public int? Isfirstlogin { get; set; }
        public int? Termcondition { get; set; }
        public DateTime? Termconditionupdateddate { get; set; }
    }
}
