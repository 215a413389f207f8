namespace DataLayer.Models.Master.Company_Profile
{
    /// <summary>The service manager that an app user names for their vehicle.</summary>
    public class Service_OpManager
    {
        public int Id { get; set; }
        public int Userid { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Phoneno { get; set; }
        public DateTime? Createddate { get; set; }
    }
}
