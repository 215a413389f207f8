using Microsoft.Extensions.Configuration;

namespace AppSettings.AppSetting
{
    /// <summary>
    /// Holds the configuration loaded once at start, for the classes that the code creates with new.
    /// </summary>
    public static class AppConfig
    {
        public static IConfiguration Configuration { get; set; }

        public static string WebRootPath { get; set; }

        public static string ConnectionString => Configuration.GetConnectionString("DefaultConnection");
    }
}
