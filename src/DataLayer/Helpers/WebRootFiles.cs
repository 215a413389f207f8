/*
 * Saves uploaded files under Admin/<folder> in the configured web root, giving each a GUID-based
 * name, and deletes them by their relative path. Callers keep only the returned relative path.
 */
using AppSettings.AppSetting;
using Microsoft.AspNetCore.Http;

namespace DataLayer.Helpers
{
    /// <summary>Uploaded files under the web root; paths are kept relative to it.</summary>
    public static class WebRootFiles
    {
        public static async Task<string> SaveAsync(IFormFile file, string folder, string prefix)
        {
            // The name is the prefix, a new GUID and the original extension, so two uploads with
            // the same name do not overwrite each other.
            var relativePath = Path.Combine("Admin", folder, $"{prefix}{Guid.NewGuid()}{Path.GetExtension(file.FileName)}");
            var fullPath = Path.Combine(AppConfig.WebRootPath, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            using var stream = new FileStream(fullPath, FileMode.Create);
            await file.CopyToAsync(stream);
            return relativePath;
        }

        public static void Delete(string relativePath)
        {
            // A null or empty path does nothing, so callers can pass in a record that has no
            // media.
            if (!string.IsNullOrEmpty(relativePath))
                File.Delete(Path.Combine(AppConfig.WebRootPath, relativePath));
        }
    }
}
