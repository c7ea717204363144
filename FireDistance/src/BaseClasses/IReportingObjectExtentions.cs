/*
 * Writes an object's visible properties into a LaTeX document as a two-column table of label and
 * formatted value. A Description with several lines is printed first as separate paragraphs and
 * then left out of the table. A one-line Description stays in the table as a row, unless it is
 * blank. The props list acts as a whitelist, or as a blacklist when ignoreprops is true.
 */
using telrara.Objects;
using LaTeX;
using System.Linq;

namespace FireDistance.BaseClasses
{
    public static class IReportingObjectExtentions
    {
        /// <summary>
        /// Добавляет в документ Latex таблицу параметров данного подразделения, если это не является 
        /// описание подразделения (значение свойства "Name").
        /// </summary>
        /// <param name="props">Свойства которые нужно включить или исключить, в виде их имен</param>
        /// <param name="ignoreprops">Если false, включить указанные свойства, если true - исключить</param>
        public static void AddPropertiesTable(this IObject reportingObject, CLatexDocument latexDocument,
                                                                            System.Collections.Generic.IEnumerable<string> props = null,
                                                                            bool ignoreprops = false)
        {
            bool isPrinted = false;
            // Выведем описание как отдельные параграфы
            if (reportingObject.getProperty("Description") is CStringProperty desc)
            {
                // For example, "A\r\nB" gives ["A","B"], because RemoveEmptyEntries drops the
                // empty piece between \r and \n. Only more than one piece takes the paragraph
                // path.
                var parags = desc.getValue().Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

                if (parags.Length > 1)
                {
                    foreach (var parag in parags) latexDocument.AddParagraph(parag);
                    // A blank paragraph separates the description from the table that follows.
                    latexDocument.AddParagraph(" ");
                    isPrinted = true;
                }
            }

            // Two columns with relative widths 0.7 and 0.3: label, then value.
            using (var table = latexDocument.NewTable("", new[] { 0.7, 0.3 }))
            {
                foreach (var property in reportingObject.getProperties())
                {
                    if (!property.IsVisible)
                        continue;

                    // Name is never tabulated, whatever props says.
                    if (property.Name == "Name")
                        continue;

                    if (property.Name == "Description")
                    {
                        if (isPrinted)
                            continue;

                        var val = property.getValueAsObject() as string;

                        if (string.IsNullOrWhiteSpace(val))
                            continue;
                    }

                    // With null props every visible property is kept. With props {"A"}, false
                    // keeps only A and true keeps all but A.
                    if (props != null)
                        if (ignoreprops && props.Contains(property.Name) ||
                            !ignoreprops && !props.Contains(property.Name))
                            continue;

                    // The label is the tooltip when it is not blank, otherwise the display name.
                    // Both cells pass through ToLatexValidString before they enter the table.
                    table.AddRow(new string[] { (string.IsNullOrWhiteSpace(property.ToolTip) ? property.DisplayName : property.ToolTip).ToLatexValidString(),
                                                property.ToFormattedString().ToLatexValidString()});
                }
            }
        }
    }
}
