/*
 * Request bodies for making a subscription plan and for changing one; the change carries all the
 * create fields plus the plan's id.
 */
namespace DataLayer.Models.Request.Subscription_PlanReq
{
    public class Subscription_Create
    {
        public string plan_name { get; set; }
        public string description { get; set; }
        public decimal amount { get; set; }
        public decimal discount_percent { get; set; }
        public int duration_days { get; set; }
    }

    public class Subscription_Update : Subscription_Create
    {
        public int sub_id { get; set; }
    }
}
