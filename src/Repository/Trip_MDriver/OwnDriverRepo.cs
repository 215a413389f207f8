/*
 * Handles owner-driver data: trips, vehicles, service managers and the app users themselves. Most
 * calls first use LiveUser to check that the user exists and is not deleted. Each call then opens
 * its own context, changes tracked rows and saves. Trip status is text: Created on insert, then
 * Started and Completed through ChangeTrip, and the dashboard counts those three values. Images go
 * under the web root through WebRootFiles, and a new upload replaces the old file.
 */
using DataLayer.Helpers;
using DataLayer.Models.Master.Company_Profile;
using DataLayer.Models.Master.User_Master;
using DataLayer.Models.Master.Vehicle_Master;
using DataLayer.Models.Request.Carai_UserReq;
using DataLayer.Models.Request.Carai_vehicleReq;
using DataLayer.Models.Request.Trip;
using DataLayer.Models.Request.User;
using DataLayer.Models.Response.OwnDriver_res;
using DataLayer.Models.Response.Trip;
using Microsoft.EntityFrameworkCore;

namespace Repository.Trip_MDriver
{
    /// <summary>
    /// Trips, vehicles and service managers of app users (owner-drivers). Writes answer the number of rows
    /// changed, or the new id, and 0 when the user, trip or record is not there.
    /// </summary>
    public static class OwnDriverRepo
    {
        /// <summary>
        /// Only users whose Isdeleted is exactly 0 count. The caller's context is used, so a change
        /// to the returned user is tracked and saved by that context.
        /// </summary>
        private static Task<Caraiuser> LiveUser(gallenex_incheckContext1 context, int userId) =>
            context.Caraiusers.FirstOrDefaultAsync(u => u.Id == userId && u.Isdeleted == 0);

        public static async Task<int> Createtrip(Trip_CreatedOwn trip_CreatedOwn)
        {
            using var context = new gallenex_incheckContext1();
            // An unknown or deleted user gives 0 before anything is added.
            if (await LiveUser(context, trip_CreatedOwn.user_id) == null)
                return 0;
            var trip = new Tripowndriver
            {
                Userid = trip_CreatedOwn.user_id,
                Vehicleid = trip_CreatedOwn.vehicle_id,
                Source = trip_CreatedOwn.source,
                Destination = trip_CreatedOwn.destination,
                Status = "Created",
                Createddate = DateTime.UtcNow
            };
            context.Tripowndrivers.Add(trip);
            await context.SaveChangesAsync();
            // The id is filled in by SaveChangesAsync from the database, so it is read only after
            // saving.
            return trip.Id;
        }

        public static async Task<int> Create_ServiceManager(ServiceManager_Creation serviceManager_Creation)
        {
            using var context = new gallenex_incheckContext1();
            if (await LiveUser(context, serviceManager_Creation.user_id) == null)
                return 0;
            context.Opservicemanagers.Add(new Service_OpManager
            {
                Userid = serviceManager_Creation.user_id,
                Name = serviceManager_Creation.name,
                Email = serviceManager_Creation.email,
                Phoneno = serviceManager_Creation.phone_no,
                Createddate = DateTime.UtcNow
            });
            // This answers the number of rows saved (1 for this single insert), not the new
            // manager's id.
            return await context.SaveChangesAsync();
        }

        public static async Task<TripDriverResponseDto> driverdashboard(int id)
        {
            using var context = new gallenex_incheckContext1();
            if (await LiveUser(context, id) == null)
                return null;
            // Only the status column is read, and the counting happens in memory. A trip with any
            // other status text counts only in total_trips. For example, Created, Started,
            // Started, Completed gives 4 total, 1 created, 2 started and 1 completed.
            var statuses = await context.Tripowndrivers.Where(t => t.Userid == id).Select(t => t.Status).ToListAsync();
            return new TripDriverResponseDto
            {
                user_id = id,
                total_trips = statuses.Count,
                created_trips = statuses.Count(s => s == "Created"),
                started_trips = statuses.Count(s => s == "Started"),
                completed_trips = statuses.Count(s => s == "Completed")
            };
        }

