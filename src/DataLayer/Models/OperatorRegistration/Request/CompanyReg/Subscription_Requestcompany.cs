/*
 * Company-registration variant of Subscription_Request that adds no members of its own.
 */
using DataLayer.Models.OperatorRegistration.Request.MarketPlace;

namespace DataLayer.Models.OperatorRegistration.Request.CompanyReg
{
    public class Subscription_Requestcompany : Subscription_Request
    {
    }
}
