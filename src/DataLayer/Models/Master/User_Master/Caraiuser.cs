namespace DataLayer.Models.Master.User_Master
{
    /// <summary>An app user: an owner-driver who signs in on the mobile app.</summary>
    public class Caraiuser
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Phoneno { get; set; }
        public string Usertype { get; set; }
        public string Licenceno { get; set; }
        public string Profileimage { get; set; }
        public int Isdeleted { get; set; }
        public DateTime? Createddate { get; set; }
    }
}
