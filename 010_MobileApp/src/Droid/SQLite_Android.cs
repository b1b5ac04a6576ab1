/*
 * Dependency service that builds the SQLite database file path by joining the given file name onto
 * the Personal folder, which on Android is the app's private files directory.
 */
using System;
using System.IO;
using Xamarin.Forms;

[assembly: Dependency(typeof(MobileApp.Droid.SQLite_Android))]
namespace MobileApp.Droid
{
    public class SQLite_Android : ISQLite
    {
        public SQLite_Android()
        {
        }

        public string GetDatabasePath(string sqliteFilename)
        {
            string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            return Path.Combine(documentsPath, sqliteFilename);
        }
    }
}
