/*
 * Course content entities nested four levels deep: a Module belongs to a course, a Topic to a
 * Module, a Coursetopic to a Topic, and a Mediafile points to a Coursetopic. Each child holds its
 * parent's id and, except Mediafile, a navigation property to the parent. IsDeleted and the dates
 * are nullable.
 */
using DataLayer.Models.Master.Course_Admin;

namespace DataLayer.Models.Context
{
    public class Module
    {
        public int Id { get; set; }
        /// <summary>
        /// Nullable, so a module may have no course.
        /// </summary>
        public int? CourseId { get; set; }
        public string ModuleName { get; set; }
        public string ModuleDescription { get; set; }
        public int? IsDeleted { get; set; }
        public DateTime? Createddate { get; set; }

        public Coursemaster Course { get; set; }
    }

    public class Topic
    {
        public int Id { get; set; }
        public int ModuleId { get; set; }
        public string TopicName { get; set; }
        public string TopicDescription { get; set; }
        public int? IsDeleted { get; set; }
        public DateTime? Createddate { get; set; }

        public Module Module { get; set; }
    }

    public class Coursetopic
    {
        public int Id { get; set; }
        public int TopicId { get; set; }
        public string ShortName { get; set; }
        public string TopicName { get; set; }
        public string TopicDescription { get; set; }
        public string Guidelinespath { get; set; }
        public string Coursespath { get; set; }
        public int? IsDeleted { get; set; }
        public DateTime? CreatedDate { get; set; }

        public Topic Topic { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new Coursetopic's media collection is never null.
        /// </summary>
        public ICollection<Mediafile> Mediafiles { get; set; } = new List<Mediafile>();
    }

    public class Mediafile
    {
        public int Fileid { get; set; }
        public int? CoursetopicId { get; set; }
        public string Filetype { get; set; }
        public string Filepath { get; set; }
    }
}
