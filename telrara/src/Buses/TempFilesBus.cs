/*
 * Records every temp path it hands out, so DeleteTempFiles can delete the ones that still exist.
 */
using System.Collections.Generic;
using System.IO;

namespace telrara.Buses
{
    public static class TempFilesBus
    {
        private static readonly string tempPath = Path.GetTempPath();
        private static readonly List<string> tmpNames = new List<string>();
        public static string GetTempFileName()
        {
            // Path.GetTempFileName also creates an empty file on disk.
            string tmpname = Path.GetTempFileName();
            tmpNames.Add(tmpname);
            return tmpname;
        }
        public static string GetTempFileName(string filename)
        {
            string tmpname = tempPath + filename;
            tmpNames.Add(tmpname);
            return tmpname;
        }

        /// <summary>
        /// The list is never cleared, so each later call checks every recorded path again.
        /// </summary>
        public static void DeleteTempFiles()
        {
            foreach (var tmpName in tmpNames)
            {
                if(File.Exists(tmpName))
                    File.Delete(tmpName);
            }
        }
    }
}
