/*
 * Request bodies for invoices: create and update forms that carry an uploaded file, a component
 * line, a paged list for one user, an inspection's status, and the live-or-test payment switch.
 */
using DataLayer.Models.Request.Paging;
using Microsoft.AspNetCore.Http;

namespace DataLayer.Models.Request.Invoices
{
    public class Invoice_Create
    {
        public int? user_id { get; set; }
        public string invoice_no { get; set; }
        public string vendor_name { get; set; }
        public decimal? amount { get; set; }
        public DateTime? invoice_date { get; set; }
        public IFormFile file { get; set; }
    }

    public class Invoice_Update : Invoice_Create
    {
        /// <summary>
        /// Repeats every create field and adds the id of the invoice to change.
        /// </summary>
        public int invoice_id { get; set; }
    }

    public class Invoice_repaircomponents_Create
    {
        public int invoice_id { get; set; }
        public string component_name { get; set; }
        public int? quantity { get; set; }
        public decimal? price { get; set; }
    }

    /// <summary>
    /// Inherits page_number 1 and page_size 10 as defaults from CompanyRequest.
    /// </summary>
    public class Invoice_Paging : CompanyRequest
    {
        public int user_id { get; set; }
    }

    public class Invoice_Status
    {
        public string InspectionRefId { get; set; }
        public int status { get; set; }
    }

    public class Payment_Keylive
    {
        public int is_live { get; set; }
    }
}
