/*
 * Entity for a tutorial entry, mapped through the context's Tutorials set; the context's converter
 * stores its Createddate as UTC.
 */
namespace DataLayer.Models.Master.Tutorial
{
    public class tutorial
    {
        public int Id { get; set; }
        public string Tutorialname { get; set; }
        public string Description { get; set; }
        public string Imagepath { get; set; }
        public int? Status { get; set; }
        public int? Isdeleted { get; set; }
        public DateTime? Createddate { get; set; }
    }
}
