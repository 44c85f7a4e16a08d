using System;
using System.IO;

namespace Keysight.ModularInstruments.Common.Sfp
{
    /// <summary>
    /// File helpers for the dialogs that save results.
    /// </summary>
    public static class UtilityHelper
    {
        /// <summary>
        /// Creates, when missing, the folder for an instrument model's files, Keysight\model in
        /// the user's documents, and returns its path; the first folder a save dialog opens.
        /// </summary>
        public static string CreateDirectory(string modelNumber)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Keysight", modelNumber ?? "");
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
