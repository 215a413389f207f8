/*
 * Stores breakdown reports against inspections through Dapper on the shared connection, and
 * refuses a report whose inspection reference matches no inspection.
 */
using Dapper;
using DataLayer.Data;
using DataLayer.Models.Request.Repair;
using DataLayer.Models.ViewModel;

namespace DataLayer.Repository.Concreate
{
    public class Brekdown_Repo
    {
        private readonly DBConnection _dbcon;

        public Brekdown_Repo(DBConnection dbcon) => _dbcon = dbcon;

        /// <summary>Records a breakdown reported during an inspection; answers its id.</summary>
        public async Task<GeneralExecutionResponse> CreateBreakDown(Breakdown_Create breakdown_Create)
        {
            // INSERT ... SELECT ... WHERE EXISTS inserts nothing when the reference is unknown, so
            // RETURNING yields no row and the nullable int comes back null instead of throwing.
            var id = await _dbcon.Connection.QuerySingleOrDefaultAsync<int?>(
                "INSERT INTO breakdowns (inspectionrefid, description, location, createddate) " +
                "SELECT @refId, @description, @location, now() WHERE EXISTS (SELECT 1 FROM inspections WHERE inspectionrefid = @refId) RETURNING id",
                new { refId = breakdown_Create.inspection_refid, breakdown_Create.description, breakdown_Create.location });
            // Null maps to status 0; otherwise the new breakdown id goes out as Data.
            return id == null
                ? new GeneralExecutionResponse { status = 0, Message = "Inspection not found." }
                : new GeneralExecutionResponse { status = 1, Message = "Breakdown reported.", Data = id };
        }
    }
}
