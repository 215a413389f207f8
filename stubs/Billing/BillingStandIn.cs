/*
 * Stand-in for the card-payment (billing) service, which is not rebuilt here. It keeps the payment
 * intents, checkout sessions and transfers it is asked for in memory and never takes a payment:
 * every intent stays "requires_payment_method" and every checkout session "unpaid".
 */
using System.Collections.Concurrent;

namespace Stubs.Billing
{
    public class BillingIntent
    {
        public string Id { get; set; }
        public string ClientSecret { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string Status { get; set; }
    }

    public class BillingSession
    {
        public string Id { get; set; }
        public decimal Amount { get; set; }
        public string PaymentStatus { get; set; }
    }

    public static class BillingStandIn
    {
        private static readonly ConcurrentDictionary<string, BillingIntent> Intents = new();
        private static readonly ConcurrentDictionary<string, BillingSession> Sessions = new();
        private static readonly ConcurrentDictionary<string, decimal> Transfers = new();

        private static string NewId(string prefix) => prefix + Guid.NewGuid().ToString("N");

        public static BillingIntent CreateIntent(decimal amount, string currency)
        {
            var id = NewId("pi_");
            return Intents[id] = new BillingIntent { Id = id, ClientSecret = id + "_secret", Amount = amount, Currency = currency, Status = "requires_payment_method" };
        }

        public static BillingIntent FindIntent(string id) => id != null && Intents.TryGetValue(id, out var intent) ? intent : null;

        public static BillingSession CreateSession(decimal amount)
        {
            var id = NewId("cs_");
            return Sessions[id] = new BillingSession { Id = id, Amount = amount, PaymentStatus = "unpaid" };
        }

        public static BillingSession FindSession(string id) => id != null && Sessions.TryGetValue(id, out var session) ? session : null;

        public static string CreateTransfer(decimal amount)
        {
            var id = NewId("tr_");
            Transfers[id] = amount;
            return id;
        }
    }
}
