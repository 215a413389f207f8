/*
 * Gives the course-admin controller the token maker and a logger through injection;
 * TryLogToWatchDog logs ERROR at error level and any other level string as information.
 */
using AppSettings.Token;

namespace Controller.Controllers.Courseadminlogin
{
    public partial class CourseAdminController
    {
        private readonly JwtTokenGenerator _jwtGenerator;
        private readonly ILogger<CourseAdminController> _logger;

        public CourseAdminController(JwtTokenGenerator jwtGenerator, ILogger<CourseAdminController> logger)
        {
            _jwtGenerator = jwtGenerator;
            _logger = logger;
        }

        private void TryLogToWatchDog(string level, string message)
        {
            _logger.Log(level == "ERROR" ? LogLevel.Error : LogLevel.Information, "{Message}", message);
        }
    }
}
