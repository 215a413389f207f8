/*
 * A password reset request for an email, identified by a request id, with a used status and the
 * time of the request.
 */
namespace DataLayer.Models.Context
{
    public class ApmincheckPasswordreset
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public string Requestid { get; set; }
        public int Usedstatus { get; set; }
        public DateTime? Requestedtimestamp { get; set; }
    }
}
