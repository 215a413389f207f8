/*
 * Request bodies for creating and updating a course admin. Their fields line up with Courseadmin
 * columns under snake_case names, and the lookup ids refer to the seeded communication mode,
 * category, type and pricing rows.
 */
namespace DataLayer.Models.Request.Course_Admin
{
    public class Course_Createquest
    {
        public string course_admin_name { get; set; }
        public string short_name { get; set; }
        public string website { get; set; }
        public string email { get; set; }
        public string billing_username { get; set; }
        public string phonenumber { get; set; }
        /// <summary>
        /// Non-nullable, so a body that leaves it out binds as 0, which matches none of the seeded
        /// mode Ids 1 to 3.
        /// </summary>
        public int mode_of_communication_id { get; set; }
        public string instansrc { get; set; }
        public string address { get; set; }
        /// <summary>
        /// The same holds for the category, type and pricing ids: an omitted id becomes 0, while
        /// the seeded rows start at 1.
        /// </summary>
        public int course_category_id { get; set; }
        public int course_type_id { get; set; }
        public int? tabcount { get; set; }
        public int? studentscount { get; set; }
        public int pricing_type_id { get; set; }
        public decimal? billing_amount { get; set; }
        public string poc_name { get; set; }
        public string whatsapp_number { get; set; }
        public int? status { get; set; }
        public int? Createdby { get; set; }
    }

    public class Courseadmin_Update
    {
        public int course_admin_id { get; set; }
        public string courseadminname { get; set; }
        public string shortname { get; set; }
        public string website { get; set; }
        public string email { get; set; }
        public string billing_username { get; set; }
        public string phone_number { get; set; }
        /// <summary>
        /// Nullable here, unlike in the create body, so an update can leave the mode unset.
        /// </summary>
        public int? comm_mode_id { get; set; }
        public string Instansrc { get; set; }
        public string address { get; set; }
        public int course_category_id { get; set; }
        public int course_type_id { get; set; }
        public int? tab_count { get; set; }
        public int? students_count { get; set; }
        public int pricing_type_id { get; set; }
        public decimal? billing_amount { get; set; }
        public string poc_name { get; set; }
        public string whatsapp_number { get; set; }
        public int? status { get; set; }
        public int? modifiedby { get; set; }
    }
}
