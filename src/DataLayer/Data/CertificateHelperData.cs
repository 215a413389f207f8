/*
 * Builds a one-page landscape PDF certificate in memory and returns its bytes. It first loads
 * three rows: the user, who must not be deleted, then the course admin, then the user's newest
 * non-deleted subscription to a course of that admin, joined to the course master for the course
 * name. If any lookup finds nothing, it throws KeyNotFoundException before any PDF work starts.
 * Six centred text lines are then drawn down the page, and each line's font size also sets its box
 * height and the gap to the next line.
 */
using DataLayer.Models.Master.Course_Admin;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace DataLayer.Data
{
    /// <summary>Course certificates as PDF: the app user's name, their newest course of the course admin, and the course admin.</summary>
    public class CertificateHelperData
    {
        public byte[] GenerateCertificate_Admin(int userId, int courseAdminId)
        {
            // The context serves all three lookups and is disposed when the method returns; the
            // PDF is built from the values already loaded.
            using var context = new gallenex_incheckContext1();
            var user = context.Caraiusers.FirstOrDefault(u => u.Id == userId && u.Isdeleted == 0)
                ?? throw new KeyNotFoundException("User not found.");
            var courseAdmin = context.Courseadmins.FirstOrDefault(a => a.Courseadminid == courseAdminId)
                ?? throw new KeyNotFoundException("Course admin not found.");
            // When the user holds several courses of this admin, orderby s.Id descending makes
            // FirstOrDefault take the newest subscription. The cast on Courseid matches the key
            // type of the course id it is joined to.
            var course = (from s in context.Coursesubscribers
                          join c in context.Coursemasters on (int?)s.Courseid equals c.Id
                          where s.Userid == userId && s.Courseadminid == courseAdminId && s.Isdeleted == 0
                          orderby s.Id descending
                          select c).FirstOrDefault()
                ?? throw new KeyNotFoundException("The user holds no course of this course admin.");

            var document = new PdfDocument();
            // Text in plain Latin-1 and uncompressed, so the names can be found and read in the file.
            document.Options.CompressContentStreams = false;
            // The title shows in the PDF document properties, not on the page.
            document.Info.Title = $"Certificate of completion - {user.Name}";
            var page = document.AddPage();
            page.Orientation = PdfSharpCore.PageOrientation.Landscape;
            using (var graphics = XGraphics.FromPdfPage(page))
            {
                var lines = new (string Text, double Size)[]
                {
                    ("Certificate of Completion", 30), ("This certifies that", 14), (user.Name, 26),
                    ("has completed the course", 14), (course.Coursename, 22),
                    ($"given by {courseAdmin.Courseadminname} on {DateTime.UtcNow:dd MMMM yyyy}", 14)
                };
                // Worked trace: the title box starts at y 90 with height 30 × 1.5 = 45, and the
                // next line starts at 90 + 30 × 2.4 = 162. A 14-point line then gets a 21-high box
                // and moves y on by 33.6.
                var y = 90.0;
                foreach (var (text, size) in lines)
                {
                    // A null user name or course name is drawn as an empty line, so the rest of
                    // the layout keeps its place. Each box spans the full page width, so Center
                    // centres the text across the page and within the box height.
                    graphics.DrawString(text ?? "", new XFont("DejaVu Sans", size, XFontStyle.Regular, new XPdfFontOptions(PdfFontEncoding.WinAnsi)), XBrushes.Black,
                        new XRect(0, y, page.Width, size * 1.5), XStringFormats.Center);
                    y += size * 2.4;
                }
            }
            // Save writes the finished document into the stream, and ToArray copies it out so the
            // stream can be disposed.
            using var stream = new MemoryStream();
            document.Save(stream);
            return stream.ToArray();
        }
    }
}
