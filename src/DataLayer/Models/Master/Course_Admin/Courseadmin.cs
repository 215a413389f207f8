namespace DataLayer.Models.Master.Course_Admin
{
    public class Courseadmin
    {
        public int Courseadminid { get; set; }
    }
}
