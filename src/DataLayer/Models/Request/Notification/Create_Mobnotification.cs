namespace DataLayer.Models.Request.Notification
{
    public class Create_Mobnotification { }
}
