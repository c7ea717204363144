/*
 * Finds view plugins in registered folders, wires them to the model and to their UI controls, and
 * forwards update and cursor messages to them. Folders are added through the static
 * addModuleFolder before initialize. initialize then loads the views and activates them, and only
 * afterwards subscribes, so no message reaches a view that is not yet linked.
 */
using telrara.Buses;
using telrara.Info;
using telrara.Executors;
using telrara.Model;
using telrara.Modules;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace telrara.Views
{
    /// <summary>
    /// Контроллер для представлений
    /// </summary>
    public class CViewController : CModuleController
    {
        /// <summary>
        /// Список папок для сканирования
        /// </summary>
        protected static List<string> _moduleFolders = new List<string>();

        /// <summary>
        /// Все представления
        /// </summary>
        private List<IView> _views;

        /// <summary>
        /// Инициализация данных для работы контроллера
        /// </summary>
        public void initialize()
        {
            // The model is read once here from the parameter bus. Every view gets this same
            // reference, so a model registered later does not reach them.
            _model = ParameterBus.getParameter<IModel>("Model");
            _views = new List<IView>();

            loadingViews();
            activateViews();
            MessageBus.subscribeToMessage((int)MessageCode.UPDATE_ALL_VIEWS, onUpdateAllViews);
            MessageBus.subscribeToMessage((int)MessageCode.CURSOR_CHANGED, onCursorChanged);
        }

        /// <summary>
        /// Загрузка представлений
        /// </summary>
        private void loadingViews()
        {
            var enumerator = new CModuleEnumerator<IView>();
            //загрузка подключаемых модулей           
            LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "\nLoading Views");
            // Folders are scanned in the order they were added.
            foreach (string folderName in _moduleFolders)
            {
                LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "Scan folder " + folderName);
                enumerator.scanFolder(folderName, _views);
            }
            LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_INFO, "Found modules: " + _views.Count);
        }

        /// <summary>
        /// Добавить папку подключения представлений
        /// </summary>
        /// <param name="folderName">Имя папки</param>
        public static void addModuleFolder(string folderName)
        {
            if (string.IsNullOrWhiteSpace(folderName)) return;

            string assemblyLocation = string.Empty;
            if (Assembly.GetEntryAssembly() != null)
            {
                assemblyLocation = Assembly.GetEntryAssembly().Location;
            }
            string path = Path.GetDirectoryName(assemblyLocation);
            // The token exepath anywhere in the name is replaced with the directory of the entry
            // assembly, so folders can be given relative to the program.
            folderName = folderName.Replace("exepath", path);

            // Duplicates are checked after the substitution, so two spellings that resolve to the
            // same text are kept once.
            if (_moduleFolders.Contains(folderName)) return;
            _moduleFolders.Add(folderName);
        }

        /// <summary>
        /// Активировать представления
        /// </summary>
        private void activateViews()
        {
            for (int i = 0; i < _views.Count; i++)
            {
                var view = _views[i];
                if (view == null) continue;

                // initialize must come first because it creates the view's component name list and
                // cursor class-name set. Model is assigned after it.
                view.initialize();

                view.Model = _model;

                foreach (string componentName in view.getComponentNames())
                {
                    // Each component is looked up by name through a bus query, and the answer is
                    // read back from the "Component" parameter after sendQuery returns. A missing
                    // component arrives as null, which the shown linkWithControl implementations
                    // ignore.
                    CQuery query = new CQuery((int)QueryCode.GET_COMPONENT_BY_NAME, "ComponentName", componentName);
                    MessageBus.sendQuery(query);
                    var component = query.getParameter<object>("Component", null);
                    view.linkWithControl(component);
                }
            }
        }

        /// <summary>
        /// Обработка запроса на обновление всех представлений
        /// </summary>
        /// <param name="args">Параметры запроса</param>
        private void onUpdateAllViews(object args)
        {
            for (int i = 0; i < _views.Count; i++)
            {
                var view = _views[i];
                if (view == null) continue;

                // Every loaded view gets a full update, whatever the message argument.
                view.update();                
            }
        }

        /// <summary>
        /// Обработка сообщения о смене курсора
        /// </summary>
        private void onCursorChanged(object args)
        {
            for (int i = 0; i < _views.Count; i++)
            {
                // Only views derived from CCursorView react to cursor changes; the others are
                // skipped.
                CCursorView view = _views[i] as CCursorView;
                if (view == null) continue;

                view.onCursorChanged();
            }
        }
    }
}
