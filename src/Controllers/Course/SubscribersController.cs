/*
 * Exposes HTTP endpoints under api/Subscribers for course subscriber updates, deletion and
 * lookups, and for payment setup, commission transfer, checkout and payment recording. Each action
 * only binds its input from the form, query string or JSON body and returns the IActionResult
 * produced by the subscriber repository field, so status codes and response bodies are decided
 * there. The controller keeps no state of its own and needs no order of calls between endpoints.
 */
using BusinessRepository.Repository.Courses;
using DataLayer.Models;
using DataLayer.Models.Request.Courses;
using DataLayer.Models.Request.Subscriber;
using DataLayer.Models.ViewModel.Drivers_List;
using DataLayer.Models.ViewModel.Drivers_List.Drivers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System.Threading.Tasks;
using DataLayer.Models.OperatorRegistration.Request.MarketPlace;
using DataLayer.Models.OperatorRegistration.Request.CompanyReg;
using System;
using DataLayer.Models.Purchase;

namespace Controller.Controllers.Course
{
    [Route("api/[controller]")]
    [ApiController]
    public partial class SubscribersController : ControllerBase
    {

        /// <summary>
        /// Bound with FromForm, so callers must send form data rather than JSON; the full route is
        /// api/Subscribers/update_subscriber.
        /// </summary>
        [HttpPut("update_subscriber")]
        public async Task<IActionResult> UpdateCourseSubscriber([FromForm]Update_Courses update_Courses)
        {
            return await _subscriberRepository.UpdateSubscriberListRepos(update_Courses);

        }
        /// <summary>
        /// Both id and deleted_by are simple ints bound from the query string, and the repository's
        /// result is returned as is with nothing awaited.
        /// </summary>
        [HttpDelete("delete_course_subscriber")]
        public async Task<IActionResult> CourseSubscriberDelete(int id, int deleted_by)
        {
            return _subscriberRepository.CourseSubscriberDeleteRepos(id, deleted_by);
        }
        /// <summary>
        /// Paging and filter values arrive as query-string fields of UserQueryParameters and are
        /// handed on unchanged.
        /// </summary>
        [HttpGet("subscribers_paging")]
        public async Task<IActionResult> GetSubscribers([FromQuery] UserQueryParameters queryParameters)
        {
            return await _subscriberRepository.GetSubscribersRepos(queryParameters);
        }
        /// <summary>
        /// This action and the next take the same two query values and differ only in which
        /// repository method receives them.
        /// </summary>
        [HttpGet("subscriber_byid")]
        public async Task<IActionResult> GetSubscriptionsForCourseAdmin(int courseAdminId, int userId)
        {
            return await _subscriberRepository.GetSubscriptionsForCourseAdminRepos(courseAdminId, userId);
        }
        [HttpGet("subscribercourse_byid")]
        public async Task<IActionResult> GetSubscriptionsForCourseAdmincourse(int courseAdminId, int userId)
        {
            return await _subscriberRepository.GetSubscriptionsForCourseAdmincourseRepos(courseAdminId, userId);
        }

        /// <summary>
        /// domainId has no binding attribute, but ApiController inference binds a simple string
        /// from the query too, so both values come from the query string.
        /// </summary>
        [HttpGet("get_driver_subscriptions")]
        public async Task<IActionResult> GetDriverSubscriptions([FromQuery] int userId, string domainId)
        {
            return await _subscriberRepository.GetDriverSubscriptionsRepos(userId, domainId);
        }

        /// <summary>
        /// AllowAnonymous lets this action run without a signed-in user even where an authorization
        /// policy would apply; it takes no input.
        /// </summary>
        [AllowAnonymous]
        [HttpGet("setup-payment-intent")]
        public async Task<IActionResult> SetupPaymentIntent()
        {
            return await _subscriberRepository.SetupPaymentIntentRepos();
        }

        /// <summary>
        /// The same PaymentRequest type is accepted here and by transfer-commission, each routed to
        /// its own repository method.
        /// </summary>
        [HttpPost("create-payment-intent-no-commission")]
        public async Task<IActionResult> CreatePaymentIntentNoCommission([FromBody] PaymentRequest paymentRequest)
        {
            return await _subscriberRepository.CreatePaymentIntentNoCommissionRepos(paymentRequest);
        }

        [HttpPost("transfer-commission")]
        public async Task<IActionResult> TransferCommission([FromBody] PaymentRequest transferRequest)
        {
            return await _subscriberRepository.TransferCommissionRepos(transferRequest);
        }

        [HttpPost("create-checkout-session")]

        public async Task<IActionResult> CreateCheckoutSession([FromBody] CheckoutSessionRequest request)
        {
            return await _subscriberRepository.CreateCheckoutSessionReps(request);
        }

        /// <summary>
        /// Synchronous, so the request waits on the repository call; the body is read as JSON.
        /// </summary>
        [HttpPost("ProcessPaymentIntentId")]
        public IActionResult ProcessPaymentWithIntentId([FromBody] Subscription_Intent_Request subscription_Intent_Request)
        {
            return _subscriberRepository.ProcessPaymentWithIntentIdRep(subscription_Intent_Request);

        }

        /// <summary>
        /// session_id is read from the query, so api/Subscribers/success?session_id=abc passes
        /// "abc".
        /// </summary>
        [HttpGet("success")]
        public IActionResult Success([FromQuery] string session_id)
        {
            return _subscriberRepository.SuccessRepos(session_id);
        }
        [HttpPost("save-payment")]
        public async Task<IActionResult> SavePayment([FromBody] PaymentCompleteRequest paymentCompleteRequest)
        {
            return await _subscriberRepository.SavePaymentRepos(paymentCompleteRequest);
        }

        /// <summary>
        /// Anonymous, so an operator registration payment can be saved without a signed-in user;
        /// the marketplace variants carry no such attribute.
        /// </summary>
        [AllowAnonymous]
        [HttpPost("save-payment_opregistration")]
        public async Task<IActionResult> SavePaymentregistration([FromBody] Subscription_Request subscription_Request)
        {
            return await _subscriberRepository.SavePaymentregistrationRepos(subscription_Request);
        }
        /// <summary>
        /// Each save-payment variant binds its own request type and calls a matching repository
        /// method.
        /// </summary>
        [HttpPost("save-payment_marketplace")]
        public async Task<IActionResult> SavePaymentmarket([FromBody] Subscription_Requestmarket subscription_Request)
        {
            return await _subscriberRepository.SavePaymentmarketRepos(subscription_Request);
        }
        /// <summary>
        /// Also anonymous, like the operator registration variant.
        /// </summary>
        [AllowAnonymous]
        [HttpPost("save-payment_companyreg")]
        public async Task<IActionResult> SavePaymentcompany([FromBody] Subscription_Requestcompany subscription_Request)
        {
            return await _subscriberRepository.SavePaymentcompanyRepos(subscription_Request);
        }
        /// <summary>
        /// Fleet marketplace payments use their own request type and lack AllowAnonymous.
        /// </summary>
        [HttpPost("save-payment_marketplacefleet")]
        public async Task<IActionResult> SavePaymentmarketfleet([FromBody] Subscription_Requestmarketfleet subscription_Request)
        {
            return await _subscriberRepository.SavePaymentmarketfleetRepos(subscription_Request);
        }
    }
}
