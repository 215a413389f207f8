using Microsoft.EntityFrameworkCore;

namespace DataLayer.Models.Context
{
    /// <summary>
    /// The context that the migrations in src/Migrations name; it maps no entities.
    /// </summary>
    public class TruckDbContext : DbContext
    {
    }
}