        /// <summary>
        /// A null start_date means the current UTC time. The trip is changed whatever its current
        /// status is.
        /// </summary>
        public static Task<int> UpdatedriverStart(Trip_StartEnd trip_StartEnd) =>
            ChangeTrip(trip_StartEnd.trip_id, t => { t.Status = "Started"; t.Startdate = trip_StartEnd.start_date ?? DateTime.UtcNow; });

        /// <summary>
        /// A null end_date means the current UTC time. The status becomes Completed whatever it was
        /// before.
        /// </summary>
        public static Task<int> UpdatedriverEnd(Trip_Enddate trip_Enddate) =>
            ChangeTrip(trip_Enddate.trip_id, t => { t.Status = "Completed"; t.Enddate = trip_Enddate.end_date ?? DateTime.UtcNow; });

        /// <summary>
        /// Shared by start and end. It finds the trip by id alone, applies the change and answers
        /// the number of rows saved, or 0 for an unknown trip.
        /// </summary>
        private static async Task<int> ChangeTrip(int tripId, Action<Tripowndriver> change)
        {
            using var context = new gallenex_incheckContext1();
            var trip = await context.Tripowndrivers.FirstOrDefaultAsync(t => t.Id == tripId);
            if (trip == null)
                return 0;
            // The trip is tracked by this context, so the change made by the callback is picked up
            // by the save below.
            change(trip);
            return await context.SaveChangesAsync();
        }

        public static async Task<DashBoardResponse> GettripallAsync(int userid)
        {
            using var context = new gallenex_incheckContext1();
            if (await LiveUser(context, userid) == null)
                return null;
            return new DashBoardResponse
            {
                user_id = userid,
                trips = await context.Tripowndrivers.Where(t => t.Userid == userid).OrderByDescending(t => t.Id).ToListAsync()
            };
        }

        public static async Task<int> Updateservice(ServiceManager_Update manager_Update)
        {
            using var context = new gallenex_incheckContext1();
            // The manager is looked up by its own id, not by the owning user.
            var manager = await context.Opservicemanagers.FirstOrDefaultAsync(m => m.Id == manager_Update.id);
            if (manager == null)
                return 0;
            manager.Name = manager_Update.name;
            manager.Email = manager_Update.email;
            manager.Phoneno = manager_Update.phone_no;
            return await context.SaveChangesAsync();
        }

        public static async Task<int> Updatecaraiuser(Update_CaraiUser update_CaraiUser)
        {
            using var context = new gallenex_incheckContext1();
            var user = await LiveUser(context, update_CaraiUser.user_id);
            if (user == null)
                return 0;
            // The ?? operator keeps the stored value when a field is omitted, so a null cannot
            // clear the name, phone or licence.
            user.Name = update_CaraiUser.name ?? user.Name;
            user.Phoneno = update_CaraiUser.phone_no ?? user.Phoneno;
            user.Licenceno = update_CaraiUser.licence_no ?? user.Licenceno;
            if (update_CaraiUser.profile_image != null)
            {
                // The old file is removed, and the path that SaveAsync returns is stored in its
                // place.
                WebRootFiles.Delete(user.Profileimage);
                user.Profileimage = await WebRootFiles.SaveAsync(update_CaraiUser.profile_image, "Caraiuser", "profile_");
            }
            await context.SaveChangesAsync();
            // Answers 1 even when nothing changed, because SaveChangesAsync then writes 0 rows.
            return 1;
        }

