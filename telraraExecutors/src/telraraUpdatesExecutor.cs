/*
 * Checks a web version list for a newer release of the program and, if the user agrees, downloads
 * and starts the installer. execute reads the list from url and compares the entry for the program
 * short name with the version numbers on ParameterBus. Unless that release was skipped before, it
 * shows UpdatesDialog on the UI thread. An accepted download runs asynchronously into the temp
 * folder while a long-operation lock disables the main window. When the download completes, the
 * lock is lifted and the file is started before the main window closes.
 */
using telrara.Controls;
using telrara.Utils;
using telrara.Info;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows;

namespace telrara.Executors
{
    public class telraraUpdatesExecutor : CExecutor
    {
        public override void initialize()
        {
            base.initialize();
            addOperationCode((int)QueryCode.CHECK_UPDATES);
        }

        public override bool isCreatable()
        {
            return true;
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            // Without a version list url nothing is checked; UpdatesUrl is the installer location
            // and is used only if the user accepts.
            string url = query.getParameter<string>("url", "");
            if (string.IsNullOrWhiteSpace(url))
                return;

            string updateFileUrl = query.getParameter<string>("UpdatesUrl", "");

            string progName = Buses.ParameterBus.getParameter<string>("ProgramShortName");
            int progVer = Buses.ParameterBus.getParameter<int>("ProgramVersion");
            int progSubVer = Buses.ParameterBus.getParameter<int>("ProgramSubversion");
            int progBuild = Buses.ParameterBus.getParameter<int>("ProgramBuild");

            // Any network, parsing or dialog failure inside this block ends the check silently.
            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.UserAgent = progName;
                using WebResponse resp = request.GetResponse();
                using StreamReader sr = new StreamReader(resp.GetResponseStream());
                string readStr = "";

                int lineCount = 0;
                int vers = 0;
                int subvers = 0;
                int build = 0;

                // readStr starts empty so the loop is entered. ReadLine returns null at the end of
                // the stream, which takes the continue and then fails the loop test.
                while (readStr != null)
                {
                    lineCount++;
                    readStr = sr.ReadLine();
                    if (string.IsNullOrWhiteSpace(readStr))
                        continue;
                    // Only the first line beginning with the program short name is used, in the
                    // form name;version;subversion;build.
                    if (readStr.StartsWith(progName))
                    {
                        string[] values = readStr.Split(new char[] {';' });
                        // With fewer than four fields the versions stay 0.
                        if (values.Length < 4)
                            break;
                        // A field that fails to parse becomes 0.
                        int.TryParse(values[1], out vers);
                        int.TryParse(values[2], out subvers);
                        int.TryParse(values[3], out build);
                        break;
                    }
                }

                // Compares version first, then subversion, then build. Example: server line
                // Prog;2;5;17 against local 2.4.30 is newer because 5 > 4, even though 17 < 30.
                if (vers > progVer || (vers == progVer && subvers > progSubVer) || (vers == progVer && subvers == progSubVer && build > progBuild))
                {
                    string serverProgramName = string.Format("{0} {1}.{2}.{3}", progName, vers, subvers, build);
                    // A release the user chose to skip is stored as e.g. "Prog 2.5.17" and
                    // suppresses the dialog only for that exact name, so any later release shows
                    // it again.
                    string skipedUpdatesVersion = Buses.ConfigBus.getParameter<string>("SkipUpdatesVersion", "");
                    if (skipedUpdatesVersion == serverProgramName)
                        return;
                    showNeedUpdateMessage(serverProgramName, updateFileUrl);
                }
            }
            catch (Exception)
            {
            }
        }

