namespace DataLayer.Models.Request.Tutorial
{
    public class Update_Status { }
}
