/*
 * Resolves file names against Android's Personal special folder, so shared code can build local
 * file paths and check whether a file exists there.
 */
using System;
using System.IO;
using MobileApp.Droid;
using MobileApp.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(FileHelper))]
namespace MobileApp.Droid
{
    public class FileHelper : IFileHelper
    {
        public string GetLocalFilePath(string filename)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), filename);
        }

        public bool FileExists(string filename)
        {
            return File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), filename));
        }
    }
}
