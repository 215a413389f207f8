/*
 * Tutorial request bodies: a name, description and uploaded image file, an id alone, and an update
 * that adds the id to the create fields.
 */
using Microsoft.AspNetCore.Http;

namespace DataLayer.Models.Request.Tutorial
{
    public class Tutorial_Request
    {
        public string tutorial_name { get; set; }
        public string description { get; set; }
        public IFormFile image { get; set; }
    }

    public class TutorialId
    {
        public int id { get; set; }
    }

    public class Tutorial_Update : Tutorial_Request
    {
        public int id { get; set; }
    }
}