        void showNeedUpdateMessage(string serverProgramName, string updatesUrl)
        {
            Window mainWindow = telrara.Buses.ParameterBus.getParameter<Window>("MainWindow");
            if (mainWindow == null)
                return;
            if (!mainWindow.Dispatcher.CheckAccess())
            {
                mainWindow.Dispatcher.Invoke(new Action<string, string>(showNeedUpdateMessage), serverProgramName, updatesUrl);
                return;
            }

            UpdatesDialog dialog = new UpdatesDialog();
            dialog.setVersion(serverProgramName);
            dialog.ShowDialog();

            UpdatesDialog.UpdatesDialogResult result = dialog.getDialogResult();
            // REPEAT_LATER does nothing, so the next check asks again.
            if (result == UpdatesDialog.UpdatesDialogResult.REPEAT_LATER)
                return;

            if (result == UpdatesDialog.UpdatesDialogResult.SKIP_VERSION)
            {
                Buses.ConfigBus.setParameter("SkipUpdatesVersion", serverProgramName);
                return;
            }

            Action<string> downloadDelegate = downloadUpdates;
            // BeginInvoke runs downloadUpdates on another thread and calls onDownloadFinished with
            // updatesUrl as AsyncState; the window lock is requested right after.
            downloadDelegate.BeginInvoke(updatesUrl, onDownloadFinished, updatesUrl);
            telrara.Buses.MessageBus.sendQuery((int)QueryCode.SET_LONG_OPERATION_START);
        }
        void onDownloadFinished(IAsyncResult result)
        {
            telrara.Buses.MessageBus.sendQuery((int)QueryCode.SET_LONG_OPERATION_END);
            string fileName = result.AsyncState as string;
            if (string.IsNullOrWhiteSpace(fileName))
                return;
            // Rebuilds from the URL's last segment the same temp path that downloadUpdates wrote
            // to. If the download failed, the file is gone and installUpdates reports it as not
            // found.
            string updatefile = System.IO.Path.GetTempPath() + System.IO.Path.GetFileName(fileName);
            installUpdates(updatefile);
        }
        void downloadUpdates(string url)
        {
            // Example: a url ending in /setup.exe saves to setup.exe in the temp folder, replacing
            // any earlier copy.
            string updatefile = System.IO.Path.GetTempPath() + System.IO.Path.GetFileName(url);
            try
            {
                WebRequest webRequest = WebRequest.Create(url);

                using WebResponse webResponse = webRequest.GetResponse();
                using Stream stream = webResponse.GetResponseStream();
                long contentLength = webResponse.ContentLength;
                using (FileStream fs = new FileStream(updatefile, FileMode.Create))
                {
                    int len = 0;
                    long allLen = 0;
                    byte[] buffer = new byte[1024];
                    while ((len = stream.Read(buffer, 0, 1024)) > 0)
                    {
                        fs.Write(buffer, 0, len);
                        allLen += len;
                        int procent = 0;
                        if (contentLength > 0)
                        {
                            // Float division keeps the ratio from truncating to 0, e.g. 512 of
                            // 2048 bytes gives 25. An unknown length (ContentLength of -1) reports
                            // 0 throughout.
                            procent = (int)(((float)allLen / contentLength) * 100);
                        }
                        // Sent for each chunk of up to 1024 bytes; each SHOW_PROGRESS message also
                        // restarts the long-operation unlock timer.
                        updateProgress("DownloadingUpdates", procent);
                    }
                }

            }
            catch (Exception)
            {
                // A failed or broken download leaves no file behind, so the installer is not started.
                File.Delete(updatefile);
            }
        }

        void installUpdates(string fileName)
        {
            Window mainWindow = telrara.Buses.ParameterBus.getParameter<Window>("MainWindow");
            if (mainWindow == null)
                return;
            if (!mainWindow.Dispatcher.CheckAccess())
            {
                mainWindow.Dispatcher.Invoke(new Action<string>(installUpdates), fileName);
                return;
            }
            if (!File.Exists(fileName))
            {
                MessageBox.Show(string.Format(Properties.Resources.FileNotFoundError, fileName));
                return;
            }
            // The main window is closed right after the installer process is started.
            System.Diagnostics.Process.Start(fileName);
            mainWindow.Close();
        }

        void updateProgress(string title, int procent)
        {
            IProgressInfo info = new CProgressInfo();
            // The title text doubles as the resource key, and the same localized string serves as
            // both title and message.
            info.Title = Properties.Resources.ResourceManager.GetString(title);
            info.Message = Properties.Resources.ResourceManager.GetString(title);
            info.Procent = procent;
            info.Timeout = 5;
            if (procent >= 100)
                info.Timeout = 0;
            telrara.Buses.MessageBus.sendMessage((int)MessageCode.SHOW_PROGRESS, info);
        }
    }
}
