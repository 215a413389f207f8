namespace DataLayer.Models.Context
{
    /// <summary>A subscription plan for owner-operators, companies and the market place; status 1 is on offer.</summary>
    public class Subscriptionplan
    {
        public int Id { get; set; }
        public string Planname { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
        public decimal Discountpercent { get; set; }
        public int Durationdays { get; set; }
        public int Status { get; set; }
        public int Isdeleted { get; set; }
        public DateTime? Createddate { get; set; }
    }

    /// <summary>A paid plan: source is opregistration, marketplace, companyreg or marketplacefleet.</summary>
    public class Plansubscription
    {
        public int Id { get; set; }
        public int Userid { get; set; }
        public int Planid { get; set; }
        public string Source { get; set; }
        public decimal Amount { get; set; }
        public string Paymentintentid { get; set; }
        public DateTime? Startdate { get; set; }
        public DateTime? Enddate { get; set; }
    }

    /// <summary>An app user's paid course of a course admin; deleted rows are kept with isdeleted = 1.</summary>
    public class Coursesubscriber
    {
        public int Id { get; set; }
        public int Userid { get; set; }
        public int Courseadminid { get; set; }
        public int Courseid { get; set; }
        public decimal Amount { get; set; }
        public string Paymentintentid { get; set; }
        public string Domainid { get; set; }
        public int Isdeleted { get; set; }
        public int? Deletedby { get; set; }
        public DateTime? Createddate { get; set; }
    }
}
