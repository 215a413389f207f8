/*
 * Creates, pages, reads and edits repairs, reports breakdowns with an announcement on their trip,
 * and returns repair logs. Reads go through Live, which loads components, hides soft-deleted rows
 * and sorts newest first. Edits go through Change, which finds a live repair, applies the given
 * action, adds a log row and saves both in one SaveChanges. Each public method opens and disposes
 * its own context, and most wrap their result in a GeneralExecutionResponse with status 1 for
 * success or 0 and a message.
 */
using DataLayer.Helpers;
using DataLayer.Models.Request.Paging;
using DataLayer.Models.Request.Repair;
using DataLayer.Models.Response.Repair;
using DataLayer.Models.ViewModel;
using Microsoft.EntityFrameworkCore;

namespace BusinessRepository.Repair
{
    /// <summary>
    /// Repairs with their components, a log of each change, and breakdowns announced on their trip; deleted repairs are kept with isdeleted = 1.
    /// </summary>
    public class RepairBL
    {
        /// <summary>
        /// Success envelope with status 1; Data carries an id or the rows read.
        /// </summary>
        private static GeneralExecutionResponse Done(string message, object data = null) => new() { status = 1, Message = message, Data = data };

        /// <summary>
        /// A single static instance is returned for every miss, so callers should not change it.
        /// </summary>
        private static readonly GeneralExecutionResponse NotFound = new() { status = 0, Message = "Repair not found." };

        /// <summary>
        /// Include loads the components, so returned repairs and Change actions have them; rows
        /// with Isdeleted 1 are left out.
        /// </summary>
        private static IQueryable<DataLayer.Models.Context.Repair> Live(gallenex_incheckContext1 context) =>
            context.Repairs.Include(r => r.Components).Where(r => r.Isdeleted != 1).OrderByDescending(r => r.Id);

        /// <summary>
        /// The edit and its log row go out in one SaveChanges, so both are stored or neither is.
        /// </summary>
        private static async Task<GeneralExecutionResponse> Change(int repairId, string action, Action<DataLayer.Models.Context.Repair> change)
        {
            using var context = new gallenex_incheckContext1();
            // A deleted or unknown id returns NotFound and writes no log.
            var repair = await Live(context).FirstOrDefaultAsync(r => r.Id == repairId);
            if (repair == null)
                return NotFound;
            change(repair);
            context.Repairlogs.Add(new Repairlog { RepairId = repairId, Action = action, Createddate = DateTime.UtcNow });
            await context.SaveChangesAsync();
            return Done("Repair updated successfully.", repair.Id);
        }

        /// <summary>
        /// filter narrows the live, newest-first query before paging, so pages count only matching
        /// repairs.
        /// </summary>
        private static async Task<GeneralExecutionResponse> Page(CompanyRequest page, Func<IQueryable<DataLayer.Models.Context.Repair>, IQueryable<DataLayer.Models.Context.Repair>> filter)
        {
            using var context = new gallenex_incheckContext1();
            return Done("Success", await filter(Live(context)).ToPaginatedListAsync(page.page_number, page.page_size));
        }

        public async Task<GeneralExecutionResponse> CreateRepairAsync(Repair_Create repair_Create)
        {
            using var context = new gallenex_incheckContext1();
            // Each name in components becomes one component; the repair and all its components
            // start as Pending.
            var repair = new DataLayer.Models.Context.Repair
            {
                Tripid = repair_Create.tripid,
                Invoiceid = repair_Create.invoice_id,
                Servicename = repair_Create.service_name,
                Description = repair_Create.description,
                Status = "Pending",
                Isdeleted = 0,
                Createddate = DateTime.UtcNow,
                Components = repair_Create.components.Select(c => new Repaircomponent { Componentname = c, Status = "Pending" }).ToList()
            };
            context.Repairs.Add(repair);
            // The first save assigns repair.Id, which the log row needs, hence two saves.
            await context.SaveChangesAsync();
            context.Repairlogs.Add(new Repairlog { RepairId = repair.Id, Action = "created", Createddate = DateTime.UtcNow });
            await context.SaveChangesAsync();
            return Done("Repair created successfully.", repair.Id);
        }

        public Task<GeneralExecutionResponse> GetrepairDetailsPagingAsync(CompanyRequest queryParameters) => Page(queryParameters, q => q);

        /// <summary>
        /// Only repairs that carry an invoice id.
        /// </summary>
        public Task<GeneralExecutionResponse> GetrepairInvoiceDetailsPagingAsync(CompanyRequest queryParameters) =>
            Page(queryParameters, q => q.Where(r => r.Invoiceid != null));

