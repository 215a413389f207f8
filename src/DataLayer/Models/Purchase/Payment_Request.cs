/*
 * Payment request bodies: an amount with a currency and an intent id, an amount alone for a
 * checkout session, and a course purchase that carries user, course admin, course and domain ids.
 * Subscription_Intent_Request reuses the course-purchase shape unchanged.
 */
namespace DataLayer.Models.Purchase
{
    public class PaymentRequest
    {
        public decimal amount { get; set; }
        public string currency { get; set; }
        public string payment_intent_id { get; set; }
    }

    public class CheckoutSessionRequest
    {
        public decimal amount { get; set; }
    }

    /// <summary>A course paid for by an app user.</summary>
    public class PaymentCompleteRequest
    {
        public int user_id { get; set; }
        public int course_admin_id { get; set; }
        public int course_id { get; set; }
        public decimal amount { get; set; }
        public string payment_intent_id { get; set; }
        public string domain_id { get; set; }
    }

    public class Subscription_Intent_Request : PaymentCompleteRequest
    {
    }
}
