/*
 * Keeps the recent-files menu in step with the configuration and opens a chosen entry. Menu items
 * and the separator reach the instrument through linkWithControl. updateLastFilesList rereads the
 * stored paths when the separator is linked and after each project open or save finishes. A click
 * checks that the file exists and resolves unsaved changes with CHECK_MODEL_CHANGES_SAVED. It then
 * either opens the file at once or stores the path until PROJECT_SAVE_FINISHED arrives.
 */
using telrara.Buses;
using telrara.Executors;
using telrara.Objects;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using telrara.Properties;
using telrara.Info;

namespace telrara.Instruments
{
    /// <summary>
    /// Drives the recent-files menu: up to seven items, each bound to config key LastFileNameN by its
    /// position in the link order, plus a separator shown only when at least one entry exists.
    /// </summary>
    public class telraraOpenLastFilesInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();

            addComponentName("mnuLastFile1");
            addComponentName("mnuLastFile2");
            addComponentName("mnuLastFile3");
            addComponentName("mnuLastFile4");
            addComponentName("mnuLastFile5");
            addComponentName("mnuLastFile6");
            addComponentName("mnuLastFile7");
            addComponentName("sprLastFilesSeparator");
            MessageBus.subscribeToMessage((int)MessageCode.PROJECT_OPEN_FINISHED, onProjectOpenFinished);
            MessageBus.subscribeToMessage((int)MessageCode.PROJECT_SAVE_FINISHED, onProjectSaveFinished);
        }

        private void onProjectOpenFinished(object arg)
        {
            updateLastFilesList();
        }

        private void onProjectSaveFinished(object arg)
        {
            updateLastFilesList();

            if (_isOpenAfterProjectSave)
            {
                _isOpenAfterProjectSave = false;
                // A save that failed keeps the unsaved project instead of replacing it.
                if (arg is false)
                    return;

                CQuery query = new CQuery((int)QueryCode.OPEN_PROJECT);
                query.setParameter("FileName", _AfterProjectSave_OpenFileName);
                MessageBus.sendQueryInMainThread(query);
            }
        }

        public override bool isCreatable()
        {
            return true;
        }

        /// <summary>
        /// Menu items are kept in link order, and that order fixes their config key: the first
        /// linked item reads LastFileName1, the second LastFileName2. Linking the separator
        /// triggers a refresh, which fills only the items linked so far.
        /// </summary>
        public override void linkWithControl(object control)
        {
            base.linkWithControl(control);

            if (control is MenuItem)
            {
                MenuItem control_ = control as MenuItem;
                _menuItems.Add(control_);

                control_.Click += item_Click;
            }
            else if (control is Separator)
            {
                _separator = control as Separator;
                updateLastFilesList();
            }
        }

        private void item_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null)
            {
                return;
            }

            // The full path is kept in Tag by updateLastFilesList; the header may be shortened, so
            // it cannot serve as the file name.
            string fileName = item.Tag as string;
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return;
            }

            // A path kept in the list may no longer point to an existing file; the user is told
            // and nothing else changes.
            if (!File.Exists(fileName))
            {
                MessageBox.Show(string.Format(Resources.FileNotFoundError, fileName));
                return;
            }

            CQuery saveQuery = new CQuery((int)QueryCode.CHECK_MODEL_CHANGES_SAVED);
            MessageBus.sendQuery(saveQuery);
            if (saveQuery.getParameter<bool>("IsOperationCancelled", false) == true)
            {
                return;
            }

            // Both the flag and the path are kept so the save-finished handler can open this same
            // file later; a second click before then overwrites the path.
            if (saveQuery.getParameter<bool>("WaitSaveFinished", false) == true)
            {
                _isOpenAfterProjectSave = true;
                _AfterProjectSave_OpenFileName = fileName;
                return;
            }

            CQuery query = new CQuery((int)QueryCode.OPEN_PROJECT);
            query.setParameter("FileName", fileName);
            MessageBus.sendQuery(query);
        }

        public override void select()
        {
            base.select();
        }

        private void updateLastFilesList()
        {
            Window main_window = ParameterBus.getParameter<Window>("MainWindow");
            if (main_window == null)
            {
                return;
            }
            
            // WPF controls may only be changed on the thread that owns them, so a call from any
            // other thread queues itself on the window's dispatcher and returns.
            if (main_window.Dispatcher.CheckAccess() == false)
            {
                main_window.Dispatcher.BeginInvoke(new System.Action(updateLastFilesList));
                return;
            }

            bool is_last_files_exists = false;
            for (int i = 0; i < _menuItems.Count; i++)
            {
                MenuItem item = _menuItems[i];

                string last_file_name = ConfigBus.getParameter<string>("LastFileName" + (i + 1), string.Empty);
                if(string.IsNullOrWhiteSpace(last_file_name))
                {
                    item.Visibility = Visibility.Collapsed;
                    continue;
                }

                is_last_files_exists = true;
                
                item.Visibility = Visibility.Visible;
                item.Tag = last_file_name;

                string header = last_file_name;

                // Long paths are shortened to drive, ellipsis, last folder and file name.
                // D:\Work\Models\Archive\Region\Backup\Project\model.dat has 54 characters and
                // eight parts, so it shows as D:\...\Project\model.dat. Paths of 50 characters or
                // fewer, or with three parts or fewer, stay whole.
                string[] dirs_and_file = header.Split('\\');
                if (header.Length > 50 && dirs_and_file.Length > 3)
                {
                    header = dirs_and_file[0] + "\\" + "..." + "\\" + dirs_and_file[dirs_and_file.Length - 2] + "\\" + dirs_and_file[dirs_and_file.Length - 1];
                }

                // WPF treats an underscore in a menu header as an access-key marker, so each
                // underscore is doubled to show it literally.
                item.Header = header.Replace("_", "__");
            }

            // If no separator has been linked yet, only the items are updated.
            if(_separator != null)
            {
                if (is_last_files_exists == true)
                {
                    _separator.Visibility = Visibility.Visible;
                }
                else
                {
                    _separator.Visibility = Visibility.Collapsed;
                }
            }
        }

        List<MenuItem> _menuItems = new List<MenuItem>();
        Separator _separator;

        /// <summary>
        /// Pending-open state: set when a click has to wait for a running save, then read and
        /// cleared by onProjectSaveFinished.
        /// </summary>
        bool _isOpenAfterProjectSave;
        string _AfterProjectSave_OpenFileName = string.Empty;
    }
}
