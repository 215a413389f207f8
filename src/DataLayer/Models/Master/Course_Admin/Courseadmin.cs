/*
 * Entity for a course admin, mapped to table courseadmin with key Courseadminid. Course masters
 * point at it, and its lookup Ids refer to the seeded communication mode, category, type and
 * pricing rows.
 */
using DataLayer.Models.Context;

namespace DataLayer.Models.Master.Course_Admin
{
    public class Courseadmin
    {
        public int Courseadminid { get; set; }
        public string Courseadminname { get; set; }
        public string Shortname { get; set; }
        public string Website { get; set; }
        public string Email { get; set; }
        public string BillingUsername { get; set; }
        public string Phonenumber { get; set; }
        /// <summary>
        /// Foreign key of Commitype, wired in the context because the navigation name does not
        /// match it; it is nullable, so a row may have no mode.
        /// </summary>
        public int? CommModeId { get; set; }
        public string Instansrc { get; set; }
        public string Address { get; set; }
        public int? CourseCategoryId { get; set; }
        public int? CourseTypeId { get; set; }
        public int? Tabcount { get; set; }
        public int? Studentscount { get; set; }
        public int? PricingTypeId { get; set; }
        public decimal? BillingAmount { get; set; }
        public string PocName { get; set; }
        public string WhatsappNumber { get; set; }
        public int? Status { get; set; }
        public string Releasestatus { get; set; }
        public DateTime? Createddate { get; set; }
        public int? Createdby { get; set; }
        public int? Isdeleted { get; set; }
        public string Logo { get; set; }

        public Commmode Commitype { get; set; }
        /// <summary>
        /// The context does not configure these three, so EF Core pairs each by convention with the
        /// property named after it plus Id, such as CourseCategoryId.
        /// </summary>
        public Coursecategory CourseCategory { get; set; }
        public Coursetype CourseType { get; set; }
        public Pricingtype PricingType { get; set; }
    }
}
