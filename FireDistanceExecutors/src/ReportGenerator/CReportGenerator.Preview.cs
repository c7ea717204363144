/*
 * Prefixes one object's own LaTeX with an empty title to form its preview.
 */
using FireDistance.BaseClasses;

namespace FireDistance.Executors.ReportGenerator;

public partial class CReportGenerator
{
	public static string GenerateReportPreview(IReportingObject repObj)
	{
		return "\\title{ }" + repObj.LatexCode;
	}
}
