namespace DataLayer.Models.OperatorRegistration.Request.MarketPlace
{
    /// <summary>A plan paid for by an owner-operator (user_id) or, for a company registration, by the company.</summary>
    public class Subscription_Request
    {
        public int user_id { get; set; }
        public int plan_id { get; set; }
        public decimal amount { get; set; }
        public string payment_intent_id { get; set; }
    }

    public class Subscription_Requestmarket : Subscription_Request
    {
    }

    public class Subscription_Requestmarketfleet : Subscription_Request
    {
    }
}
