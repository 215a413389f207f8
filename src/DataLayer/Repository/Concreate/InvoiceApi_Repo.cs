/*
 * Reads and writes invoices, their repair components and an action log through Dapper on one
 * shared connection. Creating, updating (from MediaHandler) and deleting an invoice each add a log
 * row after the invoice write. Reads through Invoice or Page skip rows with isdeleted = 1.
 * Payment_KeyRepo sets and reads the live flag of the payment keys table.
 */
using Dapper;
using DataLayer.Helpers;
using DataLayer.Models.Child.Invoice;
using DataLayer.Models.Entities.Invoice;
using DataLayer.Models.Request.Invoices;
using DataLayer.Models.Request.Paging;
using DataLayer.Models.ViewModel;

namespace DataLayer.Repository.Concreate
{
    /// <summary>
    /// Invoices with their repair components and a log of what was done to each; deleted invoices are kept with isdeleted = 1.
    /// </summary>
    public class InvoiceApi_Repo
    {
        private readonly DBConnection _dbcon;

        public InvoiceApi_Repo(DBConnection dbcon) => _dbcon = dbcon;

        private static GeneralExecutionResponse NotFound(string what) => new() { status = 0, Message = what + " not found." };

        /// <summary>
        /// Internal so other repositories in the assembly, such as MediaHandler, can add log rows;
        /// action is free text such as created or deleted.
        /// </summary>
        internal Task Log(int invoiceId, string action) => _dbcon.Connection.ExecuteAsync(
            "INSERT INTO invoicelogs (invoiceid, action, createddate) VALUES (@invoiceId, @action, now())", new { invoiceId, action });

        public async Task<GeneralExecutionResponse> CreateInvoice(Invoice_Create invoice_Create)
        {
            // A blank number is refused before any file is saved, so a refused request leaves
            // nothing on disk.
            if (string.IsNullOrWhiteSpace(invoice_Create.invoice_no))
                return new GeneralExecutionResponse { status = 0, Message = "Invoice number is required." };
            var filePath = invoice_Create.file == null ? null : await WebRootFiles.SaveAsync(invoice_Create.file, "Invoice", "invoice");
            // RETURNING id lets ExecuteScalar hand back the new row's id for the log and the
            // response.
            var id = await _dbcon.Connection.ExecuteScalarAsync<int>(
                "INSERT INTO invoices (userid, invoiceno, vendorname, amount, invoicedate, filepath, isdeleted, createddate) " +
                "VALUES (@user_id, @invoice_no, @vendor_name, @amount, @invoice_date, @filePath, 0, now()) RETURNING id",
                new { invoice_Create.user_id, invoice_Create.invoice_no, invoice_Create.vendor_name, invoice_Create.amount, invoice_Create.invoice_date, filePath });
            await Log(id, "created");
            return new GeneralExecutionResponse { status = 1, Message = "Invoice created successfully.", Data = id };
        }

        public async Task<GeneralExecutionResponse> create_compoent(List<Invoice_repaircomponents_Create> components)
        {
            // Distinct ids are counted against live invoices: components for invoices 4, 4 and 7
            // give [4, 7], so the count must be 2.
            var invoiceIds = components.Select(c => c.invoice_id).Distinct().ToArray();
            var known = await _dbcon.Connection.ExecuteScalarAsync<int>(
                "SELECT count(*) FROM invoices WHERE id = ANY(@invoiceIds) AND isdeleted = 0", new { invoiceIds });
            // An empty list also answers not found, and one unknown or deleted invoice rejects the
            // whole batch before any insert.
            if (components.Count == 0 || known != invoiceIds.Length)
                return NotFound("Invoice");
            // Given the list, Dapper runs the INSERT once for each component, matching properties
            // to parameters by name.
            await _dbcon.Connection.ExecuteAsync(
                "INSERT INTO invoicecomponents (invoiceid, componentname, quantity, price) VALUES (@invoice_id, @component_name, @quantity, @price)", components);
            return new GeneralExecutionResponse { status = 1, Message = $"{components.Count} component(s) added." };
        }

        public async Task<GeneralExecutionResponse> GetByIdRepairComponent(int id)
        {
            var component = await _dbcon.Connection.QuerySingleOrDefaultAsync<Invoicecomponent>("SELECT * FROM invoicecomponents WHERE id = @id", new { id });
            return component == null ? NotFound("Component") : new GeneralExecutionResponse { status = 1, Message = "Success", Data = component };
        }

