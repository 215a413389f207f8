namespace DataLayer.Models.Response.Driver
{
    /// <summary>A plan on offer with its market-place price for an owner-operator.</summary>
    public class DiscountedSubscriptionDetailsViewModels
    {
        public int plan_id { get; set; }
        public string plan_name { get; set; }
        public decimal amount { get; set; }
        public decimal discount_percent { get; set; }
        public decimal discounted_amount { get; set; }
        public int duration_days { get; set; }
        public bool is_subscribed { get; set; }
    }

    /// <summary>How much more each plan on offer costs than the cheapest.</summary>
    public class SubscriptionAmountDifferenceResponse
    {
        public int base_plan_id { get; set; }
        public decimal base_amount { get; set; }
        public List<SubscriptionAmountDifference> differences { get; set; } = new();
    }

    public class SubscriptionAmountDifference
    {
        public int plan_id { get; set; }
        public string plan_name { get; set; }
        public decimal amount { get; set; }
        public decimal difference { get; set; }
    }
}
