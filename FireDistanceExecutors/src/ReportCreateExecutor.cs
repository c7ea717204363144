/*
 * Produces the full Word report and single-object HTML previews by generating LaTeX and converting
 * it with the pandoc executable shipped under 3rdparty. CREATE_REPORT runs CReportGenerator inside
 * a progress dialog, converts the temporary .tex file to .docx, copies that to the requested
 * FileName and offers to open it. CREATE_REPORT_PREVIEW pipes one object's LaTeX through pandoc
 * into an HTML file and reports the outcome in the query's ResultCode. The _isInProcess and
 * _isCanceled flags are shared by the report run, the cancel-message handler and the exception
 * handler; once _isCanceled is set, the later report steps are skipped.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using telrara.Buses;
using telrara.Controls.Dialogs;
using telrara.Executors;
using telrara.Helpers;
using telrara.Info;
using telrara.Objects;
using FireDistance.BaseClasses;
using FireDistance.Controls.Dialogs;
using FireDistance.Info;
using FireDistance.Executors.ReportGenerator;


namespace FireDistance.Executors;

/// <summary>
/// Класс исполнителя, обеспечивающего формирование отчета в формате MS Word.
/// </summary>
public class ReportCreateExecutor : CExecutor
{
    #region Data members

    /// <summary>
    /// Reset at the start of each report. It is set by a cancel message, by an exception, or by a
    /// failed conversion, and each later stage checks it before continuing.
    /// </summary>
    private bool _isCanceled;
    /// <summary>
    /// True only while the generator runs inside the progress dialog, so a cancel message outside
    /// that window changes nothing.
    /// </summary>
    private bool _isInProcess;

    #endregion

    #region Constructors

    public override void initialize()
    {
        base.initialize();

        // Добавление поддержки команд.
        addOperationCode((int)FireDistanceQueryCode.CREATE_REPORT);
        addOperationCode((int)FireDistanceQueryCode.CREATE_REPORT_PREVIEW);

        // The subscription lets a cancel issued elsewhere in the application stop a running
        // report.
        MessageBus.subscribeToMessage((int)MessageCode.CANCEL_CURRENT_OPERATION, OnCancelCurrentOperation);
    }

    private void OnCancelCurrentOperation(object arg)
    {
        if (_isInProcess)
        {
            // The flag and the dialog are changed on the main thread, and the call waits, so
            // _isCanceled is already set when OnCancelCurrentOperation returns.
            ThreadHelper.RunInMainThreadWait(() =>
            {
                _isCanceled = true;
                FireDistanceProgressDialog.KillCurrentAction();
            });
        }
    }

    #endregion

    #region Private methods

    public override bool isCreatable()
    {
        return true;
    }

    private void ExceptionHandler(Exception e)
    {
        // Routing the error through the cancel path sets _isCanceled and kills the progress
        // action, which stops CreateReport after generation. The error dialog is marshalled
        // through the application dispatcher because this handler can run off the UI thread. A
        // ThreadAbortException gets no dialog.
        OnCancelCurrentOperation(null);
        if (!(e is ThreadAbortException))
            Application.Current.Dispatcher.Invoke(() => ErrorMessageDialog.ShowErrorMessageWithStackTrace(e, telrara.Properties.Resources.ReportCreationError));
    }

    public override void execute(IQuery query)
    {
        if (query == null)
            return;

        switch (query.OperationCode)
        {
            case (int)FireDistanceQueryCode.CREATE_REPORT:
                CreateReport(query);
                break;
            case (int)FireDistanceQueryCode.CREATE_REPORT_PREVIEW:
                CreateReportPreview(query);
                break;
            default:
                break;
        }
    }

    private void CreateReport(IQuery query)
    {
        string fileName = query.getParameter("FileName", string.Empty);
        // Both intermediate files use fixed names in the temp folder, so each run overwrites the
        // files of the previous run.
        string latexFileName = Path.GetTempPath() + "FireDistanceReport.tex";
        string docxFileName = Path.GetTempPath() + "FireDistanceReport.docx";

        // The selection is cleared while the generator runs and restored afterwards, whether the
        // run finished or was cancelled.
        var selObj = _model.Cursor.Object;
        _model.Cursor.Object = null;
        _isInProcess = true;
        _isCanceled = false;
        Action<Exception> ExceptionHandlerAction = ExceptionHandler;
        // Counts the reporting objects that are not neighbours and are either not deactivatable or
        // enabled. StartProgress adds four to this count for the maximum; for example, 3 such
        // objects give a maximum of 7.
        int reportingObjectsCount = _model.getAllObjects()
            .Where(o => o is IReportingObject)
            .Where(o => !(o is INeighbour))
            .Where(o => !(o is IDeactivatableObject deactivatable) || deactivatable.IsEnabled)
            .Count();
        FireDistanceProgressDialog.StartProgress("FireDistance", telrara.Properties.Resources.ReportCreateProgress, reportingObjectsCount + 4, true, false, _model,
            () =>
            {
                try
                {
                    CReportGenerator generator = new CReportGenerator(_model);
                    generator.GenerateReport(latexFileName);
                }
                catch (Exception e)
                {
                    // Exceptions in the dialog action do not escape it. The handler marks the run
                    // as cancelled, so the checks below stop the pipeline.
                    ExceptionHandlerAction.DynamicInvoke(e);
                }
            }
        );
        _isInProcess = false;
        _model.Cursor.Object = selObj;
        if (_isCanceled)
            return;

        try
        {
            // ConvertToDocx shows its own message before returning false. Turning that false into
            // a cancel skips the copy and open steps.
            _isCanceled = !ConvertToDocx(latexFileName, docxFileName);
            FireDistanceProgressDialog.IncProgress(1);
        }
        catch(Exception e)
        {
            ExceptionHandlerAction.DynamicInvoke(e);
        }
        if (_isCanceled)
            return;
		// A failed or declined copy ends quietly. The finished message is sent only once the
		// report file is in place.
		if (!TryToCopyFile(docxFileName, fileName))
			return;
		MessageBus.sendMessage((int)FireDistanceMessageCode.REPORT_CREATION_FINISHED, null);
		TryToOpenFileQueryDialog(telrara.Properties.Resources.OpenReportQuery, fileName);
    }

	private bool ConvertToDocx(string latexFileName, string docxFileName)
	{
		try
		{
			// Paths are built from the entry assembly's folder, so pandoc and the template
			// stylesheet must sit under 3rdparty\LaTeX beside the executable.
			string executableFileName = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\3rdparty\\LaTeX\\pandoc.exe";
			string styleFileName = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\3rdparty\\LaTeX\\stylesheet.docx";
			string userStylesDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\FireDistance\\Styles\\";
			Directory.CreateDirectory(userStylesDir);
			// The bundled stylesheet is copied to the user's application data folder only when no
			// copy exists there. A user's edits to that copy therefore survive, and the copy
			// becomes the reference document for every later report.
			if (!File.Exists(userStylesDir + "stylesheet.docx"))
				File.Copy(styleFileName, userStylesDir + "stylesheet.docx");
			styleFileName = userStylesDir + "stylesheet.docx";

			using System.Diagnostics.Process pProcess = new System.Diagnostics.Process();
			pProcess.StartInfo.FileName = executableFileName;
			// -s makes a standalone document. --toc adds a table of contents titled by toc-title.
			// --reference-doc takes the Word styles from the user's stylesheet copy.
			pProcess.StartInfo.Arguments = "-s --toc \"" + latexFileName + "\" -o \"" + docxFileName + "\"" +
										 " --reference-doc=\"" + styleFileName + "\"" +
										 " -M lang=ru-RU -M toc-title=\"Оглавление\"";
			pProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
			pProcess.StartInfo.CreateNoWindow = true;
			pProcess.StartInfo.UseShellExecute = false;
			pProcess.EnableRaisingEvents = true;
			pProcess.StartInfo.RedirectStandardError = true;
			pProcess.Start();
			// stderr is read to its end before the wait, so pandoc never blocks on a full pipe.
			string er = pProcess.StandardError.ReadToEnd();
			pProcess.WaitForExit();
			// Any text on stderr, even a warning, counts as failure: the text is shown to the user
			// and the method returns false.
			if (!string.IsNullOrWhiteSpace(er))
			{
				MessageBox.Show(er, telrara.Properties.Resources.ReportCreationError, MessageBoxButton.OK, MessageBoxImage.Error);
				return false;
			}
		}
		catch (Exception e)
		{
			if (!(e is ThreadAbortException))
				ErrorMessageDialog.ShowErrorMessageWithStackTrace(e, telrara.Properties.Resources.ReportCreationError);
			return false;
		}
		return true;
	}

	private bool TryToCopyFile(string source, string destination)
	{
		// Loops until the copy succeeds or the user answers anything but Yes; for example, a
		// destination held open by Word keeps the prompt coming back.
		while(true)
		{
            try
            {
                File.Copy(source, destination, overwrite: true);
                return true;
            }
            catch(System.SystemException)
            {
                if (MessageBox.Show($"Не удается заменить файл {destination}.{Environment.NewLine}Если файл открыт, закройте его и повторите попытку.{Environment.NewLine}Повторить попытку?", "Ошибка записи файла", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) != MessageBoxResult.Yes)
                    return false;
            }
        }
	}

	/// <summary>
	/// Returns true only when the user agreed and the start succeeded. Declining the first question
	/// returns false without trying to open the file.
	/// </summary>
	private bool TryToOpenFileQueryDialog(string messageBoxText, string filename)
	{
        if (MessageBox.Show(messageBoxText, telrara.Properties.Resources.Report, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
        {
            while (true)
            {
                try
                {
                    System.Diagnostics.Process.Start(filename);
                    return true;
                }
                catch (Exception e)
                {
                    if (MessageBox.Show("Ошибка при открытии файла: " + e.Message + Environment.NewLine + "Повторить попытку?", telrara.Properties.Resources.Error, MessageBoxButton.YesNo, MessageBoxImage.Error) != MessageBoxResult.Yes)
                        return false;
                }
            }
        }
        return false;
    }

	/// <summary>
	/// Builds an HTML preview of one object. ResultCode is RESULT_FAILURE when the LaTeX is empty or
	/// conversion fails, and RESULT_SUCCESS otherwise.
	/// </summary>
	private void CreateReportPreview(IQuery query)
	{
		IReportingObject repObj = query.getParameter<IReportingObject>("ReportingObject");
		string latexFileName = query.getParameter<string>("LatexFileName");
		string htmlFileName = query.getParameter<string>("HtmlFileName");

		// An empty or whitespace-only preview text fails the query before pandoc is started.
		string latex = CReportGenerator.GenerateReportPreview(repObj);
		if (string.IsNullOrWhiteSpace(latex))
		{
			query.ResultCode = ResultCode.RESULT_FAILURE;
			return;
		}

		if (!ConvertToHtml(latex, htmlFileName))
		{
			query.ResultCode = ResultCode.RESULT_FAILURE;
			return;
		}

		// Deleting an existing file at LatexFileName is best effort; a failure is swallowed and
		// does not change the success result.
		try
		{
			if (File.Exists(latexFileName))
				File.Delete(latexFileName);
		}
		catch (Exception) { }
		query.ResultCode = ResultCode.RESULT_SUCCESS;
	}

	private bool ConvertToHtml(string latex, string htmlFileName)
	{
		try
		{
			string html = string.Empty;
			string executableFileName = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\3rdparty\\LaTeX\\pandoc.exe";
			string mathJaxFile = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\3rdparty\\MathJax\\es5\\tex-mml-chtml.js";
			string templateFile = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + "\\3rdparty\\LaTeX\\template.html";

			using System.Diagnostics.Process pProcess = new System.Diagnostics.Process();
			pProcess.StartInfo.FileName = executableFileName;
			// With no input or output file arguments, pandoc reads LaTeX from stdin and writes
			// HTML to stdout. MathJax and the HTML template are taken from the bundled folders.
			pProcess.StartInfo.Arguments = "--from=latex --standalone" +
										 $" --mathjax=\"{mathJaxFile}\"" +
										 $" --template=\"{templateFile}\"" +
										 " -M lang=ru-RU";
			pProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
			pProcess.StartInfo.CreateNoWindow = true;
			pProcess.StartInfo.UseShellExecute = false;
			pProcess.EnableRaisingEvents = true;
			pProcess.StartInfo.RedirectStandardError = true;
			pProcess.StartInfo.RedirectStandardInput = true;
			pProcess.StartInfo.RedirectStandardOutput = true;
			pProcess.Start();
			// stderr is read alongside stdout, so pandoc never blocks on a full error pipe.
			var errorReading = pProcess.StandardError.ReadToEndAsync();

			{
				using StreamWriter sw = new StreamWriter(pProcess.StandardInput.BaseStream, System.Text.Encoding.UTF8);
				// The writer is disposed before output is read, which closes stdin so pandoc sees
				// the end of input and can finish.
				sw.Write(latex);
			}
			{
				using StreamReader sr = new StreamReader(pProcess.StandardOutput.BaseStream, System.Text.Encoding.UTF8);
				html = sr.ReadToEnd();
			}
			pProcess.WaitForExit();
			string er = errorReading.Result;
			if (!string.IsNullOrWhiteSpace(er))
			{
				MessageBox.Show(er, telrara.Properties.Resources.ReportCreationError, MessageBoxButton.OK, MessageBoxImage.Error);
				return false;
			}
			// Empty HTML output writes no file, yet the method still returns true.
			if (!string.IsNullOrWhiteSpace(html))
				File.WriteAllText(htmlFileName, html);
		}
		catch (Exception e)
		{
			ErrorMessageDialog.ShowErrorMessageWithStackTrace(e, telrara.Properties.Resources.ReportCreationError);
			return false;
		}
		return true;
	}
	#endregion
}
