/*
 * Declares one empty request class with no members.
 */
namespace DataLayer.Models.Request.Fleet_manager
{
    public class UpdateTermConditionRequestfleet { }
}
