/*
 * Request body pairing a record id with a new status number.
 */
namespace DataLayer.Models.Request.Tutorial
{
    public class Update_Status
    {
        public int id { get; set; }
        public int status { get; set; }
    }
}
