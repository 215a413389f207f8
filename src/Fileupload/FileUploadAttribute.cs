/*
 * Validates an uploaded IFormFile bound to a model property. A missing or zero-length file fails
 * first, then a file larger than MaxFileSize, then one whose extension is not in AllowedFileTypes.
 * A non-null value that is not an IFormFile passes.
 */
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;
namespace Controller.Fileupload
{
    public class FileUploadAttribute : ValidationAttribute
    {
        public long MaxFileSize { get; set; }  
        public string[] AllowedFileTypes { get; set; }  
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (value == null || (value is IFormFile emptyFile && emptyFile.Length == 0))
            {

                return new ValidationResult("Please upload a file.");

            }
            var file = value as IFormFile;
            if (file != null)
            {
              
                // MaxFileSize defaults to 0, so unless it is set, every non-empty file fails here.
                if (file.Length > MaxFileSize)
                {
                    return new ValidationResult($"The file size must be less than {MaxFileSize} bytes.");
                }
                // The extension is lowercased and keeps its dot, so "Photo.PNG" gives ".png" and
                // list entries must be written the same way. A null list allows any type.
                var fileExtension = Path.GetExtension(file.FileName).ToLower();
                if (AllowedFileTypes != null && !AllowedFileTypes.Contains(fileExtension))
                {
                    return new ValidationResult($"The file type {fileExtension} is not allowed.");
                }
            }

            return ValidationResult.Success;
        }
    }
}
