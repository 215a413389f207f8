/*
 * A one-time code issued to an email address; the OTP mail job sends the code with the newest
 * Otptimestamp for that address.
 */
namespace DataLayer.Models.Context
{
    public class Apmincheckotpmaster
    {
        public int Id { get; set; }
        public string Otp { get; set; }
        public DateTime? Otptimestamp { get; set; }
        public int Isverified { get; set; }
        public string Otpemail { get; set; }
        public int Retried { get; set; }
    }
}
