using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using telrara.LaTeX;
using telrara.Objects;

namespace telrara.Common
{
    /// <summary>
    /// Number parsing and formatting shared by the properties and serializers, the program's data
    /// folders, and the LaTeX strings of property values used in reports.
    /// </summary>
    public static class CCommonFunctions
    {
        /// <summary>
        /// Parses a number written with a decimal comma or a decimal point, e.g. "12,5" or "12.5".
        /// On failure returns false and value is 0.
        /// </summary>
        public static bool TryStrToDouble(string s, out double value)
        {
            return double.TryParse(s?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Scientific notation in the current culture, e.g. "1,5E+3"; TryStrToDouble reads it back.
        /// </summary>
        public static string ToStringScientific(double v)
        {
            return v.ToString("0.###############E+0");
        }

        /// <summary>
        /// Full name of the file in the program's folder under the common application data.
        /// </summary>
        public static string getFullFileNameFromCommonApp(string fileName)
        {
            return getFullFileName(Environment.SpecialFolder.CommonApplicationData, fileName);
        }

        /// <summary>
        /// Full name of the file in the program's own subfolder of the special folder, which is
        /// created when missing. Never throws: the temporary folder is taken when that one can't
        /// be made.
        /// </summary>
        internal static string getFullFileName(Environment.SpecialFolder folder, string fileName)
        {
            try
            {
                var program = Assembly.GetEntryAssembly()?.GetName().Name ?? "telrara";
                var dir = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(folder), program));
                return Path.Combine(dir.FullName, fileName);
            }
            catch (Exception)
            {
                return Path.Combine(Path.GetTempPath(), fileName);
            }
        }

        /// <summary>
        /// The property's value as a LaTeX number, without and with its measure unit, e.g. "2{,}8"
        /// and "2{,}8~\text{м}".
        /// </summary>
        public static void StrF(this CDoubleProperty p, out string value, out string valueWithUnit)
        {
            value = p.ToString().ToLatexString();
            valueWithUnit = withUnit(p);
        }

        /// <summary>
        /// The named property's value as a LaTeX number.
        /// </summary>
        public static string Str(this CObject o, string propertyName)
        {
            return o.getProperty(propertyName).ToString().ToLatexString();
        }

        /// <summary>
        /// The named property's value as a LaTeX number with its measure unit.
        /// </summary>
        public static string StrF(this CObject o, string propertyName)
        {
            return withUnit(o.getProperty(propertyName));
        }

        private static string withUnit(IProperty p)
        {
            var value = p.ToString().ToLatexString();
            return string.IsNullOrWhiteSpace(p.MeasureUnit) ? value : value + "~\\text{" + p.MeasureUnit + "}";
        }

        /// <summary>
        /// Orders objects as the object tree does: by name in natural order, nulls first.
        /// </summary>
        public class DefaultOrderedObjectsComparer<T> : IComparer<T>
        {
            private readonly AlphanumericStringComparer _nameComparer = new AlphanumericStringComparer();

            public int Compare(T x, T y)
            {
                var a = x as IObject;
                var b = y as IObject;
                if (a == b)
                    return 0;
                if (a == null)
                    return -1;
                if (b == null)
                    return 1;
                return _nameComparer.Compare(a.getName(), b.getName());
            }
        }
    }
}
