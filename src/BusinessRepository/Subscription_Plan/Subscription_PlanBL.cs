/*
 * Creates, reads and edits subscription plans, and pages users with their vehicles and plan
 * subscriptions. Live hides deleted plans and sorts by amount then id; Offered narrows that to
 * status 1 and is also what the pricing classes read. Edits go through Change, which loads a live
 * plan, applies an action and saves, while Fill copies the editable fields for both create and
 * update.
 */
using DataLayer.Helpers;
using DataLayer.Models.Request.Paging;
using DataLayer.Models.Request.Subscription_PlanReq;
using DataLayer.Models.Request.Tutorial;
using DataLayer.Models.ViewModel;
using Microsoft.EntityFrameworkCore;

namespace BusinessRepository.Subscription_Plan
{
    /// <summary>Subscription plans: plans with status 1 are offered in the app, the web and admin side see every plan that is not deleted.</summary>
    public class Subscription_PlanBL
    {
        private static GeneralExecutionResponse Done(string message, object data = null) => new() { status = 1, Message = message, Data = data };

        /// <summary>
        /// One static instance is returned for every missing or deleted plan.
        /// </summary>
        private static readonly GeneralExecutionResponse NotFound = new() { status = 0, Message = "Subscription plan not found." };

        /// <summary>
        /// Sorting by id after amount fixes the order when amounts tie, so the pricing base plan
        /// stays the same.
        /// </summary>
        private static IQueryable<Subscriptionplan> Live(gallenex_incheckContext1 context) =>
            context.Subscriptionplans.Where(p => p.Isdeleted == 0).OrderBy(p => p.Amount).ThenBy(p => p.Id);

        /// <summary>The plans on offer, cheapest first.</summary>
        public static IQueryable<Subscriptionplan> Offered(gallenex_incheckContext1 context) => Live(context).Where(p => p.Status == 1);

        public async Task<GeneralExecutionResponse> GetpriceplanAsync()
        {
            using var context = new gallenex_incheckContext1();
            // Offered plans only, cheapest first.
            return Done("Success", await Offered(context).ToListAsync());
        }

        public async Task<GeneralExecutionResponse> GetpriceplanallAsync()
        {
            using var context = new gallenex_incheckContext1();
            // Every non-deleted plan, whatever its status.
            return Done("Success", await Live(context).ToListAsync());
        }

        /// <summary>A page of owner-operators with their vehicles and plan subscriptions.</summary>
        public async Task<GeneralExecutionResponse> OwnerOperatorDetailsAsync(CompanyRequest queryParameters)
        {
            using var context = new gallenex_incheckContext1();
            // Lists every non-deleted user with no user-type filter; vehicles and subscriptions
            // are per-user subqueries, and ordering by id keeps pages stable.
            var operators = context.Caraiusers.Where(u => u.Isdeleted == 0).OrderBy(u => u.Id).Select(u => new
            {
                user_id = u.Id,
                name = u.Name,
                email = u.Email,
                phone_no = u.Phoneno,
                vehicles = context.Caraivehicles.Where(v => v.Userid == u.Id).ToList(),
                subscriptions = context.Plansubscriptions.Where(s => s.Userid == u.Id).OrderByDescending(s => s.Id).ToList()
            });
            return Done("Success", await operators.ToPaginatedListAsync(queryParameters.page_number, queryParameters.page_size));
        }

        public async Task<GeneralExecutionResponse> CreatePlanDetailsAsync(Subscription_Create pricing)
        {
            using var context = new gallenex_incheckContext1();
            // New plans start offered, with status 1.
            var plan = new Subscriptionplan { Status = 1, Createddate = DateTime.UtcNow };
            Fill(plan, pricing);
            context.Subscriptionplans.Add(plan);
            await context.SaveChangesAsync();
            return Done("Subscription plan created successfully.", plan.Id);
        }

        public async Task<GeneralExecutionResponse> GetPlanDetailsAsync(int sub_id)
        {
            using var context = new gallenex_incheckContext1();
            // Deleted plans come back as NotFound; a plan with any status is returned.
            var plan = await Live(context).FirstOrDefaultAsync(p => p.Id == sub_id);
            return plan == null ? NotFound : Done("Success", plan);
        }

        /// <summary>
        /// Fill overwrites all five fields, so a null in the request replaces the stored value.
        /// </summary>
        public Task<GeneralExecutionResponse> UpdatePlanDetailsAsync(Subscription_Update update_Priceplan) =>
            Change(update_Priceplan.sub_id, plan => Fill(plan, update_Priceplan));

        /// <summary>
        /// Any status but 1 takes the plan off offer, while the admin lists still show it.
        /// </summary>
        public Task<GeneralExecutionResponse> UpdatePlanstatusAsync(Update_Status update_Status) =>
            Change(update_Status.id, plan => plan.Status = update_Status.status);

        private static async Task<GeneralExecutionResponse> Change(int id, Action<Subscriptionplan> change)
        {
            using var context = new gallenex_incheckContext1();
            // Deleted plans can't be edited; they return NotFound.
            var plan = await Live(context).FirstOrDefaultAsync(p => p.Id == id);
            if (plan == null)
                return NotFound;
            change(plan);
            await context.SaveChangesAsync();
            return Done("Subscription plan updated successfully.", plan.Id);
        }

        /// <summary>
        /// Status, dates and the deleted flag are left alone, so create sets the status itself.
        /// </summary>
        private static void Fill(Subscriptionplan plan, Subscription_Create request)
        {
            plan.Planname = request.plan_name;
            plan.Description = request.description;
            plan.Amount = request.amount;
            plan.Discountpercent = request.discount_percent;
            plan.Durationdays = request.duration_days;
        }
    }
}
