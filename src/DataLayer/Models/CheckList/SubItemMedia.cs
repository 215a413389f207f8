/*
 * Form upload of one subitem's media file together with its inspection, item and subitem ids; a
 * null file makes the upload do nothing.
 */
using Microsoft.AspNetCore.Http;

namespace DataLayer.Models.CheckList
{
    public class SubItemMedia
    {
        public string InspectionRefId { get; set; }
        public int itemId { get; set; }
        public int subitemId { get; set; }
        public IFormFile media { get; set; }
    }
}
