/*
 * Pages an EF Core query by counting every row and then fetching one page with Skip and Take.
 * These run as two separate queries. It returns the page's rows together with the page number,
 * page size and total count.
 */
using Microsoft.EntityFrameworkCore;

namespace DataLayer.Helpers
{
    /// <summary>
    /// One page of a query's rows, with where the page stands in the whole.
    /// </summary>
    public class PaginatedList<T>
    {
        public List<T> Items { get; set; }
        public int page_number { get; set; }
        public int page_size { get; set; }
        public int total_count { get; set; }
    }

    public static class PaginatedListExtensions
    {
        public static async Task<PaginatedList<T>> ToPaginatedListAsync<T>(this IQueryable<T> source, int page_number, int page_size)
        {
            // A page number below 1 becomes 1. Worked example: page 3 with size 20 skips 40 rows
            // and takes 20.
            page_number = Math.Max(page_number, 1);
            return new PaginatedList<T>
            {
                total_count = await source.CountAsync(),
                Items = await source.Skip((page_number - 1) * page_size).Take(page_size).ToListAsync(),
                page_number = page_number,
                page_size = page_size
            };
        }
    }
}
