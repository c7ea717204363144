/*
 * Handles the save, save-as, open and unsaved-changes-check queries for project files. A project
 * is a zip package holding the object list in /objects.xml, data records in /data.csv, a "key =
 * value" manifest and one part per resource file. Saving and loading run on a background delegate,
 * bracketed by SET_LONG_OPERATION_START and SET_LONG_OPERATION_END queries. Their callbacks
 * refresh the recent-files list in ConfigBus and send finish messages. The project file name,
 * project name and changed flag are shared through ParameterBus, and a try-lock makes a save that
 * cannot take the lock return without writing.
 */
using telrara.Buses;
using telrara.Data;
using telrara.Helpers;
using telrara.Objects;
using telrara.Project;
using telrara.Properties;
using telrara.Utils;
using telrara.Info;
using telrara.Types;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Threading;
using System.Windows;

namespace telrara.Executors
{
    public class telraraProjectRoutinsExecutor : CExecutor
    {
        /// <summary>
        /// Taken by saveProjectAction through TryLock; when HasLock is false, that save is skipped
        /// instead of waiting.
        /// </summary>
        private readonly object _save_lock = new object();


        public override void initialize()
        {
            base.initialize();

            // These four codes are the ones execute dispatches on.
            addOperationCode((int)QueryCode.SAVE_PROJECT);
            addOperationCode((int)QueryCode.SAVE_AS_PROJECT);
            addOperationCode((int)QueryCode.OPEN_PROJECT);
            addOperationCode((int)QueryCode.CHECK_MODEL_CHANGES_SAVED);
        }

        public override bool isCreatable()
        {
            return true;
        }

        public override void execute(IQuery query)
        {
            if (query == null)
            {
                return;
            }

            // Any other operation code falls through the switch and does nothing.
            switch (query.OperationCode)
            {
                case (int)QueryCode.SAVE_PROJECT:
                    saveProject(query);
                    break;

                case (int)QueryCode.SAVE_AS_PROJECT:
                    saveAsProject(query);
                    break;

                case (int)QueryCode.OPEN_PROJECT:
                    openProject(query);
                    break;

                case (int)QueryCode.CHECK_MODEL_CHANGES_SAVED:
                    checkModelChangesSaved(query);
                    break;
            }
        }

        private void saveProject(IQuery query)
        {
            string fileName = ParameterBus.getParameter(ParameterNames.PROJECT_FILE_NAME, string.Empty);
            // With no file name yet, for example after a new project, saving turns into save-as.
            // That sets IS_OPERATION_CANCELLED on this same query if the dialog is dismissed.
            if (string.IsNullOrWhiteSpace(fileName))
            {
                saveAsProject(query);
                return;
            }

            // This catch only sees errors raised before the background save starts; errors inside
            // the save are reported by saveProjectAction itself.
            try
            {
                bool IsAutoSaveProject = query.getParameter<bool>(ParameterNames.IS_AUTOSAVE_PROJECT, false);
                saveProject(fileName, IsAutoSaveProject);
            }
            catch (Exception exp)
            {
                MessageBox.Show(Resources.SaveProjectError + ": " + exp.Message);
            }
        }

        private void saveAsProject(IQuery query)
        {
            // With the default extension "xml", the dialog gets DefaultExt ".xml" and the filter
            // "(.xml)|*.xml".
            string fileExtension = ParameterBus.getParameter(ParameterNames.PROJECT_FILE_EXTENSION, "xml");
            string projectFileName = ParameterBus.getParameter(ParameterNames.PROJECT_FILE_NAME, string.Empty);

            string initialFolder = string.Empty;
            if (!string.IsNullOrWhiteSpace(projectFileName))
            {
                initialFolder = Path.GetDirectoryName(projectFileName);
            }

            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.InitialDirectory = initialFolder;
            dialog.FileName = projectFileName;
            dialog.DefaultExt = "." + fileExtension;
            dialog.Filter = string.Format("(.{0})|*.{0}", fileExtension);

            bool? dialogResult = dialog.ShowDialog();
            // GetValueOrDefault turns a null dialog result into false, so closing the dialog
            // counts as a cancel that checkModelChangesSaved can read back.
            if (!dialogResult.GetValueOrDefault())
            {
                query.setParameter(ParameterNames.IS_OPERATION_CANCELLED, true);
            }

            if (!dialogResult.GetValueOrDefault())
            {
                return;
            }

            try
            {
                // Save-as never writes a backup, so a successful save records the chosen path as
                // the project file.
                saveProject(dialog.FileName, false);
            }
            catch (Exception exp)
            {
                MessageBox.Show(Resources.SaveProjectError + ": " + exp.Message);
            }
        }