        /// <summary>
        /// condition is joined into the SQL text, so callers pass fixed fragments and supply the
        /// values as parameters, as both callers here do.
        /// </summary>
        private async Task<GeneralExecutionResponse> Invoice(string condition, object values)
        {
            var invoice = await _dbcon.Connection.QuerySingleOrDefaultAsync<Invoicemaster>(
                "SELECT * FROM invoices WHERE isdeleted = 0 AND " + condition, values);
            if (invoice == null)
                return NotFound("Invoice");
            // Components are fetched by the found invoice's Id and ordered by id; Data is an
            // anonymous object holding the invoice and its components.
            var components = await _dbcon.Connection.QueryAsync<Invoicecomponent>(
                "SELECT * FROM invoicecomponents WHERE invoiceid = @Id ORDER BY id", new { invoice.Id });
            return new GeneralExecutionResponse { status = 1, Message = "Success", Data = new { invoice, components } };
        }

        public Task<GeneralExecutionResponse> GetByInvoiceId(int invoice_id) => Invoice("id = @invoice_id", new { invoice_id });

        public Task<GeneralExecutionResponse> GetByInvoiceUserId(int invoice_id, int user_id) =>
            Invoice("id = @invoice_id AND userid = @user_id", new { invoice_id, user_id });

        public async Task<GeneralExecutionResponse> Delete(int id)
        {
            // Because of the isdeleted = 0 test, a second delete affects no rows, answers not
            // found and adds no second log row.
            if (await _dbcon.Connection.ExecuteAsync("UPDATE invoices SET isdeleted = 1 WHERE id = @id AND isdeleted = 0", new { id }) == 0)
                return NotFound("Invoice");
            await Log(id, "deleted");
            return new GeneralExecutionResponse { status = 1, Message = "Invoice deleted successfully." };
        }

        private async Task<PaginatedList<Invoicemaster>> Page(CompanyRequest page, int? user_id)
        {
            // A null user_id switches off the user filter, so one WHERE clause serves both the
            // all-invoices page and the per-user page, and the count uses it too.
            const string where = " FROM invoices WHERE isdeleted = 0 AND (@user_id IS NULL OR userid = @user_id)";
            // Page numbers below 1 become 1; with page_size 10 and page 3, skip is 20 and the
            // query returns rows 21 to 30 by descending id.
            var page_number = Math.Max(page.page_number, 1);
            var values = new { user_id, size = page.page_size, skip = (page_number - 1) * page.page_size };
            return new PaginatedList<Invoicemaster>
            {
                Items = (await _dbcon.Connection.QueryAsync<Invoicemaster>("SELECT *" + where + " ORDER BY id DESC LIMIT @size OFFSET @skip", values)).ToList(),
                total_count = await _dbcon.Connection.ExecuteScalarAsync<int>("SELECT count(*)" + where, values),
                page_number = page_number,
                page_size = page.page_size
            };
        }

        public Task<PaginatedList<Invoicemaster>> GetByInvoiceIdPaging(CompanyRequest queryParameters) => Page(queryParameters, null);

        public Task<PaginatedList<Invoicemaster>> GetByUserInvoiceIdPaging(Invoice_Paging queryParameters) => Page(queryParameters, queryParameters.user_id);

        public async Task<Invoice_Log> GetInvoiceLogId(int invoiceid)
        {
            var logs = (await _dbcon.Connection.QueryAsync<Invoicelog>(
                "SELECT * FROM invoicelogs WHERE invoiceid = @invoiceid ORDER BY id", new { invoiceid })).ToList();
            // No log rows gives null rather than an empty Invoice_Log; logs of deleted invoices
            // are still returned.
            return logs.Count == 0 ? null : new Invoice_Log { invoice_id = invoiceid, logs = logs };
        }
    }

    public class Payment_KeyRepo
    {
        private readonly DBConnection _dbcon;

        public Payment_KeyRepo(DBConnection dbcon) => _dbcon = dbcon;

        public async Task<GeneralExecutionResponse> UpdatePaymentLive(Payment_Keylive payment_Keylive)
        {
            // The UPDATE has no WHERE clause, so it sets the flag on every row of the table.
            await _dbcon.Connection.ExecuteAsync("UPDATE paymentkeys SET islive = @is_live, updateddate = now()", new { payment_Keylive.is_live });
            // Any value other than 1 is reported as test keys.
            return new GeneralExecutionResponse { status = 1, Message = payment_Keylive.is_live == 1 ? "Live payment keys in use." : "Test payment keys in use." };
        }

        /// <summary>
        /// LIMIT 1 without ORDER BY takes whichever row the database returns first.
        /// </summary>
        public async Task<GeneralExecutionResponse> GetPaymentKeylive() => new()
        {
            status = 1, Message = "Success", Data = new { is_live = await _dbcon.Connection.ExecuteScalarAsync<int>("SELECT islive FROM paymentkeys LIMIT 1") }
        };
    }
}
