using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using FireDistance.Executors.ReportGenerator;
using Xunit;

// CReportGenerator.GenerateReport itself does not load under Mono (it drives the WPF progress
// dialog), so this checks what it takes from its own resources: the text of the chapter
// "Методика расчета" and the appendix image, read through the assembly's Properties.Resources.
public class ReportGeneratorTests
{
    static object Resource(string name) =>
        typeof(CReportGenerator).Assembly.GetType("FireDistance.Executors.Properties.Resources")
            .GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

    [Fact]
    public void MethodChapterAndCertificateComeFromTheEmbeddedResources()
    {
        // Intro is appended verbatim inside \chapter{Методика расчета}: body text only, naming the
        // allowed share of the critical flux and the normative limits.
        string intro = (string)Resource("Intro");
        Assert.DoesNotContain(@"\chapter", intro);
        Assert.DoesNotContain(@"\begin{document}", intro);
        Assert.Contains("0{,}8", intro);
        Assert.Contains("СП~4.13130.2013", intro);

        // The appendix saves the certificate as a JPEG file and includes that file.
        string image = Path.GetTempFileName();
        using (var cert = (Bitmap)Resource("FireCatCert"))
            cert.Save(image, ImageFormat.Jpeg);
        using (var saved = new Bitmap(image))
            Assert.Equal(ImageFormat.Jpeg, saved.RawFormat);
        File.Delete(image);
    }
}
