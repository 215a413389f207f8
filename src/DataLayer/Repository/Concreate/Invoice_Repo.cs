/*
 * Sends mail through EmailSender: inspection results to the service manager stored on the
 * inspection, and replies and forwarded enquiries from contact forms. Every send goes through
 * Send, so a failure comes back as status 0 with the exception message instead of being thrown.
 */
using AppSettings.AppSetting;
using Dapper;
using DataLayer.Data;
using DataLayer.Models.Request.Notification;
using DataLayer.Models.ViewModel;
using DataLayer.Sender;

namespace DataLayer.Repository.Concreate
{
    public class Invoice_Repo
    {
        private readonly DBConnection _dbcon;

        public Invoice_Repo(DBConnection dbcon) => _dbcon = dbcon;

        /// <summary>
        /// Any exception from sending, such as an unreachable mail server, is caught and becomes
        /// status 0 with its message; status 1 comes only after SendAsync completes.
        /// </summary>
        private static async Task<GeneralExecutionResponse> Send(string to, string subject, string body)
        {
            try
            {
                await EmailSender.SendAsync(to, subject, body);
                return new GeneralExecutionResponse { status = 1, Message = "Email sent successfully." };
            }
            catch (Exception ex)
            {
                return new GeneralExecutionResponse { status = 0, Message = "Email could not be sent: " + ex.Message };
            }
        }

        /// <summary>Mails the inspection's results to its service manager.</summary>
        public async Task<GeneralExecutionResponse> sendEmailtoserviceManager(string inspectionRefId)
        {
            // A missing inspection reads as a default tuple, and its null email gives the same
            // status 0 as an inspection with no manager address.
            var inspection = await _dbcon.Connection.QuerySingleOrDefaultAsync<(string email, string comment)>(
                "SELECT servicemanageremail, overallcomment FROM inspections WHERE inspectionrefid = @inspectionRefId", new { inspectionRefId });
            if (string.IsNullOrEmpty(inspection.email))
                return new GeneralExecutionResponse { status = 0, Message = "No service manager for this inspection." };
            // Only subitems with status 2 are listed, and the mail labels them Failed.
            var failed = await _dbcon.Connection.QueryAsync<string>(
                "SELECT c.name FROM inspectionsubitems s JOIN checklistsubitems c ON c.id = s.subitemid WHERE s.inspectionrefid = @inspectionRefId AND s.status = 2",
                new { inspectionRefId });
            // DefaultIfEmpty puts none in the list when nothing matched, so the line reads Failed:
            // none instead of ending empty.
            var body = $"Inspection {inspectionRefId}\n\nFailed: {string.Join(", ", failed.DefaultIfEmpty("none"))}\nComment: {inspection.comment}";
            return await Send(inspection.email, $"Inspection {inspectionRefId} needs service", body);
        }

        /// <summary>Answers the one who wrote in from the landing page.</summary>
        public Task<GeneralExecutionResponse> Send_Email_Replycard(Email_Request email_Request) =>
            Send(email_Request.email, "Thank you for contacting us",
                $"Dear {email_Request.name},\n\nWe have received your message and will reply soon.\n\n{email_Request.message}");

        /// <summary>Passes a quick enquiry on to the inbox in settings.</summary>
        public Task<GeneralExecutionResponse> Send_Email_Quick(Email_Request email_Request) =>
            Send(AppConfig.Configuration["Smtp:Inbox"], $"Enquiry from {email_Request.name}",
                $"From: {email_Request.name} <{email_Request.email}>, phone {email_Request.phone}\n\n{email_Request.message}");
    }
}
