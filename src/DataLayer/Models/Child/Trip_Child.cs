/*
 * Declares two classes with no members, each in its own namespace.
 */
namespace DataLayer.Models.Child.User
{
    public class User_Creation { }
}

namespace DataLayer.Models.Child.Logs
{
    public class Trip_Logs { }
}
