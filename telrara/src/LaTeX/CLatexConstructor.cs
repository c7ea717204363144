/*
 * Builds LaTeX source text in a shared StringBuilder. A CLatexDocument writes the preamble when it
 * is created and writes \end{document} when it is disposed. Each element class writes its opening
 * markup in its constructor and any closing markup in Dispose, so a using block brackets whatever
 * is appended inside it. The StringBuilder extension methods do the same work when the caller
 * holds the builder directly, and ToLatexValidString escapes special characters in plain text.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace LaTeX
{
    public class CLatexDocument : System.IDisposable
    {
        private readonly StringBuilder _latexCode = new StringBuilder();

        /// <summary>
        /// The builder is handed out through the out parameter so the caller can read the text. It
        /// is complete only after Dispose has appended \end{document}.
        /// </summary>
        public CLatexDocument(out StringBuilder LatexCode)
        {
            LatexCode = _latexCode;
            _latexCode.AppendLine(@"\documentclass[12pt]{report}");
            _latexCode.AppendLine(@"\usepackage[utf8]{inputenc}");
            _latexCode.AppendLine(@"\usepackage[russian]{babel}");
            _latexCode.AppendLine(@"\usepackage{longtable}");
            // Sets A4 paper, given as 210×297 mm on the next line, with no header or footer space.
            _latexCode.AppendLine(@"\usepackage[left=25mm, top=20mm, right=10mm, bottom=20mm, nohead, nofoot]{geometry}");
            _latexCode.AppendLine(@"\geometry{papersize={210mm, 297mm}}");
            _latexCode.AppendLine(@"\usepackage{indentfirst}");
            _latexCode.AppendLine(@"\usepackage{amsmath, amsfonts}");
            _latexCode.AppendLine(@"\usepackage{graphicx}");
            _latexCode.AppendLine(@"\begin{document}");
        }

        public void Dispose()
        {
            _latexCode.AppendLine(@"\end{document}");
        }

        public void AppendLine(string str)
        {
            _latexCode.AppendLine(str);
        }
        public void Append(string str)
        {
            _latexCode.Append(str);
        }

        public CLatexChapter NewChapter(string caption)
        {
            return new CLatexChapter(_latexCode, caption);
        }
        public CLatexSection NewSection(string caption)
        {
            return new CLatexSection(_latexCode, caption);
        }
        public CLatexSubSection NewSubSection(string caption)
        {
            return new CLatexSubSection(_latexCode, caption);
        }
        public CLatexSubSubSection NewSubSubSection(string caption)
        {
            return new CLatexSubSubSection(_latexCode, caption);
        }


        public CLatexParagraph NewParagraph(string content)
        {
            return new CLatexParagraph(_latexCode, content);
        }
        public void AddParagraph(string content)
        {
            // The empty using block writes the content and then, on Dispose, the blank line that
            // ends the paragraph.
            using (NewParagraph(content)) { }
        }

        public void AddFigure(string caption, string filename)
        {
            using (new CLatexFigure(_latexCode, caption, filename)) {};
        }
        public void AddFigure(string filename)
        {
            using (new CLatexFigure(_latexCode, filename)) {};
        }
        public void AddEquation(string content)
        {
            // The equation content goes between \[ and \]. Dispose writes the closing bracket even
            // if appending throws.
            using (new CLatexEquation(_latexCode))
            {
                _latexCode.AppendLine(content);
            }
        }

        /// <summary>
        /// Returned undisposed: the caller adds rows and must dispose the table to emit
        /// \end{longtable}.
        /// </summary>
        public CLatexTable NewTable(string caption, string ColsDefinitions)
        {
            return new CLatexTable(_latexCode, caption, ColsDefinitions);
        }
        public CLatexTable NewTable(string caption, params double[] ColsWidths)
        {
            return new CLatexTable(_latexCode, caption, ColsWidths);
        }
        
    }

    /// <summary>
    /// Helpers on a bare StringBuilder that produce the same markup as the CLatexDocument methods.
    /// </summary>
    public static class LatexExtentions
    {
        public static void AddSection(this StringBuilder me, string title)
        {
            using (new CLatexSection (me, title)) { }
        }
        public static void AddSubSection(this StringBuilder me, string title)
        {
            using (new CLatexSubSection(me, title)) { }
        }
        public static void AddSubSubSection(this StringBuilder me, string title)
        {
            using (new CLatexSubSubSection(me, title)) { }
        }

        public static void AddParagraph(this StringBuilder me, string content)
        {
            using (new CLatexParagraph(me, content)) { }
        }

        public static void AddEquation(this StringBuilder me, string content)
        {
            using (new CLatexEquation(me))
            {
                me.AppendLine(content);
            }
        }
        

        public static void AddFigure(this StringBuilder me, string caption, string filename)
        {
            using (new CLatexFigure (me, caption, filename)) {}
        }

        public static CLatexTable NewTable(this StringBuilder me, string caption, string ColsDefinitions)
        {
            return new CLatexTable(me, caption, ColsDefinitions);
        }
        public static CLatexTable NewTable(this StringBuilder me, string caption, params double[] ColsWidths)
        {
            return new CLatexTable(me, caption, ColsWidths);
        }
    }

    public static class StringExtentions
    {
        private static readonly HashSet<char> specificChars = new HashSet<char> { '_', '{', '}', '$', '&', '#', '%' };
        /// <summary>
        /// Puts a backslash before each character in specificChars. For example, "a_b 50%" becomes
        /// "a\_b 50\%". Backslash itself and other characters pass through unchanged.
        /// </summary>
        public static string ToLatexValidString(this string str)
        {
            string result = string.Empty;
            for (int i = 0; i < str.Length; ++i)
            {
                if(specificChars.Contains(str[i]))
                {
                    result += '\\';
                }
                result += str[i].ToString();
            }
            return result;
        }
    }

    /// <summary>
    /// Base for elements that write into a shared builder. Derived constructors append opening
    /// markup, and Dispose appends the closing markup or nothing.
    /// </summary>
    public abstract class CLatexDocumentMember : System.IDisposable
    {
        abstract public void Dispose();
        public CLatexDocumentMember(StringBuilder latex)
        {
            _latex = latex;
        }
        protected StringBuilder _latex;

        public void AddCustomCode(string custom)
        {
            _latex.AppendLine(custom);
        }
    }

    public class CLatexChapter : CLatexDocumentMember
    {
        public CLatexChapter(StringBuilder latex, string caption) : base(latex)
        {
            // Headings need no closing markup, so the Dispose methods in the heading classes do
            // nothing.
            _latex.AppendLine(@"\chapter{" + caption + "}");
        }

        public override void Dispose()
        {
        }
    }
    public class CLatexSection : CLatexDocumentMember
    {
        public CLatexSection(StringBuilder latex, string caption) : base(latex)
        {
            _latex.AppendLine(@"\section{" + caption + "}");
        }

        public override void Dispose()
        {
        }
    }
    public class CLatexSubSection : CLatexDocumentMember
    {
        public CLatexSubSection(StringBuilder latex, string caption) : base(latex)
        {
            _latex.AppendLine(@"\subsection{" + caption + "}");
        }

        public override void Dispose()
        {
        }
    }
    public class CLatexSubSubSection : CLatexDocumentMember
    {
        public CLatexSubSubSection(StringBuilder latex, string caption) : base(latex)
        {
            _latex.AppendLine(@"\subsubsection{" + caption + "}");
        }

        public override void Dispose()
        {
        }
    }


    public class CLatexParagraph : CLatexDocumentMember
    {
        public CLatexParagraph(StringBuilder latex, string content) : base(latex)
        {
            latex.AppendLine(content);
        }

        /// <summary>
        /// The blank line separates this paragraph from whatever follows it in LaTeX.
        /// </summary>
        public override void Dispose()
        {
            _latex.AppendLine("");
        }
    }
    public class CLatexEquation : CLatexDocumentMember
    {
        public CLatexEquation(StringBuilder latex) : base(latex) {
            _latex.AppendLine(@"\[");
        }

        public override void Dispose()
        {
            _latex.AppendLine(@"\]");
        }
    }
    public class CLatexFigure : CLatexDocumentMember
    {
        /// <summary>
        /// The image width is fixed at 16 cm, and [h] asks for the figure to be placed here.
        /// </summary>
        public CLatexFigure(StringBuilder latex, string caption, string filename) : base(latex)
        {
            _latex.AppendLine(@"\begin{figure}[h]");
            _latex.AppendLine(@"\includegraphics[width=16cm]{" + filename + "}");
            _latex.AppendLine(@"\caption{" + caption + "}");
            _latex.AppendLine(@"\end{figure}");
        }
        public CLatexFigure(StringBuilder latex, string filename) : base(latex)
        {
            _latex.AppendLine(@"\begin{figure}[h]");
            _latex.AppendLine(@"\includegraphics[width=16cm]{" + filename + "}");            
            _latex.AppendLine(@"\end{figure}");
        }
        public override void Dispose()
        {
        }
    }

    public class CLatexTable : CLatexDocumentMember
    {
        private bool IsHeadAdded;
        public CLatexTable(StringBuilder latex, string caption, string ColsDefinitions) : base(latex)
        {
            _latex.AppendLine(@"\begin{longtable} {" + ColsDefinitions + "}");            
            _latex.AppendLine(@"\caption{" + caption + @"} \\");
        }
        /// <summary>
        /// The caption is not emitted as \caption. Instead it is split into lines, with empty lines
        /// dropped, and each line is written as its own paragraph before the table. Widths are
        /// fractions of the line width. For example, (0.3, 0.7) gives
        /// \begin{longtable}{|p{0.3\linewidth}|p{0.7\linewidth}|}.
        /// </summary>
        public CLatexTable(StringBuilder latex, string caption, params double[] ColsWidths) : base(latex)
        {
            string[] captionLines = caption.Split(new[] { System.Environment.NewLine, "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            if (captionLines.Length> 0)
            {
                foreach (string val in captionLines)
                {
                    using (new CLatexParagraph(latex, val))
                    {
                    }                    
                }                
            }
            // Using en-US formats the numbers with a decimal point whatever the current culture,
            // so 0.3 is never written as 0,3.
            var format = new CultureInfo("en-US");
            string str = @"\begin{longtable}{|";
            foreach(var val in ColsWidths)
            {
                str += @"p{" + val.ToString(format) + @"\linewidth}|";
            }
            str += @"}";
            _latex.AppendLine(str);
        }
        public override void Dispose()
        {
            _latex.AppendLine(@"\end{longtable}");
        }

        /// <summary>
        /// Joins the cells with " &amp; " and frames the row with \hline. \endfirsthead marks it as
        /// the head of the first page. At least one cell is required, because the last element is
        /// read directly.
        /// </summary>
        protected void AddHead(params string[] cellsContent)
        {
            _latex.AppendLine(@"\hline");
            string line = string.Empty;
            for(int i = 0; i < cellsContent.Length-1; ++i)
            {
                line += cellsContent[i] + " & ";
            }
            line += cellsContent[cellsContent.Length - 1] + @" \\";
            _latex.AppendLine(line);
            _latex.AppendLine(@"\hline");
            _latex.AppendLine(@"\endfirsthead");
            IsHeadAdded = true;
        }
        /// <summary>
        /// The first call to AddRow becomes the head row. Later rows end with \\ \hline. For
        /// example, ("a", "b") gives "a &amp; b \\ \hline".
        /// </summary>
        public void AddRow(params string[] cellsContent)
        {
            if(!IsHeadAdded)
            { 
                AddHead(cellsContent);
                return;
            }
            {
                string line = string.Empty;
                for (int i = 0; i < cellsContent.Length-1; ++i)
                {
                    line += cellsContent[i] + " & ";
                }
                line += cellsContent[cellsContent.Length - 1] + @" \\ \hline";
                _latex.AppendLine(line);
            }
        }
    }


    /// <summary>
    /// Value returns firstValue on the first read and anotherValue on every later read. If
    /// anotherValue is null, currentValue stays null, so every read returns firstValue.
    /// </summary>
    public class COnlySingleFirstValue
    {
        private string currentValue;
        private readonly string firstValue;
        private readonly string anotherValue;
        public COnlySingleFirstValue(string firstValue, string anotherValue)
        {
            this.firstValue = firstValue;
            this.anotherValue = anotherValue;
        }
        public string Value
        {
            get
            {
                if(currentValue == null)
                {
                    currentValue = anotherValue;
                    return firstValue;
                }
                return currentValue;
            }
        }
    }
}
