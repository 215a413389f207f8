/*
 * Stores tutorials, each with an image kept under the web root through WebRootFiles. Every read
 * and change goes through Live, which hides rows whose Isdeleted is 1 and orders the newest id
 * first, so soft-deleted tutorials behave as missing. Creating answers the new id and updating
 * answers 1. A failed create or update answers 0, and a delete of a missing tutorial answers null.
 */
using DataLayer.Helpers;
using DataLayer.Models.Master.Tutorial;
using DataLayer.Models.Request.Paging;
using DataLayer.Models.Request.Tutorial;
using Microsoft.EntityFrameworkCore;

namespace Repository.Tutorial_
{
    /// <summary>
    /// Tutorials with their image under the web root (Admin/Tutorial); deleted ones are kept with isdeleted = 1.
    /// </summary>
    public static class TutorialRepo
    {
        private static IQueryable<tutorial> Live(gallenex_incheckContext1 context) =>
            context.Tutorials.Where(t => t.Isdeleted != 1).OrderByDescending(t => t.Id);

        public static async Task<int> Createtutorialasync(Tutorial_Request request)
        {
            // A tutorial needs an image. Without one, nothing is written and the answer is 0.
            if (request.image == null)
                return 0;
            using var context = new gallenex_incheckContext1();
            var tutorial = new tutorial
            {
                Tutorialname = request.tutorial_name,
                Description = request.description,
                Imagepath = await WebRootFiles.SaveAsync(request.image, "Tutorial", "tutorial"),
                Status = 1,
                Isdeleted = 0,
                Createddate = DateTime.UtcNow
            };
            context.Tutorials.Add(tutorial);
            await context.SaveChangesAsync();
            // The id is filled in by the save, so it is read afterwards.
            return tutorial.Id;
        }

        public static async Task<IEnumerable<tutorial>> GettutorialsAsync()
        {
            using var context = new gallenex_incheckContext1();
            return await Live(context).ToListAsync();
        }

        public static async Task<tutorial> GettutorialsByAsync(TutorialId tutorialId)
        {
            using var context = new gallenex_incheckContext1();
            return await Live(context).FirstOrDefaultAsync(t => t.Id == tutorialId.id);
        }

        public static async Task<int> UpdatetAsync(Tutorial_Update update)
        {
            using var context = new gallenex_incheckContext1();
            var tutorial = await Live(context).FirstOrDefaultAsync(t => t.Id == update.id);
            if (tutorial == null)
                return 0;
            tutorial.Tutorialname = update.tutorial_name;
            tutorial.Description = update.description;
            // Without a new image, the old file and path stay as they are. With one, the old file
            // is removed and the new path is stored.
            if (update.image != null)
            {
                WebRootFiles.Delete(tutorial.Imagepath);
                tutorial.Imagepath = await WebRootFiles.SaveAsync(update.image, "Tutorial", "tutorial");
            }
            await context.SaveChangesAsync();
            // Answers 1 even when the values were unchanged.
            return 1;
        }

        public static async Task<int> UpdateTutorialStatus(Update_Status update_Status)
        {
            using var context = new gallenex_incheckContext1();
            var tutorial = await Live(context).FirstOrDefaultAsync(t => t.Id == update_Status.id);
            if (tutorial == null)
                return 0;
            // The status is stored as given, and Live does not filter on it, so an inactive
            // tutorial is still listed.
            tutorial.Status = update_Status.status;
            await context.SaveChangesAsync();
            return 1;
        }

        public static async Task<IEnumerable<tutorial>> DeletetutorialAsync(int id)
        {
            using var context = new gallenex_incheckContext1();
            var tutorial = await Live(context).FirstOrDefaultAsync(t => t.Id == id);
            if (tutorial == null)
                return null;
            tutorial.Isdeleted = 1;
            await context.SaveChangesAsync();
            // The list is read again on the same context after the save, so the deleted tutorial
            // is already gone from it.
            return await Live(context).ToListAsync();
        }

        public static async Task<PaginatedList<tutorial>> GetTutorialPagedAsync(CompanyRequest queryParameters)
        {
            using var context = new gallenex_incheckContext1();
            // The page parameters come from CompanyRequest, and paging relies on the fixed order
            // that Live sets.
            return await Live(context).ToPaginatedListAsync(queryParameters.page_number, queryParameters.page_size);
        }
    }
}
