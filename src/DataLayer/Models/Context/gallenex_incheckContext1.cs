/*
 * Entity Framework Core context for a PostgreSQL database, with one set per entity, from course
 * admins and courses to inspections, invoices, repairs, app users and their trips. OnConfiguring
 * falls back to the connection string in AppConfig. OnModelCreating works in four steps: it sets
 * keys, lengths and relationships, then seeds lookup and checklist rows, then runs the partial
 * hook, and last rewrites every table and column name to lower case and puts a UTC converter on
 * every DateTime property. Because that last pass walks the whole model, it also covers anything
 * the partial hook adds.
 */
using AppSettings.AppSetting;
using DataLayer.Models.Master.Course_Admin;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace DataLayer.Models.Context
{
    public partial class gallenex_incheckContext1 : DbContext
    {
        /// <summary>
        /// Takes no options, so the provider and connection string come from OnConfiguring.
        /// </summary>
        public gallenex_incheckContext1()
        {
        }

        public virtual DbSet<Admin> Admins { get; set; }
        public virtual DbSet<ApmotppreferenceCourseadmin> ApmotppreferenceCourseadmins { get; set; }
        public virtual DbSet<Apmincheckotpmaster> ApmincheckOtpmaster { get; set; }
        public virtual DbSet<ApmincheckPasswordreset> ApmincheckPasswordresets { get; set; }
        public virtual DbSet<UserLog> UserLogs { get; set; }
        public virtual DbSet<Courseadmin> Courseadmins { get; set; }
        public virtual DbSet<Coursemaster> Coursemasters { get; set; }
        public virtual DbSet<Commmode> Commmodes { get; set; }
        public virtual DbSet<Coursecategory> Coursecategories { get; set; }
        public virtual DbSet<Coursetype> Coursetypes { get; set; }
        public virtual DbSet<Pricingtype> Pricingtypes { get; set; }
        public virtual DbSet<Module> Modules { get; set; }
        public virtual DbSet<Topic> Topics { get; set; }
        public virtual DbSet<Coursetopic> Coursetopics { get; set; }
        public virtual DbSet<Companydetail> Companydetails { get; set; }
        /// <summary>
        /// Fully qualified types here come from namespaces not named in the usings above.
        /// </summary>
        public virtual DbSet<DataLayer.Models.Master.Tutorial.tutorial> Tutorials { get; set; }
        public virtual DbSet<Inspection> Inspections { get; set; }
        public virtual DbSet<Apminspectionclassification> Apminspectionclassifications { get; set; }
        public virtual DbSet<Apmincheckingcomponentremoved> Apmincheckingcomponentremoveds { get; set; }
        public virtual DbSet<Classificationmodule> Classificationmodules { get; set; }
        public virtual DbSet<Apminspectionclassificationcomponent> Apminspectionclassificationcomponents { get; set; }
        public virtual DbSet<Checklistmaster> Checklistmasters { get; set; }
        public virtual DbSet<Checklistitem> Checklistitems { get; set; }
        public virtual DbSet<Checklistsubitem> Checklistsubitems { get; set; }
        public virtual DbSet<Inspectionsubitem> Inspectionsubitems { get; set; }
        public virtual DbSet<Breakdown> Breakdowns { get; set; }
        public virtual DbSet<DataLayer.Models.Entities.Invoice.Invoicemaster> Invoices { get; set; }
        public virtual DbSet<DataLayer.Models.Entities.Invoice.Invoicecomponent> Invoicecomponents { get; set; }
        public virtual DbSet<DataLayer.Models.Entities.Invoice.Invoicelog> Invoicelogs { get; set; }
        public virtual DbSet<DataLayer.Models.Entities.Invoice.Paymentkey> Paymentkeys { get; set; }
        public virtual DbSet<Repair> Repairs { get; set; }
        public virtual DbSet<Repaircomponent> Repaircomponents { get; set; }
        public virtual DbSet<Repairlog> Repairlogs { get; set; }
        public virtual DbSet<Announcement> Announcements { get; set; }
        public virtual DbSet<DataLayer.Models.Master.User_Master.Caraiuser> Caraiusers { get; set; }
        public virtual DbSet<DataLayer.Models.Master.Vehicle_Master.Vehicle_CreationCarai> Caraivehicles { get; set; }
        public virtual DbSet<DataLayer.Models.Master.Company_Profile.Service_OpManager> Opservicemanagers { get; set; }
        public virtual DbSet<Tripowndriver> Tripowndrivers { get; set; }
        public virtual DbSet<Subscriptionplan> Subscriptionplans { get; set; }
        public virtual DbSet<Plansubscription> Plansubscriptions { get; set; }
        public virtual DbSet<Coursesubscriber> Coursesubscribers { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The guard keeps a provider already set on the builder; otherwise every new context
            // uses Npgsql with AppConfig.ConnectionString.
            if (!optionsBuilder.IsConfigured)
                optionsBuilder.UseNpgsql(AppConfig.ConnectionString);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // EF Core does not find Admid as a key by convention, so the key is named here.
            modelBuilder.Entity<Admin>().HasKey(e => e.Admid);
            modelBuilder.Entity<Courseadmin>(entity =>
            {
                // This table name is already lower case, so the pass at the end leaves it
                // unchanged.
                entity.ToTable("courseadmin").HasKey(e => e.Courseadminid);
                entity.Property(e => e.Courseadminname).HasMaxLength(100);
                // The navigation name Commitype does not match CommModeId by convention, so the
                // foreign key is named here; WithMany() with no argument means Commmode has no
                // collection pointing back.
                entity.HasOne(e => e.Commitype).WithMany().HasForeignKey(e => e.CommModeId);
            });
            modelBuilder.Entity<Coursemaster>(entity =>
            {
                entity.ToTable("coursemaster");
                entity.Property(e => e.Coursename).HasMaxLength(100);
                // Links each course to the Courseadminid key set above; the foreign key is
                // nullable, so the link is optional.
                entity.HasOne(e => e.Courseadmin).WithMany().HasForeignKey(e => e.Courseadminid);
            });
            // Mediafile has no DbSet; this call adds it to the model with table mediafiles and key
            // Fileid.
            modelBuilder.Entity<Mediafile>().ToTable("mediafiles").HasKey(e => e.Fileid);
            // Every query of Coursetopic rows loads their Mediafiles without an Include;
            // IgnoreAutoIncludes() on a query turns that off.
            modelBuilder.Entity<Coursetopic>().Navigation(c => c.Mediafiles).AutoInclude();
            modelBuilder.Entity<Classificationmodule>().HasKey(e => e.ClassificationmoduleId);

            // Migrations write seed rows, which need explicit key values, and editing a seed value
            // changes the next migration. The payment row starts at Islive 0, which means test
            // keys.
            modelBuilder.Entity<DataLayer.Models.Entities.Invoice.Paymentkey>().HasData(
                new DataLayer.Models.Entities.Invoice.Paymentkey { Id = 1, Islive = 0 });
            modelBuilder.Entity<Checklistmaster>().HasData(
                new Checklistmaster { Id = 1, Name = "Cabin" },
                new Checklistmaster { Id = 2, Name = "Running gear" });
            // Each item points at a master above: Instruments under Cabin (1) and Tyres under
            // Running gear (2).
            modelBuilder.Entity<Checklistitem>().HasData(
                new Checklistitem { Id = 1, ChecklistmasterId = 1, Name = "Instruments" },
                new Checklistitem { Id = 2, ChecklistmasterId = 2, Name = "Tyres" });
            // Sub-items 1 and 2 sit under Instruments and sub-item 3 under Tyres.
            modelBuilder.Entity<Checklistsubitem>().HasData(
                new Checklistsubitem { Id = 1, ChecklistitemId = 1, Name = "Odometer reads" },
                new Checklistsubitem { Id = 2, ChecklistitemId = 1, Name = "Warning lamps off" },
                new Checklistsubitem { Id = 3, ChecklistitemId = 2, Name = "Tread depth above 1.5 mm" });
            // Lights sets no Representative, so that column is null for row 2.
            modelBuilder.Entity<Classificationmodule>().HasData(
                new Classificationmodule { ClassificationmoduleId = 1, ModuleName = "Brakes", Representative = "Brake inspector" },
                new Classificationmodule { ClassificationmoduleId = 2, ModuleName = "Lights" });
            // Through ClassificationmoduleId, components 1 and 2 belong to Brakes and component 3
            // to Lights.
            modelBuilder.Entity<Apminspectionclassificationcomponent>().HasData(
                new Apminspectionclassificationcomponent { Id = 1, ClassificationmoduleId = 1, InspectioncompRefid = "BR-01", InspectioncompComp = "Service brake holds the loaded vehicle", Subcategory = "Service brake", InspectioncompMethod = "Road test", Inspectioncomptype = "Mandatory", BenchmarkStd = "Stops within 7 m from 30 km/h" },
                new Apminspectionclassificationcomponent { Id = 2, ClassificationmoduleId = 1, InspectioncompRefid = "BR-02", InspectioncompComp = "Park brake holds on a grade", Subcategory = "Park brake", InspectioncompMethod = "Visual and test", Inspectioncomptype = "Mandatory", BenchmarkStd = "No movement on 12% grade" },
                new Apminspectionclassificationcomponent { Id = 3, ClassificationmoduleId = 2, InspectioncompRefid = "LT-01", InspectioncompComp = "Headlamps work on high and low beam", Subcategory = "Headlamps", InspectioncompMethod = "Visual", Inspectioncomptype = "Mandatory", BenchmarkStd = "Both beams lit and aimed" });

            // Ids 1 to 3 are the values that Courseadmin.CommModeId can point at.
            modelBuilder.Entity<Commmode>().HasData(
                new Commmode { Id = 1, Name = "Email", Isdeleted = 0 },
                new Commmode { Id = 2, Name = "SMS", Isdeleted = 0 },
                new Commmode { Id = 3, Name = "WhatsApp", Isdeleted = 0 });
            // The category, type and pricing Ids seeded here start at 1, so a value of 0 matches
            // none of them.
            modelBuilder.Entity<Coursecategory>().HasData(
                new Coursecategory { Id = 1, Name = "Driver training", Isdeleted = 0 },
                new Coursecategory { Id = 2, Name = "Vehicle safety", Isdeleted = 0 },
                new Coursecategory { Id = 3, Name = "Compliance", Isdeleted = 0 });
            modelBuilder.Entity<Coursetype>().HasData(
                new Coursetype { Id = 1, Name = "Online", Isdeleted = 0 },
                new Coursetype { Id = 2, Name = "Classroom", Isdeleted = 0 });
            modelBuilder.Entity<Pricingtype>().HasData(
                new Pricingtype { Id = 1, Name = "Free", Isdeleted = 0 },
                new Pricingtype { Id = 2, Name = "Paid", Isdeleted = 0 });

            // Runs before the lower-casing pass, so names set in the partial hook are lowered too.
            OnModelCreatingPartial(modelBuilder);

            // Lower-case table and column names, so hand-written SQL needs no quotes.
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // Example: the Admins set gives the table name Admins, which is stored as admins.
                entity.SetTableName(entity.GetTableName().ToLowerInvariant());
                foreach (var property in entity.GetProperties())
                {
                    // Example: Courseadminname becomes column courseadminname, and CommModeId
                    // becomes commmodeid.
                    property.SetColumnName(property.GetColumnName().ToLowerInvariant());
                    // The code writes both DateTime.Now and DateTime.UtcNow; timestamptz takes UTC only.
                    if (property.ClrType == typeof(DateTime) || property.ClrType == typeof(DateTime?))
                        property.SetValueConverter(UtcConverter);
                }
            }
        }

        /// <summary>
        /// On write it calls ToUniversalTime, which treats Local and Unspecified values as local
        /// time and leaves Utc values unchanged; on read it marks the value Utc. Example: 10:00
        /// local at UTC+2 is stored as 08:00 and read back as 08:00 Utc. EF Core never passes the
        /// null values of DateTime? properties to a converter.
        /// </summary>
        private static readonly ValueConverter<DateTime, DateTime> UtcConverter =
            new(v => v.ToUniversalTime(), v => DateTime.SpecifyKind(v, DateTimeKind.Utc));

        /// <summary>
        /// A hook that another partial part of this class may implement; if no part implements it,
        /// the call in OnModelCreating does nothing.
        /// </summary>
        partial void OnModelCreatingPartial(ModelBuilder modelBuilder);
    }
}
