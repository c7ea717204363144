/*
 * Reads a tab-separated table of named numbers into a dictionary, preferring a copy in an RU or EN
 * subfolder beside the given file.
 */
using telrara.Buses;
using telrara.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace telrara.Helpers.DB
{
    public static class DBSimpleHelper
    {
        public static Dictionary<String, double> getDB3Col(String file)
        {
            var data = new Dictionary<string, double>();

            try
            {
                var path = Path.GetDirectoryName(file);
                var name = Path.GetFileName(file);
                var culture = ConfigBus.getParameter<string>("CultureName","ru-RU");
                var lang = "RU";
                // A culture name containing en, e.g. en-US, picks EN; the default ru-RU and any
                // other name pick RU.
                if (culture.Contains("en")) lang = "EN";
                var path2 = path + "\\" + lang + "\\" + name;
                if (File.Exists(path2))
                    file = path2;
                foreach (var text in File.ReadAllLines(file))
                {
                    // Lines starting with ';' are skipped, and only lines with exactly three
                    // fields and a parseable number in the second are kept.
                    if (text.FirstOrDefault() == ';') continue;

                    var dat = text.Split('\t');
                    if (dat.Length != 3)
                        continue;
                    var key = dat[0];
                    double val;
                    if (!CCommonFunctions.TryStrToDouble(dat[1], out val))
                        continue;
                    // A repeated key makes Add throw, and the catch then returns only the rows
                    // read before it; a missing file gives an empty dictionary.
                    data.Add(key, val);
                }
            }
            catch (Exception)
            {
                // ignored
            }
            return data;
        }
    }
}
