/*
 * Answers course-subscriber and payment requests as action results: 200 with status 1 on success,
 * or a status-0 body with 400 or 404. Subscriber reads share Rows, a left join of live subscribers
 * to their user and course, newest first. Every path that stores a new course or plan subscription
 * first calls UnpaidIntent, so nothing is written unless the billing service finds the intent with
 * status succeeded; SavePlan then adds a plan lookup and an end date. Each method that touches the
 * database opens and disposes its own context.
 */
using DataLayer.Helpers;
using DataLayer.Models.OperatorRegistration.Request.MarketPlace;
using DataLayer.Models.Purchase;
using DataLayer.Models.Request.Courses;
using DataLayer.Models.Request.Subscriber;
using DataLayer.Models.ViewModel;
using DataLayer.Models.ViewModel.Drivers_List.Drivers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Stubs.Billing;

namespace BusinessRepository.Repository.Courses
{
    /// <summary>
    /// Course subscribers and plan subscriptions, and card payments through the billing service:
    /// a subscription is stored only for an intent that the billing service reports paid.
    /// </summary>
    public class SubscriberRepository
    {
        /// <summary>
        /// Success is 200 OK with status 1 in the body.
        /// </summary>
        private static OkObjectResult Done(string message, object data = null) => new(new GeneralExecutionResponse { status = 1, Message = message, Data = data });

        /// <summary>
        /// Refusals carry status 0; the HTTP code defaults to 400, and not-found cases pass 404.
        /// </summary>
        private static ObjectResult Refused(string message, int statusCode = 400) =>
            new(new GeneralExecutionResponse { status = 0, Message = message }) { StatusCode = statusCode };

        private static readonly string NotPaid = "Payment not completed.";

        /// <summary>The refusal for an intent that is unknown or not paid; null once it is paid.</summary>
        private static IActionResult UnpaidIntent(string paymentIntentId)
        {
            // There are three outcomes: an unknown intent gives 404, any status but succeeded
            // gives 400, and succeeded gives null, so callers can chain with ?? or an is-pattern.
            var intent = BillingStandIn.FindIntent(paymentIntentId);
            if (intent == null)
                return Refused("Payment intent not found.", 404);
            return intent.Status == "succeeded" ? null : Refused(NotPaid);
        }

        /// <summary>
        /// Left joins keep a subscriber whose user or course row is missing, and those names and
        /// the email then come back null; soft-deleted subscribers are left out.
        /// </summary>
        private static IQueryable<Subscriber_Details> Rows(gallenex_incheckContext1 context) =>
            from s in context.Coursesubscribers
            where s.Isdeleted == 0
            join u in context.Caraiusers on s.Userid equals u.Id into users
            from u in users.DefaultIfEmpty()
            join c in context.Coursemasters on (int?)s.Courseid equals c.Id into courses
            from c in courses.DefaultIfEmpty()
            orderby s.Id descending
            select new Subscriber_Details
            {
                id = s.Id, user_id = s.Userid, user_name = u.Name, email = u.Email, course_admin_id = s.Courseadminid,
                course_id = s.Courseid, course_name = c.Coursename, amount = s.Amount, domain_id = s.Domainid, createddate = s.Createddate
            };

        /// <summary>Moves the user's subscription with the course admin to the course given.</summary>
        public async Task<IActionResult> UpdateSubscriberListRepos(Update_Courses update_Courses)
        {
            using var context = new gallenex_incheckContext1();
            // When several live rows match the user and admin, only the newest is moved.
            var subscriber = await context.Coursesubscribers.OrderByDescending(s => s.Id).FirstOrDefaultAsync(s =>
                s.Userid == update_Courses.userid && s.Courseadminid == update_Courses.course_admin_id && s.Isdeleted == 0);
            if (subscriber == null)
                return Refused("Subscriber not found.", 404);
            // Only the course changes; the amount and payment intent stay as stored.
            subscriber.Courseid = update_Courses.course_id;
            await context.SaveChangesAsync();
            // Data is the row id of the moved subscription.
            return Done("Subscriber updated successfully.", subscriber.Id);
        }

