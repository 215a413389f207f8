/*
 * Prices the plans on offer in two ways: each plan's gap from the cheapest, and each plan after
 * its discount, marked when a given user holds it now. Both read plans through
 * Subscription_PlanBL.Offered, sorted by amount then id, and each call uses its own context.
 */
using BusinessRepository.Subscription_Plan;
using DataLayer.Models.Response.Driver;
using Microsoft.EntityFrameworkCore;

namespace BusinessRepository.Price
{
    /// <summary>Prices of the plans on offer (status 1).</summary>
    public class SubscriptionPlanBL
    {
        public async Task<SubscriptionAmountDifferenceResponse> GetSubscriptionAmountDifferencesAsync()
        {
            using var context = new gallenex_incheckContext1();
            // The cheapest plan comes first, so plans[0] is the base; amounts 10, 25 and 40 give
            // differences 0, 15 and 30.
            var plans = await Subscription_PlanBL.Offered(context).ToListAsync();
            // With no plan on offer an empty response is returned instead of reading plans[0].
            if (plans.Count == 0)
                return new SubscriptionAmountDifferenceResponse();
            return new SubscriptionAmountDifferenceResponse
            {
                base_plan_id = plans[0].Id,
                base_amount = plans[0].Amount,
                differences = plans.Select(p => new SubscriptionAmountDifference
                {
                    plan_id = p.Id, plan_name = p.Planname, amount = p.Amount, difference = p.Amount - plans[0].Amount
                }).ToList()
            };
        }
    }

    /// <summary>Market-place prices: each plan on offer less its discount, marked when the owner-operator holds it now.</summary>
    public class SubscriptionFlowService
    {
        public async Task<List<DiscountedSubscriptionDetailsViewModels>> GetDiscountedSubscriptionsAsync(int opdriver_id)
        {
            using var context = new gallenex_incheckContext1();
            var now = DateTime.UtcNow;
            // Ids of the plans this user holds with an end date still ahead.
            var held = await context.Plansubscriptions.Where(s => s.Userid == opdriver_id && s.Enddate > now).Select(s => s.Planid).ToListAsync();
            var plans = await Subscription_PlanBL.Offered(context).ToListAsync();
            // An amount of 50 with 20 percent off gives 50 × 80 / 100 = 40, rounded to two
            // decimals.
            return plans.Select(p => new DiscountedSubscriptionDetailsViewModels
            {
                plan_id = p.Id,
                plan_name = p.Planname,
                amount = p.Amount,
                discount_percent = p.Discountpercent,
                discounted_amount = Math.Round(p.Amount * (100 - p.Discountpercent) / 100, 2),
                duration_days = p.Durationdays,
                is_subscribed = held.Contains(p.Id)
            }).ToList();
        }
    }
}
