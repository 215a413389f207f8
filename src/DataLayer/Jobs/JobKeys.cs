/*
 * Quartz job keys; each key is named after its field, and the job is triggered under that name.
 */
using Quartz;

namespace DataLayer.Jobs
{
    public static class JobKeys
    {
        public static readonly JobKey SendNewEmailLoginOtpDetails = new JobKey(nameof(SendNewEmailLoginOtpDetails));
    }
}
