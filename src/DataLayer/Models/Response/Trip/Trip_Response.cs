/*
 * Trip counts per user, split into created, started and completed, and a dashboard that lists a
 * user's own-driver trip entities as stored.
 */
namespace DataLayer.Models.Response.Trip
{
    public class TripDriverResponseDto
    {
        public int user_id { get; set; }
        public int total_trips { get; set; }
        public int created_trips { get; set; }
        public int started_trips { get; set; }
        public int completed_trips { get; set; }
    }

    public class DashBoardResponse
    {
        public int user_id { get; set; }
        public List<DataLayer.Models.Context.Tripowndriver> trips { get; set; }
    }
}
