/*
 * Holds the course controller's injected host environment and logger; WatchLogSafe logs the level
 * string ERROR at error level and any other string as information.
 */
namespace Controller.Controllers.Course
{
    public partial class CourseController
    {
        private readonly IWebHostEnvironment _env;
        private readonly ILogger<CourseController> _logger;

        public CourseController(IWebHostEnvironment env, ILogger<CourseController> logger)
        {
            _env = env;
            _logger = logger;
        }

        private void WatchLogSafe(string level, string message)
        {
            _logger.Log(level == "ERROR" ? LogLevel.Error : LogLevel.Information, "{Message}", message);
        }
    }
}
