/*
 * Serves company rows as CompanyResponse projections, always read through Live. Live hides rows
 * whose Isdeleted is 1 and orders the newest id first. Each method opens and disposes its own
 * context. Writes load the live row, change it and save, then answer an anonymous object with
 * status 1 on success, or status 0 and "Company not found." when no live row matches. A
 * soft-deleted company therefore can be neither updated nor deleted again.
 */
using DataLayer.Helpers;
using DataLayer.Models.Request.Company;
using DataLayer.Models.Request.Paging;
using DataLayer.Models.Request.Tutorial;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace Repository.Service
{
    public class CompanyResponse
    {
        public int company_id { get; set; }
        public string company_name { get; set; }
        public string email { get; set; }
        public string phone_number { get; set; }
        public string address { get; set; }
        public int? status { get; set; }
    }

    /// <summary>
    /// Reads and changes the company rows; deleted companies are kept with isdeleted = 1.
    /// </summary>
    public class CompanyService
    {
        /// <summary>
        /// This is an expression rather than a delegate, so EF translates the projection into the
        /// SELECT and reads only these columns.
        /// </summary>
        private static readonly Expression<Func<Companydetail, CompanyResponse>> ToResponse = c => new CompanyResponse
        {
            company_id = c.Id,
            company_name = c.Companyname,
            email = c.Email,
            phone_number = c.Phonenumber,
            address = c.Address,
            status = c.Status
        };

        /// <summary>
        /// Every public method starts here, so the deleted filter is never skipped. The descending
        /// id gives paging a fixed order.
        /// </summary>
        private static IQueryable<Companydetail> Live(gallenex_incheckContext1 context) =>
            context.Companydetails.Where(c => c.Isdeleted != 1).OrderByDescending(c => c.Id);

        private static object Answer(bool found, string done) =>
            found ? new { status = 1, message = done } : new { status = 0, message = "Company not found." };

        public async Task<List<CompanyResponse>> GetCompany()
        {
            using var context = new gallenex_incheckContext1();
            return await Live(context).Select(ToResponse).ToListAsync();
        }

        public async Task<CompanyResponse> GetByCompanyId(Company_Getid company_Getid)
        {
            using var context = new gallenex_incheckContext1();
            // Answers null when the id is unknown or the company is soft-deleted.
            return await Live(context).Where(c => c.Id == company_Getid.company_id).Select(ToResponse).FirstOrDefaultAsync();
        }

        public async Task<object> UpdateCompany(Company_Update company_Update)
        {
            using var context = new gallenex_incheckContext1();
            // The row is loaded tracked through the same context, so the assignments below are
            // saved by SaveChangesAsync.
            var company = await Live(context).FirstOrDefaultAsync(c => c.Id == company_Update.company_id);
            if (company != null)
            {
                company.Companyname = company_Update.company_name;
                company.Email = company_Update.email;
                company.Phonenumber = company_Update.phone_number;
                company.Address = company_Update.address;
                await context.SaveChangesAsync();
            }
            return Answer(company != null, "Company is updated successfully !");
        }

        public async Task<object> UpdateCompanyStatus(Update_Status update_Status)
        {
            using var context = new gallenex_incheckContext1();
            var company = await Live(context).FirstOrDefaultAsync(c => c.Id == update_Status.id);
            if (company != null)
            {
                // The count methods treat status 1 as active and any other value as inactive.
                company.Status = update_Status.status;
                await context.SaveChangesAsync();
            }
            return Answer(company != null, "Status is updated successfully !");
        }

        public async Task<object> Delete(int id)
        {
            using var context = new gallenex_incheckContext1();
            var company = await Live(context).FirstOrDefaultAsync(c => c.Id == id);
            if (company != null)
            {
                // Soft delete: the row stays in the table, but every Live query stops seeing it.
                company.Isdeleted = 1;
                await context.SaveChangesAsync();
            }
            return Answer(company != null, "Company is deleted successfully !");
        }

        public async Task<PaginatedList<CompanyResponse>> GetCompanyPaging(CompanyRequest queryParameters)
        {
            using var context = new gallenex_incheckContext1();
            // Page number and size are passed through unchanged, and the projection runs before
            // paging, so only response columns are read.
            return await Live(context).Select(ToResponse).ToPaginatedListAsync(queryParameters.page_number, queryParameters.page_size);
        }

        public async Task<object> GetActiveCompanyCount()
        {
            using var context = new gallenex_incheckContext1();
            // The count runs in the database over live rows only, with status 1 as the sole active
            // value.
            return new { active_count = await Live(context).CountAsync(c => c.Status == 1) };
        }

        public async Task<object> GetActiveAndInactiveCompanyCounts()
        {
            using var context = new gallenex_incheckContext1();
            // Only the status column of live rows is read, and both counts are made in memory from
            // that one query. For example, statuses 1, 0 and 2 give active 1 and inactive 2.
            var statuses = await Live(context).Select(c => c.Status).ToListAsync();
            return new { active_count = statuses.Count(s => s == 1), inactive_count = statuses.Count(s => s != 1) };
        }
    }
}