        public IActionResult CourseSubscriberDeleteRepos(int id, int deleted_by)
        {
            using var context = new gallenex_incheckContext1();
            // An already deleted row counts as not found, so a repeated delete gets 404.
            var subscriber = context.Coursesubscribers.FirstOrDefault(s => s.Id == id && s.Isdeleted == 0);
            if (subscriber == null)
                return Refused("Subscriber not found.", 404);
            // Soft delete: the row stays, records who deleted it, and Rows filters it out.
            subscriber.Isdeleted = 1;
            subscriber.Deletedby = deleted_by;
            context.SaveChanges();
            return Done("Subscriber deleted successfully.", id);
        }

        public async Task<IActionResult> GetSubscribersRepos(UserQueryParameters queryParameters)
        {
            using var context = new gallenex_incheckContext1();
            // A null course_admin_id lists the subscribers of every admin.
            var rows = Rows(context).Where(r => queryParameters.course_admin_id == null || r.course_admin_id == queryParameters.course_admin_id);
            return Done("Success", await rows.ToPaginatedListAsync(queryParameters.page_number, queryParameters.page_size));
        }

        public async Task<IActionResult> GetSubscriptionsForCourseAdminRepos(int courseAdminId, int userId)
        {
            using var context = new gallenex_incheckContext1();
            // Live subscriptions of one user with one admin, newest first and unpaged.
            return Done("Success", await Rows(context).Where(r => r.course_admin_id == courseAdminId && r.user_id == userId).ToListAsync());
        }

        /// <summary>The courses of the course admin that the user holds.</summary>
        public async Task<IActionResult> GetSubscriptionsForCourseAdmincourseRepos(int courseAdminId, int userId)
        {
            using var context = new gallenex_incheckContext1();
            // Left as a query, so EF Core folds the Contains below into the same database call.
            var courseIds = context.Coursesubscribers.Where(s => s.Courseadminid == courseAdminId && s.Userid == userId && s.Isdeleted == 0).Select(s => (int?)s.Courseid);
            // Courses come back as stored rows, not as Subscriber_Details.
            return Done("Success", await context.Coursemasters.Where(c => courseIds.Contains(c.Id)).ToListAsync());
        }

        public async Task<IActionResult> GetDriverSubscriptionsRepos(int userId, string domainId)
        {
            using var context = new gallenex_incheckContext1();
            // A null domainId skips the domain filter.
            return Done("Success", await Rows(context).Where(r => r.user_id == userId && (domainId == null || r.domain_id == domainId)).ToListAsync());
        }

        public async Task<IActionResult> SetupPaymentIntentRepos()
        {
            // Amount 0 and no currency; only the intent id and client secret go back.
            var intent = BillingStandIn.CreateIntent(0, null);
            return Done("Setup intent created.", new { setup_intent_id = intent.Id, client_secret = intent.ClientSecret });
        }

        public async Task<IActionResult> CreatePaymentIntentNoCommissionRepos(PaymentRequest paymentRequest)
        {
            // Zero and negative amounts are refused before the billing service is called.
            if (paymentRequest.amount <= 0)
                return Refused("Amount must be above zero.");
            // Currency defaults to aud.
            var intent = BillingStandIn.CreateIntent(paymentRequest.amount, paymentRequest.currency ?? "aud");
            return Done("Payment intent created.", new { payment_intent_id = intent.Id, client_secret = intent.ClientSecret, status = intent.Status });
        }

        /// <summary>Passes the commission on once the intent is paid.</summary>
        public async Task<IActionResult> TransferCommissionRepos(PaymentRequest transferRequest)
        {
            // The transfer is made only when UnpaidIntent returns null; otherwise its refusal is
            // returned and nothing is transferred.
            return UnpaidIntent(transferRequest.payment_intent_id) ?? Done("Commission transferred.", BillingStandIn.CreateTransfer(transferRequest.amount));
        }

        public async Task<IActionResult> CreateCheckoutSessionReps(CheckoutSessionRequest request)
        {
            var session = BillingStandIn.CreateSession(request.amount);
            return Done("Checkout session created.", new { session_id = session.Id, payment_status = session.PaymentStatus });
        }

