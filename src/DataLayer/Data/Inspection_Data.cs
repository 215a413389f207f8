/*
 * Reads and updates inspection rows. ToCreation is an expression tree rather than a compiled
 * delegate, so EF Core translates the mapping to the view model into the SQL SELECT. Both the
 * single lookup and the paged list use it. Nhvr_Data counts inspections by week and month in
 * Adelaide local time, and derives the pass and fail counts from the month's subitem statuses.
 */
using DataLayer.Helpers;
using DataLayer.Models.Child.Inspection;
using DataLayer.Models.Request.Paging;
using DataLayer.Models.ViewModel;

namespace DataLayer.Data
{
    public class Inspection_Data
    {
        internal static readonly System.Linq.Expressions.Expression<Func<Inspection, Inspection_Creation>> ToCreation = i => new Inspection_Creation
        {
            inspection_id = i.Id,
            inspection_refid = i.InspectionRefid,
            capacity = i.Capacity,
            status = i.Status,
            overall_comment = i.Overallcomment,
            created_date = i.Createddate
        };

        public Inspection_Creation GetInspectionId(int Insp_id)
        {
            using var context = new gallenex_incheckContext1();
            // Returns null when no inspection has that id.
            return context.Inspections.Where(i => i.Id == Insp_id).Select(ToCreation).FirstOrDefault();
        }
    }

    public class Checklist_Data_webinspections
    {
        public PaginatedList<Inspection_Creation> CheckList(CompanyRequest queryParameters)
        {
            using var context = new gallenex_incheckContext1();
            // Lists the newest inspections first by Id, blocking on the async paging helper.
            return context.Inspections.OrderByDescending(i => i.Id).Select(Inspection_Data.ToCreation)
                .ToPaginatedListAsync(queryParameters.page_number, queryParameters.page_size).GetAwaiter().GetResult();
        }

        /// <summary>Marks the inspection started (status 1).</summary>
        public static GeneralExecutionResponse UpdateInspectionStatus(string inspectionRefId, int inspectionId)
        {
            using var context = new gallenex_incheckContext1();
            // Both the reference and the numeric id must match, and status becomes 1 whatever it
            // was before.
            var inspection = context.Inspections.FirstOrDefault(i => i.InspectionRefid == inspectionRefId && i.Id == inspectionId);
            if (inspection == null)
                return new GeneralExecutionResponse { status = 0, Message = "Inspection not found." };
            inspection.Status = 1;
            context.SaveChanges();
            return new GeneralExecutionResponse { status = 1, Message = "Inspection started." };
        }
    }

    public class Nhvr_Data
    {
        /// <summary>Inspections made this week (from Monday) and this month in the given local time, and how many of this month's passed or failed.</summary>
        public object GetMonthlyInspectionCounts(DateTime now)
        {
            // Looks the zone up by its IANA id; FindSystemTimeZoneById throws
            // TimeZoneNotFoundException if the host does not know it.
            var zone = TimeZoneInfo.FindSystemTimeZoneById("Australia/Adelaide");
            var monthStart = new DateTime(now.Year, now.Month, 1);
            // Steps back to Monday. Sunday (0) gives (0 + 6) % 7 = 6 days back, and Wednesday (3)
            // gives 2 days back.
            var weekStart = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));
            // Starts from whichever is earlier, the week start or the month start, so that one
            // query covers both counts. The week start is earlier when the week began in the
            // previous month.
            var from = TimeZoneInfo.ConvertTimeToUtc(weekStart < monthStart ? weekStart : monthStart, zone);

            using var context = new gallenex_incheckContext1();
            // The filter runs in SQL against UTC. A row with a null Createddate fails the
            // comparison, so .Value is only read on rows that have a date. The conversion to local
            // time happens in memory.
            var inspections = context.Inspections.Where(i => i.Createddate >= from).ToList()
                .Select(i => new { i.InspectionRefid, local = TimeZoneInfo.ConvertTimeFromUtc(i.Createddate.Value, zone) }).ToList();
            var monthly = inspections.Where(i => i.local >= monthStart).Select(i => i.InspectionRefid).ToList();
            var states = context.Inspectionsubitems.Where(s => monthly.Contains(s.InspectionRefid) && s.Status != null)
                .Select(s => new { s.InspectionRefid, s.Status }).ToList();
            // An inspection fails if any of its subitems has status 2, and passes if it has
            // statuses but none of them is 2; an inspection with no statuses is counted as
            // neither. Worked example: A has [1, 2], B has [1] and C has none, giving a monthly
            // count of 3, a fail count of 1 and a pass count of 2 − 1 = 1.
            var failed = states.Where(s => s.Status == 2).Select(s => s.InspectionRefid).Distinct().Count();
            return new
            {
                weekly_count = inspections.Count(i => i.local >= weekStart),
                monthly_count = monthly.Count,
                pass_count = states.Select(s => s.InspectionRefid).Distinct().Count() - failed,
                fail_count = failed
            };
        }
    }
}
