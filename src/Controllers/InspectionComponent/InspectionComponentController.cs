/*
 * Lists inspection classification modules with their components for one inspection, leaving out
 * components recorded as removed for it. The inspection and its removed-component rows are loaded
 * together, and every module is loaded with all its components; filtering, ordering and the totals
 * are done in memory. An unknown reference still gets every module and component, with capacity
 * shown as '-'.
 */
using DataLayer.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Controller.Controllers.InspectionComponent
{
    [Route("api/[controller]")]
    [ApiController]
    public class InspectionComponentController : ControllerBase
    {
        /// <summary>
        /// Returns the modules ordered by id. Each holds its non-removed components ordered by
        /// component reference, plus a count of them, and the response also has the total across
        /// modules. kps_point is always 1 and selected and needs_image are always false; these are
        /// fixed values, not read from the database.
        /// </summary>
        [HttpGet]
        [Route("get_inspection_components")]
        public async Task<IActionResult> GetInspectionComponents([FromQuery] string inspection_Refid)
        {
            // A blank or whitespace reference returns 400 before any query runs.
            if (string.IsNullOrWhiteSpace(inspection_Refid))
                return BadRequest("inspection_refid is required.");

            try
            {
                using var contextmaster = new gallenex_incheckContext1();

                // 🔹 Fetch inspection with related classification and fetch removed components
                var inspection = await contextmaster.Inspections
                    .Include(i => i.InspectionClassification)
                    .Include(i => i.Apmincheckingcomponentremoveds) // <-- fetch directly
                    .FirstOrDefaultAsync(i => i.InspectionRefid == inspection_Refid);

                // Extract removed component IDs from the included entity
                var removedIds = inspection?.Apmincheckingcomponentremoveds?
                                     .Where(r => !string.IsNullOrEmpty(r.Checkingcompid))
                                     .Select(r => r.Checkingcompid)
                                     .ToList() ?? new List<string>();

                // 🔹 Fetch all classification modules and their components
                var classificationModules = await contextmaster.Classificationmodules
                    .Include(cm => cm.Apminspectionclassificationcomponents)
                    .OrderBy(cm => cm.ClassificationmoduleId)
                    .ToListAsync();

                // 🔹 Build module-component response
                var response = classificationModules.Select(module => new
                {
                    module_id = module.ClassificationmoduleId,
                    module_name = module.ModuleName,
                    representative = module.Representative ?? "-",
                    capacity = inspection?.Capacity ?? "-",
                    components = module.Apminspectionclassificationcomponents
                        .Where(ac => string.IsNullOrEmpty(inspection_Refid) || !removedIds.Contains(ac.InspectioncompRefid))
                        .OrderBy(ac => ac.InspectioncompRefid)
                        .Select(ac => new
                        {
                            component_id = ac.InspectioncompRefid,
                            guideline = ac.InspectioncompComp,
                            subcategory = ac.Subcategory,
                            method = ac.InspectioncompMethod,
                            type = ac.Inspectioncomptype,
                            benchmark = ac.BenchmarkStd,
                            kps_point = 1,
                            selected = false,
                            needs_image = false
                        }).ToList(),
                    component_count = module.Apminspectionclassificationcomponents
                        .Count(ac => string.IsNullOrEmpty(inspection_Refid) || !removedIds.Contains(ac.InspectioncompRefid))
                })
                .ToList();

                // The total is the sum of the per-module counts, which use the same removed-id
                // filter as the component lists, so it equals the number of components returned.
                var totalComponentCount = response.Sum(m => m.component_count);

                // When no inspection matches, inspection_id repeats the requested reference.
                return Ok(new
                {
                    inspection_id = inspection?.InspectionRefid ?? inspection_Refid,
                    total_component = totalComponentCount,
                    modules = response
                });
            }
            catch (Exception ex)
            {
                // Exceptions return a 500 with the message as plain text.
                return StatusCode(500, $"Internal server error: {ex.Message}");
            }
        }

    }
}
