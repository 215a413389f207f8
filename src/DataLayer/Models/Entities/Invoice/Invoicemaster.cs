/*
 * Entity classes for invoices, their component lines, a log of actions per invoice, and the
 * payment-mode row. The context maps them as Invoices, Invoicecomponents, Invoicelogs and
 * Paymentkeys, and seeds the Paymentkey row with Id 1 in test mode.
 */
namespace DataLayer.Models.Entities.Invoice
{
    public class Invoicemaster
    {
        public int Id { get; set; }
        public int? Userid { get; set; }
        public string Invoiceno { get; set; }
        public string Vendorname { get; set; }
        public decimal? Amount { get; set; }
        public DateTime? Invoicedate { get; set; }
        public string Filepath { get; set; }
        public int? Isdeleted { get; set; }
        public DateTime? Createddate { get; set; }
    }

    public class Invoicecomponent
    {
        public int Id { get; set; }
        /// <summary>
        /// Holds an Invoicemaster Id by value only; with no navigation property, EF Core builds no
        /// foreign key for it.
        /// </summary>
        public int Invoiceid { get; set; }
        public string Componentname { get; set; }
        public int? Quantity { get; set; }
        public decimal? Price { get; set; }
    }

    public class Invoicelog
    {
        public int Id { get; set; }
        public int Invoiceid { get; set; }
        public string Action { get; set; }
        public DateTime? Createddate { get; set; }
    }

    /// <summary>The one stored payment-mode setting: 1 live keys, 0 test keys.</summary>
    public class Paymentkey
    {
        public int Id { get; set; }
        public int Islive { get; set; }
        public DateTime? Updateddate { get; set; }
    }
}
