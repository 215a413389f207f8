/*
 * Pairs an invoice id with the list of its log entries.
 */
using DataLayer.Models.Entities.Invoice;

namespace DataLayer.Models.Child.Invoice
{
    public class Invoice_Log
    {
        public int invoice_id { get; set; }
        public List<Invoicelog> logs { get; set; }
    }
}
