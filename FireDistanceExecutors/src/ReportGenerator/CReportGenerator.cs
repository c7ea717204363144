/*
 * Writes the whole project report as one LaTeX document. The document holds a title block, a
 * general-information chapter with placeholder text, the methodology text from resources, and one
 * chapter per non-neighbour building. Each building chapter has property tables for the building
 * and each neighbour child, followed by the building's own LaTeX. A reference list and an appendix
 * figure close the document. The text accumulates in a StringBuilder handed out by CLatexDocument
 * and is written to the file only after the document's using block ends. Each chapter advances the
 * shared progress dialog by one, and the dialog is closed after the file is written.
 */
using telrara.Buses;
using telrara.Model;
using telrara.Objects;
using FireDistance.BaseClasses;
using FireDistance.Controls.Dialogs;
using LaTeX;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

namespace FireDistance.Executors.ReportGenerator;

public partial class CReportGenerator
{
    private readonly IModel _model;

    public CReportGenerator(IModel model)
    {
        _model = model;
    }

    public void GenerateReport(string fileName)
    {
        StringBuilder document;
        using (CLatexDocument doc = new CLatexDocument(out document))
        {
            string titleProjectName = ParameterBus.getParameter<string>("ProjectName", string.Empty);
            // An empty ProjectName falls back to FireDistance. Otherwise only the file name
            // without folder or extension is used; for example, a path ending in Plant.prj gives
            // Plant.
            if (string.IsNullOrWhiteSpace(titleProjectName))
                titleProjectName = "FireDistance";
            else
                titleProjectName = Path.GetFileNameWithoutExtension(titleProjectName);
            // Names pass through ToLatexValidString before entering LaTeX commands. The C# literal
            // yields a LaTeX line break, which puts the resource text on a second title line.
            doc.AppendLine("\\title{" + titleProjectName.ToLatexValidString() + " \\\\" + telrara.Properties.Resources.AboutFireDistance + "}");
            doc.AppendLine("\\author{" + ParameterBus.getParameter<string>("ProgramName", string.Empty) + "}");
            doc.AppendLine("\\maketitle");
            doc.AppendLine("\\tableofcontents");
            doc.AddParagraph(" ");

            using (CLatexChapter chapter = doc.NewChapter("Общие сведения об объекте"))
            {
                doc.AddParagraph("(пользователь приводит общие данные об объекте расчета. Описывает общие сведения, расположение, назначение, и другую необходимую информацию)");
                FireDistanceProgressDialog.IncProgress(1);
            }

            using (CLatexChapter chapter = doc.NewChapter("Методика расчета"))
            {
                doc.AppendLine(Properties.Resources.Intro);
                FireDistanceProgressDialog.IncProgress(1);
            }

            // Здания.
            foreach (var building in _model.getObjectsCastSorted<IBuilding>().Where(b => !(b is INeighbour)))
            {
                using (CLatexChapter chapter = doc.NewChapter($"Здание «{building.Name.ToLatexValidString()}»"))
                {
                    using (CLatexSection section = doc.NewSection("Исходные данные"))
                    {
                        {
                            using CLatexSubSection subSection = doc.NewSubSection($"Характеристики здания «{building.Name.ToLatexValidString()}»");
                            building.AddPropertiesTable(doc, new string[] { "WallMaterials", "WindowsWidthCalcMethod" }, true);
                        }
                        // Neighbours are taken from each building's sorted children. Because the
                        // outer loop excludes INeighbour buildings, a neighbour is reported only
                        // under its parent and never as a chapter of its own.
                        foreach (var neighbour in building.getChildsCastSorted<INeighbour>())
                        {
                            using CLatexSubSection subSection = doc.NewSubSection($"Характеристики соседнего здания «{neighbour.Name.ToLatexValidString()}»");
                            neighbour.AddPropertiesTable(doc, new string[] { "WallMaterials", "WindowsWidthCalcMethod" }, true);
                        }

                        doc.AppendLine(building.LatexCode);

                        FireDistanceProgressDialog.IncProgress(1);
                    }
                }
            }

            using (CLatexChapter chapter = doc.NewChapter("Перечень исходных данных и используемых источников информации"))
            {
                // The counter numbers the references in the order they are added; each new entry
                // using ++i keeps the numbering continuous.
                int i = 0;
                doc.AddParagraph($"{++i}.~Федеральный закон от 22.07.2008 №~123-ФЗ «Технический регламент о требованиях пожарной безопасности».");
                doc.AddParagraph($"{++i}.~СП~4.13130.2013. Системы противопожарной защиты. Ограничение распространения пожара на объектах защиты. Требования к объемно-планировочным и конструктивным решениям (в~ред. от~27.06.2023).");
                FireDistanceProgressDialog.IncProgress(1);
            }

            // Приложение.
            using (CLatexChapter chapter = doc.NewChapter("Приложение"))
            {
                doc.AddParagraph(string.Empty);
                // The embedded certificate bitmap is saved as a JPEG temp file because AddFigure
                // is given an image path rather than the bitmap.
                string image = TempFilesBus.GetTempFileName("FireCatCert.jpg");
                using (var certificate = Properties.Resources.FireCatCert)
                    certificate.Save(image, ImageFormat.Jpeg);
                doc.AddFigure(image);
                FireDistanceProgressDialog.IncProgress(1);
            }
        }

        // Writing happens only after the using block has disposed the document and its chapters.
        File.WriteAllText(fileName, document.ToString());
        FireDistanceProgressDialog.CloseDialog();
    }
}