        /// <summary>
        /// A null service_name lists all live repairs; otherwise Servicename must match exactly.
        /// </summary>
        public Task<GeneralExecutionResponse> GetrepairDetailsPagingadminAsync(CompanyRequestservice queryParameters) =>
            Page(queryParameters, q => q.Where(r => queryParameters.service_name == null || r.Servicename == queryParameters.service_name));

        public async Task<GeneralExecutionResponse> GetRepairByIdAsync(int repair_id)
        {
            using var context = new gallenex_incheckContext1();
            var repair = await Live(context).FirstOrDefaultAsync(r => r.Id == repair_id);
            return repair == null ? NotFound : Done("Success", repair);
        }

        public Task<GeneralExecutionResponse> UpdateRepairAsync(Repair_UpdateRequest request) =>
            Change(request.repair_id, "updated", r =>
            {
                // Unlike component updates, null request fields overwrite the stored values here.
                r.Invoiceid = request.invoice_id;
                r.Servicename = request.service_name;
                r.Description = request.description;
            });

        public async Task<GeneralExecutionResponse> UpdateRepairCopomentAsync(RepairComponent_Update request)
        {
            using var context = new gallenex_incheckContext1();
            // The component is found without the live filter, but Change then refuses it if its
            // repair is deleted.
            var component = await context.Repaircomponents.FirstOrDefaultAsync(c => c.Id == request.component_id);
            if (component == null)
                return new GeneralExecutionResponse { status = 0, Message = "Component not found." };
            return await Change(component.RepairId, $"component {component.Id} updated", r =>
            {
                // The component is among its repair's loaded components, since Change loads that
                // repair with Include.
                var changed = r.Components.Single(c => c.Id == component.Id);
                // A null name or status keeps the current value.
                changed.Componentname = request.component_name ?? changed.Componentname;
                changed.Status = request.status ?? changed.Status;
            });
        }

        /// <summary>
        /// The log action carries the new status, for example "status Completed".
        /// </summary>
        public Task<GeneralExecutionResponse> RepairStatusAsync(Repair_Status request) =>
            Change(request.repair_id, "status " + request.status, r => r.Status = request.status);

        public Task<GeneralExecutionResponse> UpdateRepairsemmaryAsync(SummaryRepair request) =>
            Change(request.repair_id, "summary updated", r =>
            {
                r.Summary = request.summary;
                r.Cost = request.cost;
            });

        /// <summary>Records the breakdown and announces it on its trip.</summary>
        public async Task<GeneralExecutionResponse> CreateBreakdownAsync(Breakdown_Create breakdown_Create)
        {
            // Without a trip nothing is written, as the announcement needs one.
            if (breakdown_Create.tripid == null)
                return new GeneralExecutionResponse { status = 0, Message = "Trip is required." };
            using var context = new gallenex_incheckContext1();
            var breakdown = new Breakdown
            {
                Tripid = breakdown_Create.tripid, InspectionRefid = breakdown_Create.inspection_refid,
                Description = breakdown_Create.description, Location = breakdown_Create.location, Createddate = DateTime.UtcNow
            };
            context.Breakdowns.Add(breakdown);
            // Location Depot and description flat tyre give the message "Breakdown at Depot: flat
            // tyre".
            context.Announcements.Add(new Announcement
            {
                Tripid = breakdown_Create.tripid, Message = $"Breakdown at {breakdown_Create.location}: {breakdown_Create.description}", Createddate = DateTime.UtcNow
            });
            // One save stores the breakdown and its announcement together and assigns
            // breakdown.Id.
            await context.SaveChangesAsync();
            return Done("Breakdown reported.", breakdown.Id);
        }

        public async Task<GeneralExecutionResponse> GetAnnouncementbyid(int tripid)
        {
            using var context = new gallenex_incheckContext1();
            // All announcements of the trip, newest first.
            return Done("Success", await context.Announcements.Where(a => a.Tripid == tripid).OrderByDescending(a => a.Id).ToListAsync());
        }

        public async Task<GeneralExecutionResponse> GetAllinspectionserviceAsync(int tripid)
        {
            using var context = new gallenex_incheckContext1();
            // Live repairs of the trip, with components, newest first.
            return Done("Success", await Live(context).Where(r => r.Tripid == tripid).ToListAsync());
        }

        public async Task<Repair_Logs> GetRepairLogId(int repairid)
        {
            using var context = new gallenex_incheckContext1();
            // Logs come back oldest first, whatever the repair's deleted flag; an unknown id gives
            // an empty list.
            return new Repair_Logs
            {
                repair_id = repairid,
                logs = await context.Repairlogs.Where(l => l.RepairId == repairid).OrderBy(l => l.Id).ToListAsync()
            };
        }
    }
}
