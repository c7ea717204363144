/*
 * Converts text with Unicode superscripts into LaTeX source in two passes. The first wraps each
 * run of superscript digits or minus signs in one ^{...} group. The second replaces the middle dot
 * with \cdot and wraps commas in braces.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace telrara.LaTeX
{
    public static class LatexUtils
    {
        public static string ToLatexString(this string me)
        {
            // For example "10⁻¹²" becomes "10^{-12}": a run opens one group, and the next ordinary
            // character, or the end of the string, closes it.
            var polyDict = new Dictionary<char, char>() {

                            { '⁻', '-' },
                            { '⁰', '0' },
                            { '¹', '1' },
                            { '²', '2' },
                            { '³', '3' },
                            { '⁴', '4' },
                            { '⁵', '5' },
                            { '⁶', '6' },
                            { '⁷', '7' },
                            { '⁸', '8' },
                            { '⁹', '9' },
                        };
            string res = "";
            bool wasPoly = false;
            for (int i = 0; i < me.Length; i++)
            {
                char c = me[i];
                if (polyDict.Keys.Contains(c) )
                {
                    if (!wasPoly) res += "^{";
                    wasPoly = true;
                    res += polyDict[c];
                }
                else
                {
                    if (wasPoly) res += "}";
                    wasPoly = false;
                    res += c;
                }   
            }
   
            if (wasPoly) res += "}";
            var result = "";
            // For example "1,5·10³" gives "1{,}5\cdot 10^{3}"; bracing the comma stops LaTeX math
            // mode from adding punctuation space after it.
            var specSymbols = new Dictionary<char, string>() { 
                    { '·', "\\cdot " },
                    { ',', "{,}" }

            };
            foreach (var c in res)
            {
                if (specSymbols.Keys.Contains(c))
                    result += specSymbols[c];
                else
                    result += c;

            }
            return result;
        }
    }
}
