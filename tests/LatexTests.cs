/*
 * Checks how LatexUtils turns Russian number and unit text into LaTeX, how special characters are
 * escaped, and the exact text CLatexDocument writes for a chapter, a table and a figure.
 */
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using LaTeX;
using telrara.LaTeX;
using Xunit;

public class LatexTests
{
    [Fact]
    public void ToLatexStringBracesTheCommaAndRaisesSuperscripts()
    {
        // The decimal comma becomes {,} so LaTeX does not set it as punctuation with a following
        // space; ² and ⁻¹ become ^{2} and ^{-1}, and the middle dot becomes \cdot.
        Assert.Equal(@"1{,}5 кВт/м^{2}\cdot с^{-1}", LatexUtils.ToLatexString("1,5 кВт/м²·с⁻¹"));
    }

    [Fact]
    public void ToLatexValidStringEscapesSpecialCharacters()
    {
        Assert.Equal(@"a\_b 50\% \{x\} \$ \& \#", "a_b 50% {x} $ & #".ToLatexValidString());
    }

    [Fact]
    public void DocumentHoldsChapterTableAndFigureInOrder()
    {
        var culture = Thread.CurrentThread.CurrentCulture;
        // Under ru-RU a culture-dependent number format would print 0,3, while the expected column
        // spec still holds 0.3.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
        StringBuilder latex;
        try
        {
            // The text goes into latex, handed out by the constructor; it is inspected only after
            // dispose, once \end{document} has been written.
            using (var doc = new CLatexDocument(out latex))
            {
                using (doc.NewChapter("Здание")) { }
                // The widths 0.3 and 0.7 become fractions of \linewidth in the longtable spec; the
                // first row is the header closed by \endfirsthead, and later rows each end with
                // \hline.
                using (var table = doc.NewTable("Исходные данные", 0.3, 0.7))
                {
                    table.AddRow("Параметр", "Значение");
                    // Cell text is passed as ready LaTeX, with the comma already braced.
                    table.AddRow("h", "2{,}8");
                }
                doc.AddFigure("График", "chart.png");
            }
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }

        var nl = Environment.NewLine;
        var text = latex.ToString();
        Assert.StartsWith(@"\documentclass[12pt]{report}", text);
        Assert.EndsWith(@"\begin{figure}[h]" + nl + @"\includegraphics[width=16cm]{chart.png}" + nl + @"\caption{График}" + nl
            + @"\end{figure}" + nl + @"\end{document}" + nl, text);
        Assert.Contains(@"\begin{document}" + nl + @"\chapter{Здание}" + nl + "Исходные данные" + nl + nl
            + @"\begin{longtable}{|p{0.3\linewidth}|p{0.7\linewidth}|}" + nl
            + @"\hline" + nl + @"Параметр & Значение \\" + nl + @"\hline" + nl + @"\endfirsthead" + nl
            + @"h & 2{,}8 \\ \hline" + nl + @"\end{longtable}" + nl, text);
    }
}
