// Stand-in for Xamarin.Essentials' FilePicker, FileResult, PickOptions and FilePickerFileType.
// There is no picker window: the files "picked" are the paths that Chooser returns (a test or the
// host runner sets it); by default the user cancels, so nothing is picked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FilePicker
    {
        public static Func<PickOptions, IEnumerable<string>> Chooser { get; set; } = options => null;

        /// <summary>
        /// Null when nothing was picked.
        /// </summary>
        public static async Task<FileResult> PickAsync(PickOptions options = null)
        {
            return (await PickMultipleAsync(options))?.FirstOrDefault();
        }

        /// <summary>
        /// Null when nothing was picked; files that are not of the requested types are left out.
        /// </summary>
        public static Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null)
        {
            var extensions = options?.FileTypes?.Value;
            var files = Chooser(options)?
                .Where(path => extensions == null || extensions.Contains(Path.GetExtension(path), StringComparer.OrdinalIgnoreCase))
                .Select(path => new FileResult(path))
                .ToList();
            return Task.FromResult<IEnumerable<FileResult>>(files?.Count > 0 ? files : null);
        }
    }

    public class PickOptions
    {
        public FilePickerFileType FileTypes { get; set; }
    }

    public class FilePickerFileType
    {
        public static readonly FilePickerFileType Images =
            new FilePickerFileType(new[] { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".webp" });

        public FilePickerFileType(IEnumerable<string> extensions)
        {
            Value = extensions.ToList();
        }

        /// <summary>
        /// File extensions, with their dot.
        /// </summary>
        public IEnumerable<string> Value { get; }
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
            FileName = Path.GetFileName(fullPath);
        }

        public string FullPath { get; }

        public string FileName { get; }

        public Task<Stream> OpenReadAsync()
        {
            return Task.FromResult<Stream>(File.OpenRead(FullPath));
        }
    }
}
