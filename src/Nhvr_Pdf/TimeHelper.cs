namespace Nhvr_Pdf
{
    public static class TimeHelper
    {
        /// <summary>The current time in South Australia (Adelaide), daylight saving included.</summary>
        public static DateTime GetSAStandardTime() =>
            TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "Australia/Adelaide");
    }
}
