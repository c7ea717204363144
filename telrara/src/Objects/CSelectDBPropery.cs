/*
 * Property holding a pair of a name and a numeric value, serialized like the resource properties
 * in the form &quot;Key=…&quot;&quot;Value=…&quot;. The static getDB reads a table file that lies
 * under the application's directory.
 */
using telrara.Common;
using telrara.Helpers.DB;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace telrara.Objects
{
    /// <summary>
    /// Свойство типа SelectDB. Всегда имеет значение!
    /// </summary>
    public class CSelectDBPropery : CProperty<KeyValuePair<string, double>>
    {
        private string _dbFilePath = string.Empty;

        public static Dictionary<string, double> getDB(string dbFilePath)
        {
            // GetDirectoryName returns no trailing separator, so dbFilePath must begin with one to
            // produce a path inside that directory.
            return DBSimpleHelper.getDB3Col(System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + dbFilePath);
        }

        #region Properties

        /// <summary>
        /// Путь к view (файлу базы данных.
        /// </summary>
        public string DBFilePath { set { _dbFilePath = value; } get { return _dbFilePath; } }

        #endregion

        public CSelectDBPropery(string name, IObject linkedObject, string fieldName) : base(name, linkedObject, fieldName) { }

        #region Overrides

        public override string ToString()
        {
            synchronizeField();

            // double.ToString here uses the current culture, so the decimal separator written
            // depends on the machine.
            return "&quot;Key=" + _value.Key + "&quot;&quot;Value=" + _value.Value.ToString() + "&quot;";
        }

        public override bool parse(string str)
        {
            string key = "";
            // If no Value= token is present, "0" is what goes to the conversion.
            string value = "0";
            if (string.IsNullOrEmpty(str))
            {
                return setValue(default(KeyValuePair<string, double>));
            }
            var splitResult = str.Split(new string[] { "&quot;" }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var token in splitResult)
            {
                if (token.Substring(0, 4) == "Key=")
                {
                    key = token.Substring(4);
                }
                else if (token.Substring(0, 6) == "Value=")
                {
                    value = token.Substring(6);
                }
            }

            // The success flag is not checked; val is used as the call left it.
            CCommonFunctions.TryStrToDouble(value, out var val);

            // Pairs compare by value, so an unchanged key and number make setValue return without
            // notifying.
            return setValue(new KeyValuePair<string, double>(key, val));
        }

        #endregion

        #region Specific Methods

        #endregion
    }
}
