/*
 * Gives the subscribers controller its SubscriberRepository through constructor injection, for its
 * actions to call.
 */
using BusinessRepository.Repository.Courses;

namespace Controller.Controllers.Course
{
    public partial class SubscribersController
    {
        private readonly SubscriberRepository _subscriberRepository;

        public SubscribersController(SubscriberRepository subscriberRepository)
        {
            _subscriberRepository = subscriberRepository;
        }
    }
}
