using DataLayer.Sender;
using Quartz;

namespace DataLayer.Jobs
{
    /// <summary>
    /// Mails the newest one-time code stored for the address in "email" through the SMTP server in settings.
    /// </summary>
    public class SendNewEmailLoginOtpDetailsJob : IJob
    {
        public async ValueTask Execute(IJobExecutionContext context, CancellationToken cancellationToken)
        {
            var data = context.MergedJobDataMap;
            var email = data.GetString("email");

            string otp;
            using (var db = new gallenex_incheckContext1())
                otp = db.ApmincheckOtpmaster.Where(x => x.Otpemail == email)
                    .OrderByDescending(x => x.Otptimestamp).Select(x => x.Otp).FirstOrDefault();

            await EmailSender.SendAsync(email, data.GetString("subject_otp"),
                $"Dear {data.GetString("username")},\n\nYour one-time code as {data.GetString("roleuser")} is {otp}. It is valid for 2 minutes.");
        }
    }
}