        private void openProject(IQuery query)
        {
            // A FILE_NAME on the query skips the dialog; an empty or blank one asks the user to
            // pick a file.
            string fileName = query.getParameter<string>(ParameterNames.FILE_NAME, string.Empty);
            if (string.IsNullOrWhiteSpace(fileName))
            {
                string fileExtension = ParameterBus.getParameter(ParameterNames.PROJECT_FILE_EXTENSION, "xml");
                string projectFileName = ParameterBus.getParameter(ParameterNames.PROJECT_FILE_NAME, string.Empty);

                string initialFolder = string.Empty;
                if (!string.IsNullOrWhiteSpace(projectFileName))
                {
                    initialFolder = Path.GetDirectoryName(projectFileName);
                }

                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
                dialog.InitialDirectory = initialFolder;
                dialog.FileName = projectFileName;
                dialog.DefaultExt = "." + fileExtension;
                dialog.Filter = string.Format("(.{0})|*.{0}", fileExtension);

                // Cancelling here returns before the model is cleared, so the current project
                // stays loaded.
                if (!dialog.ShowDialog().GetValueOrDefault())
                {
                    return;
                }

                fileName = dialog.FileName;
            }

            try
            {
                // This catch covers errors thrown before the background load starts; errors during
                // the load are reported by openProjectAction.
                openProject(fileName);
            }
            catch (Exception exp)
            {
                MessageBox.Show(Resources.OpenProjectError + ": " + exp.Message);
            }
        }

        private void saveProject(string fileName, bool IsAutoSaveProject)
        {
            // BeginInvoke runs saveProjectAction on a worker thread and calls onSaveCallback when
            // it ends, so this method returns before the file is written.
            Action<string, bool> action = saveProjectAction;

            // START goes out before the work is queued, so the END sent from the callback always
            // follows it.
            MessageBus.sendQuery((int)QueryCode.SET_LONG_OPERATION_START);
            action.BeginInvoke(fileName, IsAutoSaveProject, onSaveCallback, null);
        }

        private void onSaveCallback(IAsyncResult result)
        {
            // Runs when the background save ends, whether it wrote the file, was skipped by the
            // lock or failed. The recent list is rebuilt from PROJECT_FILE_NAME, which only a
            // non-autosave save changes.
            MessageBus.sendQuery((int)QueryCode.SET_LONG_OPERATION_END);
            updateLastFileList();

            MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS, null);

            // The message carries whether the project is saved now: a failed or skipped save leaves
            // it changed, so a close, new or open that waits on the save does not go ahead.
            MessageBus.sendMessage((int)MessageCode.PROJECT_SAVE_FINISHED, !ParameterBus.getParameter(ParameterNames.IS_MODEL_CHANGED, true));
        }

        private void openProject(string fileName)
        {
            // Clearing, undo reset and the view refresh run on the calling thread before the
            // background load, so the loader fills an empty model. If the load then fails, the
            // model stays empty.
            MessageBus.sendQuery((int)QueryCode.CLEAR_MODEL);
            MessageBus.sendQuery((int)QueryCode.RESET_UNDO_REDO_STACK);
            MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS, null);

            Action<string> action = openProjectAction;