        /// <summary>Stores the course subscription once the billing service reports the intent paid.</summary>
        public IActionResult ProcessPaymentWithIntentIdRep(Subscription_Intent_Request subscription_Intent_Request)
        {
            // Blocks on SavePaymentRepos, so the same paid-intent check and stored row apply.
            return SavePaymentRepos(subscription_Intent_Request).GetAwaiter().GetResult();
        }

        public IActionResult SuccessRepos(string session_id)
        {
            var session = BillingStandIn.FindSession(session_id);
            if (session == null)
                return Refused("Checkout session not found.", 404);
            // Only payment status paid succeeds; any other status gives the not-paid refusal with
            // 400.
            return session.PaymentStatus == "paid" ? Done("Payment successful.", session.Id) : Refused(NotPaid);
        }

        public async Task<IActionResult> SavePaymentRepos(PaymentCompleteRequest paymentCompleteRequest)
        {
            // The pattern catches a refusal; the code below runs only for a paid intent.
            if (UnpaidIntent(paymentCompleteRequest.payment_intent_id) is IActionResult refused)
                return refused;
            using var context = new gallenex_incheckContext1();
            // Amount is the request's figure, stored together with the intent id checked above.
            var subscriber = new Coursesubscriber
            {
                Userid = paymentCompleteRequest.user_id,
                Courseadminid = paymentCompleteRequest.course_admin_id,
                Courseid = paymentCompleteRequest.course_id,
                Amount = paymentCompleteRequest.amount,
                Paymentintentid = paymentCompleteRequest.payment_intent_id,
                Domainid = paymentCompleteRequest.domain_id,
                Createddate = DateTime.UtcNow
            };
            context.Coursesubscribers.Add(subscriber);
            // Saving assigns subscriber.Id, which is returned as Data.
            await context.SaveChangesAsync();
            return Done("Payment saved successfully.", subscriber.Id);
        }

        /// <summary>
        /// The four Save entry points differ only in the Source tag: opregistration, marketplace,
        /// companyreg or marketplacefleet.
        /// </summary>
        public Task<IActionResult> SavePaymentregistrationRepos(Subscription_Request subscription_Request) => SavePlan(subscription_Request, "opregistration");

        public Task<IActionResult> SavePaymentmarketRepos(Subscription_Requestmarket subscription_Request) => SavePlan(subscription_Request, "marketplace");

        public Task<IActionResult> SavePaymentcompanyRepos(DataLayer.Models.OperatorRegistration.Request.CompanyReg.Subscription_Requestcompany subscription_Request) =>
            SavePlan(subscription_Request, "companyreg");

        public Task<IActionResult> SavePaymentmarketfleetRepos(Subscription_Requestmarketfleet subscription_Request) => SavePlan(subscription_Request, "marketplacefleet");

        /// <summary>Stores the plan subscription of a paid intent, running from now for the plan's number of days.</summary>
        private static async Task<IActionResult> SavePlan(Subscription_Request request, string source)
        {
            if (UnpaidIntent(request.payment_intent_id) is IActionResult refused)
                return refused;
            using var context = new gallenex_incheckContext1();
            // Deleted plans are refused; a plan with any status, offered or not, is accepted.
            var plan = await context.Subscriptionplans.FirstOrDefaultAsync(p => p.Id == request.plan_id && p.Isdeleted == 0);
            if (plan == null)
                return Refused("Subscription plan not found.", 404);
            // The subscription runs from now for the plan's Durationdays, so a 30-day plan ends 30
            // days on, and GetDiscountedSubscriptionsAsync counts it as held while Enddate is
            // ahead. Amount comes from the request, not from the plan.
            var subscription = new Plansubscription
            {
                Userid = request.user_id,
                Planid = plan.Id,
                Source = source,
                Amount = request.amount,
                Paymentintentid = request.payment_intent_id,
                Startdate = DateTime.UtcNow,
                Enddate = DateTime.UtcNow.AddDays(plan.Durationdays)
            };
            context.Plansubscriptions.Add(subscription);
            // The plan check follows the payment check, so a paid intent for a missing plan gets
            // 404 and stores nothing.
            await context.SaveChangesAsync();
            return Done("Payment saved successfully.", subscription.Id);
        }
    }
}
