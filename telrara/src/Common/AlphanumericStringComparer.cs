using System;
using System.Collections.Generic;

namespace telrara.Common
{
    /// <summary>
    /// Natural order: runs of digits compare as numbers, the rest as text, so "Item2" comes
    /// before "Item10". A null string sorts first.
    /// </summary>
    public class AlphanumericStringComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (x == null || y == null)
                return (x == null ? 0 : 1) - (y == null ? 0 : 1);

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                bool digits = char.IsDigit(x[i]);
                if (digits != char.IsDigit(y[j]))
                    return string.Compare(x.Substring(i), y.Substring(j), StringComparison.CurrentCulture);

                int startX = i, startY = j;
                while (i < x.Length && char.IsDigit(x[i]) == digits) i++;
                while (j < y.Length && char.IsDigit(y[j]) == digits) j++;
                string partX = x.Substring(startX, i - startX), partY = y.Substring(startY, j - startY);

                int result;
                if (digits)
                {
                    // Leading zeros aside, the longer run is the larger number.
                    partX = partX.TrimStart('0');
                    partY = partY.TrimStart('0');
                    result = partX.Length != partY.Length ? partX.Length.CompareTo(partY.Length) : string.CompareOrdinal(partX, partY);
                }
                else
                    result = string.Compare(partX, partY, StringComparison.CurrentCulture);
                if (result != 0)
                    return result;
            }
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
