using Quartz;

namespace DataLayer.Helpers
{
    public interface IBackgroundJobManager
    {
        Task ExecuteAsync(JobKey jobKey, JobDataMap jobData);
    }

    /// <summary>
    /// Runs the stored Quartz job of the given key now, with the data the caller fills.
    /// </summary>
    public class BackgroundJobManager : IBackgroundJobManager
    {
        private readonly ISchedulerFactory _schedulerFactory;

        public BackgroundJobManager(ISchedulerFactory schedulerFactory)
        {
            _schedulerFactory = schedulerFactory;
        }

        public async Task ExecuteAsync(JobKey jobKey, JobDataMap jobData)
        {
            var scheduler = await _schedulerFactory.GetScheduler();
            await scheduler.TriggerJob(jobKey, jobData);
        }
    }
}
