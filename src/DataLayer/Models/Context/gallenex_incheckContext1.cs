using AppSettings.AppSetting;
using Microsoft.EntityFrameworkCore;

namespace DataLayer.Models.Context
{
    public partial class gallenex_incheckContext1 : DbContext
    {
        public gallenex_incheckContext1()
        {
        }

        public virtual DbSet<Admin> Admins { get; set; }
        public virtual DbSet<ApmotppreferenceCourseadmin> ApmotppreferenceCourseadmins { get; set; }
        public virtual DbSet<Apmincheckotpmaster> ApmincheckOtpmaster { get; set; }
        public virtual DbSet<ApmincheckPasswordreset> ApmincheckPasswordresets { get; set; }
        public virtual DbSet<UserLog> UserLogs { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            if (!optionsBuilder.IsConfigured)
                optionsBuilder.UseNpgsql(AppConfig.ConnectionString);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Admin>().HasKey(e => e.Admid);

            OnModelCreatingPartial(modelBuilder);

            // Lower-case table and column names, so hand-written SQL needs no quotes.
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                entity.SetTableName(entity.GetTableName().ToLowerInvariant());
                foreach (var property in entity.GetProperties())
                    property.SetColumnName(property.GetColumnName().ToLowerInvariant());
            }
        }

        partial void OnModelCreatingPartial(ModelBuilder modelBuilder);
    }
}