            MessageBus.sendQuery((int)QueryCode.SET_LONG_OPERATION_START);
            // The flag stays true for the whole load and is cleared in onOpenCallback.
            ParameterBus.setParameter(ParameterNames.IS_LONG_OPERATION_PROCESSING, true);
            action.BeginInvoke(fileName, onOpenCallback, null);
        }

        private void onOpenCallback(IAsyncResult result)
        {
            MessageBus.sendQuery((int)QueryCode.SET_LONG_OPERATION_END);
            ParameterBus.setParameter(ParameterNames.IS_LONG_OPERATION_PROCESSING, false);

            updateLastFileList();

            MessageBus.sendMessage((int)MessageCode.PROJECT_OPEN_FINISHED, null);
            MessageBus.sendMessage((int)MessageCode.UPDATE_ALL_VIEWS, null);
            // Runs only after PROJECT_OPEN_FINISHED and the view refresh, so it works on the fully loaded
            // model.
            MessageBus.sendQuery((int)QueryCode.COMPUTE_CONNECTED);
            GC.Collect();
        }

        /// <summary>
        /// Runs action up to five times, pausing 2000 / 5 = 400 ms after each failure except the
        /// last, so a file gets at most four pauses (1600 ms). If every attempt fails, it shows an
        /// error box with the file name and the attempt count. It then rethrows the last exception,
        /// which saveProjectAction's catch reports as a save error.
        /// </summary>
        private void safeSaveTryCount(Action action, string fileName)
        {
            int MAX_SAVE_TIMEOUT = 2000;
            int MAX_TRY_SAVE_COUNT = 5;
            int tryCount = 0;
            Exception ex = null;

            int timeout = MAX_SAVE_TIMEOUT / MAX_TRY_SAVE_COUNT;

            while (true)
            {
                try
                {
                    ++tryCount;
                    action();
                    // Clearing the stored exception on success keeps an earlier failed attempt
                    // from being rethrown.
                    ex = null;
                    break;
                }
                catch (Exception exp)
                {
                    ex = exp;
                }

                // No pause after the final attempt, when the remaining count is already 1.
                if (timeout > 0 && MAX_TRY_SAVE_COUNT > 1)
                {
                    Thread.Sleep(timeout);
                }

                // The constant doubles as the remaining-attempt counter, going 5, 4, 3, 2, 1, 0;
                // at 0 the loop stops. A timeout of 0 or less also stops the loop after the first
                // failure.
                --MAX_TRY_SAVE_COUNT;
                if (MAX_TRY_SAVE_COUNT <= 0 || timeout <= 0)
                {
                    break;
                }
            }

            if (ex != null)
            {
                MessageBox.Show(string.Format("Не удалось сохранить файл {0}. Попыток: {1}", fileName, tryCount), "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                throw ex;
            }
        }

        private void saveProjectAction(string fileName, bool IsAutoSaveProject)
        {
            // Disposing the TryLock at the end of the using block releases the lock on every
            // return path.
            using (TryLock @lock = new TryLock(_save_lock))
            {
                if (!@lock.HasLock)
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(fileName))
                {
                    return;
                }

                if (IsAutoSaveProject)
                {
                    // An autosave writes a side file, for example "plant.xml" becomes
                    // "plant.xml.backup". The main file is left untouched, and so are the project
                    // name and changed flag.
                    fileName = fileName + ".backup";
                }

                ProjectPackageManager packageManager = new ProjectPackageManager();

                try
                {
                    updateProgress("SavingProject", 0);

                    List<IObject> objectList = _model.getAllObjects();
                    string tempFolderPath = Path.GetTempPath();

                    // The object list is serialized into a random temp file. The still-open stream
                    // becomes the /objects.xml part before the temp file is deleted.
                    string tempObjectsFileName = tempFolderPath + Path.GetRandomFileName();
                    using (FileStream xmlStream = new FileStream(tempObjectsFileName, FileMode.Create))
                    {
                        ObjectListSerializer objectSerializer = new XmlObjectListSerializer();
                        objectSerializer.serialize(objectList, xmlStream, onSaveObjectsProgress);

                        // An existing package has its part replaced with retries; a missing file
                        // gets a new package in one attempt.
                        if (File.Exists(fileName))
                        {
                            safeSaveTryCount(() => { packageManager.saveToPackageReplaceExisting(fileName, "/objects.xml", xmlStream); }, fileName);
                        }
                        else
                        {
                            packageManager.saveToNewPackage(fileName, "/objects.xml", xmlStream);
                        }
                    }
                    File.Delete(tempObjectsFileName);

                    CQuery getDataQuery = new CQuery((int)QueryCode.GET_ALL_DATA);
                    // sendQuery fills the query's DATA parameter synchronously, so the dataset can
                    // be read back on the next line.
                    MessageBus.sendQuery(getDataQuery);
                    // The dataset comes from whichever data readers answer
                    // GET_ALL_DATA. This method serializes whatever dictionary is
                    // returned.
                    Dictionary<string, List<IDataRecord>> dataset = getDataQuery.getParameter<Dictionary<string, List<IDataRecord>>>(ParameterNames.DATA);

                    string tempCsvDataFileName = tempFolderPath + Path.GetRandomFileName();
                    using (FileStream csvStream = new FileStream(tempCsvDataFileName, FileMode.Create))
                    {
                        DataSerializer csvDataSerializer = new CSVDataSerializer();
                        csvDataSerializer.serialize(dataset, csvStream, onSaveDataProgress);
                        safeSaveTryCount(() => { packageManager.saveToPackageReplaceExisting(fileName, "/data.csv", csvStream); }, fileName);
                    }
                    File.Delete(tempCsvDataFileName);

                    Dictionary<string, string> projectInfo = getProjectInfo();
                    // The manifest is written as "key = value" lines, the format openProjectAction
                    // splits on '='.
                    using (MemoryStream infoStream = new MemoryStream())
                    {
                        using (StreamWriter infoWriter = new StreamWriter(infoStream))
                        {
                            foreach (var kvp in projectInfo)
                            {
                                infoWriter.WriteLine(kvp.Key + " = " + kvp.Value);
                            }
                            infoWriter.Flush();
                            // Flushing pushes the writer's buffer into the memory stream, and the
                            // rewind lets the package manager read it from the start.
                            infoStream.Position = 0;

                            safeSaveTryCount(() => { packageManager.saveToPackageReplaceExisting(fileName, "/manifest.txt", infoStream); }, fileName);
                        }
                    }

                    GC.Collect();

                    // Collects every part name the saved project still refers to; only these keys
                    // reach removeNonUsingParts. The three fixed parts are listed so they are
                    // always kept.
                    Dictionary<string, string> resources = new Dictionary<string, string>();
                    resources.Add("/objects.xml", "/objects.xml");
                    resources.Add("/data.csv", "/data.csv");
                    resources.Add("/manifest.txt", "/manifest.txt");

                    List<string> partNames = new List<string>();
                    List<string> fileNames = new List<string>();
                    List<KeyValuePair<string, string>> dublicateParts = new List<KeyValuePair<string, string>>();

                    // For each object, serializable resource properties and its resource list give
                    // two things: parts to write, for files that exist on disk, and part names to
                    // keep.
                    for (int i = 0; i < objectList.Count; ++i)
                    {
                        IObject obj = objectList[i];

                        CResourceProperty[] resourceProperties = obj.getProperties<CResourceProperty>();
                        if (resourceProperties != null)
                        {
                            foreach (CResourceProperty property in resourceProperties)
                            {
                                if (!obj.isPropertySerializable(property))
                                {
                                    continue;
                                }

                                string keyName = property.getResourceKey();
                                string filePath = property.getResourcePath();

                                // A resource whose file is not on disk but has a
                                // ClonePrototypeResourceKey has to be copied inside the package.
                                // The pair (prototype part, this part) is queued for
                                // dublicateParts, and the key is cleared so a later save does not
                                // queue it again.
                                if (!File.Exists(filePath))
                                {
                                    if (!string.IsNullOrWhiteSpace(property.ClonePrototypeResourceKey))
                                    {
                                        dublicateParts.Add(new KeyValuePair<string, string>("/" + property.ClonePrototypeResourceKey, "/" + keyName));
                                        property.ClonePrototypeResourceKey = string.Empty;
                                    }
                                }

                                if (!string.IsNullOrWhiteSpace(filePath) && File.Exists(filePath))
                                {
                                    partNames.Add("/" + keyName);
                                    fileNames.Add(filePath);
                                }

                                // The first path seen for a key is kept; later duplicates of the
                                // same key are ignored.
                                if (!string.IsNullOrWhiteSpace(keyName) && !resources.ContainsKey("/" + keyName))
                                {
                                    resources.Add("/" + keyName, filePath);
                                }
                            }
                        }

                        CResourceListProperty resourcesList = obj.getProperty<CResourceListProperty>();
                        if (resourcesList != null && obj.isPropertySerializable(resourcesList))
                        {
                            foreach (KeyValuePair<string, string> pair in resourcesList.getValue())
                            {
                                string keyName = pair.Key;
                                string filePath = pair.Value;

                                if (!string.IsNullOrWhiteSpace(filePath) && File.Exists(filePath))
                                {
                                    partNames.Add("/" + keyName);
                                    fileNames.Add(filePath);
                                }

                                if (!string.IsNullOrWhiteSpace(keyName) && !resources.ContainsKey("/" + keyName))
                                {
                                    resources.Add("/" + keyName, filePath);
                                }
                            }
                        }
                    }

                    // All on-disk resource files are written as parts in one call, with progress
                    // reported in the 80–100 range.
                    safeSaveTryCount(() => { packageManager.saveToPackageReplaceExisting(fileName, partNames.ToArray(), fileNames.ToArray(), onSaveResourcesProgress); }, fileName);

                    // Duplication runs before the cleanup, so a prototype part is still in the
                    // package when it is copied, even if its own key is not among those kept.
                    safeSaveTryCount(() => { packageManager.dublicateParts(fileName, dublicateParts); }, fileName);

                    safeSaveTryCount(() => { packageManager.removeNonUsingParts(fileName, resources.Keys); }, fileName);

                    // Only a normal save updates the file name, project name and changed flag;
                    // after an autosave the model still counts as changed.
                    if (!IsAutoSaveProject)
                    {
                        FileInfo fi = new FileInfo(fileName);
                        // Strips the extension from the name, for example "plant.xml" gives
                        // "plant".
                        string modelName = Path.GetFileNameWithoutExtension(fi.Name);

                        ParameterBus.setParameter(ParameterNames.PROJECT_FILE_NAME, fileName);
                        ParameterBus.setParameter(ParameterNames.PROJECT_NAME, modelName);
                        ParameterBus.setParameter(ParameterNames.IS_MODEL_CHANGED, false);
                    }

                    updateProgress("SavingProject", 100);
                }
                catch (Exception exp)
                {
                    MessageBox.Show(Resources.SaveProjectError + ": " + exp.Message);
                }
            }
        }

        private void onSaveObjectsProgress(int progress)
        {
            // Save progress is split as objects 0–20, data 20–80 and resources 80–100; for
            // example, data at 50 gives 20 + 30 = 50.
            updateProgress("SavingProject", (int)(progress * 0.2));
        }

        private void onSaveDataProgress(int progress)
        {
            updateProgress("SavingProject", (int)(20.0 + progress * 0.60));
        }

        private void onSaveResourcesProgress(int progress)
        {
            updateProgress("SavingProject", (int)(80.0 + progress * 0.2));
        }

        private void saveResources()
        {
        }

        private void openProjectAction(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return;
            }

            try
            {
                updateProgress("LoadingProject", 0);

                Dictionary<string, string> projectInfo = new Dictionary<string, string>();
                // The manifest is read in its own pass over the package, so the version check runs
                // before any objects are loaded into the cleared model.
                using (ZipPackage archive = (ZipPackage)Package.Open(fileName, FileMode.Open, FileAccess.Read))
                {
                    if (archive.PartExists(new Uri("/manifest.txt", UriKind.Relative)))
                    {
                        Stream stream = archive.GetPart(new Uri("/manifest.txt", UriKind.Relative)).GetStream();
                        stream.Position = 0;

                        using (StreamReader infoReader = new StreamReader(stream))
                        {
                            string line;
                            while ((line = infoReader.ReadLine()) != null)
                            {
                                // A line "key = 1.05" gives key "key" and value "1.05". A line
                                // without '=' is skipped, and text after a second '=' is dropped.
                                // A repeated key makes Add throw, which ends the load with the
                                // open-error box.
                                string[] words = line.Split('=');
                                if (words.Length >= 2)
                                {
                                    string key = words[0].Trim();
                                    string value = words[1].Trim();

                                    projectInfo.Add(key, value);
                                }
                            }
                        }
                    }
                }

                if (!checkProgramVersion(projectInfo))
                {
                    // The model was already cleared before this load. Marking it unchanged stops a
                    // later close, new or open from asking to save the empty model.
                    ParameterBus.setParameter(ParameterNames.IS_MODEL_CHANGED, false);
                    updateProgress("LoadingProject", 100);
                    MessageBox.Show(Resources.ProgramVersionError);
                    return;
                }

                using (ZipPackage archive = (ZipPackage)Package.Open(fileName, FileMode.Open, FileAccess.Read))
                {
                    // GetPart throws for a package without /objects.xml, and the catch below shows
                    // the open error.
                    Stream stream = archive.GetPart(new Uri("/objects.xml", UriKind.Relative)).GetStream();
                    stream.Position = 0;

                    ObjectListSerializer objectListSerializer = new XmlObjectListSerializer();
                    objectListSerializer.deserialize(stream, onLoadObjectsProgress);
                }

                // Pointers are restored and after-load steps run only once the whole object list
                // is deserialized.
                MessageBus.sendQuery((int)QueryCode.RESTORE_POINTERS);
                MessageBus.sendQuery((int)QueryCode.EXECUTE_AFTER_LOAD);

                ParameterBus.setParameter(ParameterNames.PROJECT_FILE_NAME, fileName);
                // The full path is stored as the project name here, while a normal save stores the
                // name without its extension.
                ParameterBus.setParameter(ParameterNames.PROJECT_NAME, fileName);

                MessageBus.sendQuery((int)QueryCode.SETUP_UNDO_COMMAND);

                // /data.xml and /data.csv are both read into the same dictionary when present, XML
                // first. Both report through onLoadDataProgress, so with both parts the bar runs
                // from 30 to 100 twice.
                Dictionary<string, List<IDataRecord>> dataset = new Dictionary<string, List<IDataRecord>>();
                using (ZipPackage archive = (ZipPackage)Package.Open(fileName, FileMode.Open, FileAccess.Read))
                {
                    if (archive.PartExists(new Uri("/data.xml", UriKind.Relative)))
                    {
                        PackagePart part = archive.GetPart(new Uri("/data.xml", UriKind.Relative));
                        if (part != null)
                        {
                            Stream stream = part.GetStream();
                            stream.Position = 0;

                            DataSerializer xmlDataSerializer = new XMLDataSerializer();
                            xmlDataSerializer.deserialize(dataset, stream, onLoadDataProgress);
                        }
                    }
                }
                using (ZipPackage archive = (ZipPackage)Package.Open(fileName, FileMode.Open, FileAccess.Read))
                {
                    if (archive.PartExists(new Uri("/data.csv", UriKind.Relative)))
                    {
                        PackagePart part = archive.GetPart(new Uri("/data.csv", UriKind.Relative));
                        if (part != null)
                        {
                            Stream stream = part.GetStream();
                            stream.Position = 0;

                            DataSerializer csvDataSerializer = new CSVDataSerializer();
                            csvDataSerializer.deserialize(dataset, stream, onLoadDataProgress);
                        }
                    }
                }

                // The merged dataset goes to whatever handles SET_ALL_DATA, and that handler fills
                // the data store.
                CQuery loadDataQuery = new CQuery((int)QueryCode.SET_ALL_DATA);
                loadDataQuery.setParameter(ParameterNames.DATA, dataset);
                MessageBus.sendQuery(loadDataQuery);

                // The freshly loaded project counts as unchanged once its data is set.
                ParameterBus.setParameter(ParameterNames.IS_MODEL_CHANGED, false);

                updateProgress("LoadingProject", 100);
            }
            catch (Exception exp)
            {
                MessageBox.Show(Resources.OpenProjectError + ": " + exp.Message);
            }
        }

        private void onLoadObjectsProgress(int progress)
        {
            // Load progress is split as objects 0–30 and data 30–100; for example, data at 50
            // gives 30 + 35 = 65.
            updateProgress("LoadingProject", (int)(progress * 0.3));
        }

        private void onLoadDataProgress(int progress)
        {
            updateProgress("LoadingProject", (int)(30.0 + progress * 0.7));
        }

        /// <summary>
        /// A missing IS_MODEL_CHANGED counts as changed. Yes starts a save, No lets the caller go
        /// ahead, and Cancel stops it.
        /// </summary>
        private void checkModelChangesSaved(IQuery query)
        {
            bool isModelChanged = ParameterBus.getParameter(ParameterNames.IS_MODEL_CHANGED, true);

            bool isOperationCancelled = false;

            if (isModelChanged)
            {
                MessageBoxResult dr = MessageBox.Show(Resources.ProjectWasChanged, Resources.SaveChanges,
                    MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);

                if (dr == MessageBoxResult.Yes)
                {
                    CQuery saveProjectQuery = new CQuery((int)QueryCode.SAVE_PROJECT);
                    MessageBus.sendQuery(saveProjectQuery);
                    // This flag is true only when the save fell back to save-as and its dialog was
                    // dismissed.
                    isOperationCancelled = saveProjectQuery.getParameter<bool>(ParameterNames.IS_OPERATION_CANCELLED, false);
                    // The save runs in the background, so the caller is told to wait for
                    // PROJECT_SAVE_FINISHED before closing.
                    query.setParameter(ParameterNames.WAIT_SAVE_FINISHED, true);
                }
                else if (dr == MessageBoxResult.Cancel)
                {
                    isOperationCancelled = true;
                }
            }

            // Always set, and false when the model was unchanged or the user chose No.
            query.setParameter(ParameterNames.IS_OPERATION_CANCELLED, isOperationCancelled);
        }

        private void updateLastFileList()
        {
            string fileName = ParameterBus.getParameter(ParameterNames.PROJECT_FILE_NAME, string.Empty);
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return;
            }

            List<string> lastFileNames = new List<string>();
            lastFileNames.Add(fileName);

            // The current file goes first, followed by earlier slots 1 to LAST_FILE_NAME_COUNT,
            // skipping blanks and case-insensitive matches. For example, current "B" with slots
            // "a", "b", "c" writes "B", "a", "c" back to slots 1–3.
            for (int i = 1; i <= ParameterInformation.LAST_FILE_NAME_COUNT; ++i)
            {
                string name = ConfigBus.getParameter(ParameterNames.PREFIX_LAST_FILE_NAME + i.ToString(), string.Empty);
                if (string.IsNullOrWhiteSpace(name) || name.Equals(fileName, StringComparison.InvariantCultureIgnoreCase))
                    continue;

                lastFileNames.Add(name);
            }

            for (int i = 0; i < lastFileNames.Count; ++i)
            {
                string name = lastFileNames[i];
                ConfigBus.setParameter(ParameterNames.PREFIX_LAST_FILE_NAME + (i + 1).ToString(), name);
            }
        }

        /// <summary>
        /// The title is a resource key, looked up for both Title and Message. The timeout is 5
        /// while work runs and 0 once the percentage reaches 100.
        /// </summary>
        private void updateProgress(string title, int procent)
        {
            IProgressInfo progressInfo = new CProgressInfo();
            progressInfo.Title = telrara.Properties.Resources.ResourceManager.GetString(title);
            progressInfo.Message = telrara.Properties.Resources.ResourceManager.GetString(title);
            progressInfo.Procent = procent;
            progressInfo.Timeout = 5;

            if (procent >= 100)
            {
                progressInfo.Timeout = 0;
            }

            MessageBus.sendMessage((int)MessageCode.SHOW_PROGRESS, progressInfo);
        }

        /// <summary>
        /// Written into the manifest on every save; any missing version parameter is stored as
        /// "0.00".
        /// </summary>
        private Dictionary<string, string> getProjectInfo()
        {
            return new Dictionary<string, string> {
                { ParameterNames.PROGRAM_VERSION,      ParameterBus.getParameter(ParameterNames.PROGRAM_VERSION_STRING, "0.00") },
                { ParameterNames.MIN_PROGRAM_VERSION,  ParameterBus.getParameter(ParameterNames.MIN_PROGRAM_VERSION_STRING, "0.00") },
                { ParameterNames.MAX_PROGRAM_VERSION,  ParameterBus.getParameter(ParameterNames.MAX_PROGRAM_VERSION_STRING, "0.00") },
            };
        }

        /// <summary>
        /// Returns false only when the manifest's minimum version is newer than the running
        /// program; a missing manifest, a missing key or a blank value accepts the file. For
        /// example, "2.10" parses to 2 and 10, so a program at 2.5 is refused (10 &gt; 5) and one
        /// at 3.0 is accepted. Unparseable parts count as 0, and parts after the second dot are
        /// ignored.
        /// </summary>
        private bool checkProgramVersion(Dictionary<string, string> projectInfo)
        {
            if (projectInfo == null)
            {
                return true;
            }

            if (!projectInfo.ContainsKey(ParameterNames.MIN_PROGRAM_VERSION))
            {
                return true;
            }

            string minProgramVersion = projectInfo[ParameterNames.MIN_PROGRAM_VERSION];
            if (string.IsNullOrWhiteSpace(minProgramVersion))
            {
                return true;
            }

            string[] words = minProgramVersion.Split('.');

            int minVersion = 0;
            int minSubversion = 0;

            if (words.Length >= 1)
            {
                int.TryParse(words[0], out minVersion);
            }

            if (words.Length >= 2)
            {
                int.TryParse(words[1], out minSubversion);
            }

            int currentVersion = ParameterBus.getParameter<int>(ParameterNames.PROGRAM_VERSION);
            int currentSubversion = ParameterBus.getParameter<int>(ParameterNames.PROGRAM_SUBVERSION);

            if (minVersion > currentVersion)
            {
                return false;
            }

            if (minVersion == currentVersion && minSubversion > currentSubversion)
            {
                return false;
            }

            return true;
        }
    }
}
