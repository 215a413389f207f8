/*
 * Lookup tables for course settings: communication modes, categories, course types and pricing
 * types, each with an id, a name and a nullable delete flag. Company details are also kept here.
 */
namespace DataLayer.Models.Context
{
    public class Commmode
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? Isdeleted { get; set; }
    }

    public class Coursecategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? Isdeleted { get; set; }
    }

    public class Coursetype
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? Isdeleted { get; set; }
    }

    public class Pricingtype
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? Isdeleted { get; set; }
    }

    public class Companydetail
    {
        public int Id { get; set; }
        /// <summary>
        /// Nullable, so a company may exist without a course admin.
        /// </summary>
        public int? CourseadminId { get; set; }
        public string Companyname { get; set; }
        public string Email { get; set; }
        public string Phonenumber { get; set; }
        public string Address { get; set; }
        public int? Status { get; set; }
        public int? Isdeleted { get; set; }
        public DateTime? Createddate { get; set; }
    }
}
