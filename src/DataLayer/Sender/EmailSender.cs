/*
 * Sends one plain-text message per call, taking the sender address, host and port from the Smtp
 * section of the shared AppConfig.Configuration. Program assigns that configuration at start-up,
 * before any call can read it.
 */
using System.Net.Mail;
using AppSettings.AppSetting;

namespace DataLayer.Sender
{
    /// <summary>Sends plain-text mail through the SMTP server in settings.</summary>
    public static class EmailSender
    {
        public static async Task SendAsync(string to, string subject, string body)
        {
            var smtp = AppConfig.Configuration.GetSection("Smtp");
            using var message = new MailMessage(smtp["Sender"], to) { Subject = subject, Body = body };
            using var client = new SmtpClient(smtp["Host"], smtp.GetValue<int>("Port"));
            await client.SendMailAsync(message);
        }
    }
}