        /// <summary>Adds the vehicle when vc_id is 0, else updates the user's vehicle; answers its id.</summary>
        public static async Task<int> UpdatevehicleCarai(Vehicle_CreateCarai vehicle_CreateCarai)
        {
            using var context = new gallenex_incheckContext1();
            if (await LiveUser(context, vehicle_CreateCarai.user_id) == null)
                return 0;
            // A vc_id of 0 adds a new tracked vehicle for this user. Any other id must match a
            // vehicle owned by the same user; otherwise the lookup gives null and the method
            // answers 0.
            var vehicle = vehicle_CreateCarai.vc_id == 0
                ? context.Caraivehicles.Add(new Vehicle_CreationCarai { Userid = vehicle_CreateCarai.user_id, Createddate = DateTime.UtcNow }).Entity
                : await context.Caraivehicles.FirstOrDefaultAsync(v => v.Id == vehicle_CreateCarai.vc_id && v.Userid == vehicle_CreateCarai.user_id);
            if (vehicle == null)
                return 0;
            vehicle.Registrationno = vehicle_CreateCarai.registration_no;
            vehicle.Make = vehicle_CreateCarai.make;
            vehicle.Model = vehicle_CreateCarai.model;
            if (vehicle_CreateCarai.vehicle_image != null)
            {
                WebRootFiles.Delete(vehicle.Vehicleimage);
                vehicle.Vehicleimage = await WebRootFiles.SaveAsync(vehicle_CreateCarai.vehicle_image, "Caraivehicle", "vehicle_");
            }
            await context.SaveChangesAsync();
            // For a new vehicle, the id is available only after SaveChangesAsync has filled it in.
            return vehicle.Id;
        }

        public static async Task<Vehicle_CreationCarai> GetvehicleOwn(int vc_id, int user_id)
        {
            using var context = new gallenex_incheckContext1();
            // Both ids must match, so another user's vehicle gives null.
            return await context.Caraivehicles.FirstOrDefaultAsync(v => v.Id == vc_id && v.Userid == user_id);
        }

        public static async Task<CaraiUserServiceDetails> GettotaldriverAsync(Get_MobileUser user_)
        {
            using var context = new gallenex_incheckContext1();
            // Gives null for an unknown or deleted user, since Details yields only users whose
            // Isdeleted is 0.
            return await Details(context).FirstOrDefaultAsync(d => d.user_id == user_.user_id);
        }

        public static async Task<Service_OpManager> GetservicemanagerAsync(int user_id)
        {
            using var context = new gallenex_incheckContext1();
            // Picks the highest id, the same manager that Details reports.
            return await context.Opservicemanagers.Where(m => m.Userid == user_id).OrderByDescending(m => m.Id).FirstOrDefaultAsync();
        }

        /// <summary>Marks the user deleted and answers the users that remain.</summary>
        public static async Task<IEnumerable<CaraiUserServiceDetails>> DeleteOpdrivers(int id)
        {
            using var context = new gallenex_incheckContext1();
            var user = await LiveUser(context, id);
            if (user == null)
                return null;
            // After saving, the user drops out of both LiveUser and Details.
            user.Isdeleted = 1;
            await context.SaveChangesAsync();
            // Runs on the same context after the save and answers all remaining users, not only
            // the one deleted.
            return await Details(context).ToListAsync();
        }

        /// <summary>The users not deleted, each with vehicles, newest service manager and number of trips, read in one query.</summary>
        private static IQueryable<CaraiUserServiceDetails> Details(gallenex_incheckContext1 context) =>
            context.Caraiusers.Where(u => u.Isdeleted == 0).OrderBy(u => u.Id).Select(user => new CaraiUserServiceDetails
            {
                user_id = user.Id,
                name = user.Name,
                email = user.Email,
                phone_no = user.Phoneno,
                user_type = user.Usertype,
                licence_no = user.Licenceno,
                profile_image = user.Profileimage,
                total_trips = context.Tripowndrivers.Count(t => t.Userid == user.Id),
                vehicles = context.Caraivehicles.Where(v => v.Userid == user.Id).OrderBy(v => v.Id).ToList(),
                service_manager = context.Opservicemanagers.Where(m => m.Userid == user.Id).OrderByDescending(m => m.Id).FirstOrDefault()
            });
    }
}
