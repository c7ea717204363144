/*
 * Common base of all views. It holds the model shared with the controller, the list of named UI
 * components a view wants linked, and access to the model's cursor object. The controller calls
 * initialize, then assigns Model, then reads getComponentNames and passes each found control to
 * linkWithControl.
 */
using System.Collections.Generic;

namespace telrara.Views
{
    /// <summary>
    /// Базовый класс для представлений
    /// </summary>
    public abstract class CView : IView, telrara.Modules.ITelraraModule
    {
        #region Fields

        /// <summary>
        /// Список имен связанных компонентов
        /// </summary>
        private List<string> _componentNames;
        /// <summary>
        /// Модель
        /// </summary>
        protected telrara.Model.IModel _model;
        #endregion

        #region Methods
        
        /// <summary>
        /// Возможность создания объекта
        /// </summary>
        /// <returns></returns>
        public abstract bool isCreatable();
        
        /// <summary>
        /// Связать класс элемента управления
        /// </summary>
        /// <param name="control">Элемент управления</param>
        public abstract void linkWithControl(object control);

        /// <summary>
        /// Инициализация модуля
        /// </summary>
        public virtual void initialize()
        {
            // The list exists only after initialize, so addComponentName and getComponentNames
            // must not be called before it.
            _componentNames = new List<string>();
        }

        /// <summary>
        /// Обновление представления
        /// </summary>
        public virtual void update()
        {
        }

        /// <summary>
        /// Получить список имен связанных компонентов
        /// </summary>
        public string[] getComponentNames()
        {
            return _componentNames.ToArray();
        }

        /// <summary>
        /// Добавить имя компонента в список связанных
        /// </summary>
        /// <param name="name">Имя компонента</param>
        protected void addComponentName(string name)
        {
            // Duplicates are ignored, so each name is queried and linked once.
            if (_componentNames.Contains(name)) return;
            _componentNames.Add(name);
        }

        /// <summary>
        /// Установить текущий объект для отображения
        /// </summary>
        protected void setCurrentObject(telrara.Objects.IObject currentObject)
        {
            // Writing the cursor object is skipped while no model is assigned.
            if (_model != null) _model.Cursor.Object = currentObject;
        }

        /// <summary>
        /// Получить текущий объект
        /// </summary>
        protected telrara.Objects.IObject getCurrentObject()
        {
            // Returns null until the controller assigns a model, which the cursor views treat as
            // no selection.
            if (_model == null) return null;
            return _model.Cursor.Object;
        }
        #endregion
        #region ModelAware

        /// <summary>
        /// Модель
        /// </summary>
        public telrara.Model.IModel Model
        {
            get { return _model; }
            // The controller sets this after initialize, so overrides of initialize see a null
            // model.
            set { _model = value; }
        }
        #endregion
    }
}
