/*
 * Decides whether a cursor-bound view should show its controls, based on the class name of the
 * currently selected object. Subclasses register accepted class names after initialize. On each
 * cursor change, the selected object, or every member of a selected group, is matched against that
 * set. The outcome goes to setControlsVisible, which derived views override to show or hide their
 * own controls.
 */
using telrara.Objects;
using System;
using System.Collections.Generic;

namespace telrara.Views
{
    /// <summary>
    /// Базовый класс для представлений, связанных с курсором
    /// </summary>
    public abstract class CCursorView : CView
    {
        #region Fields

        /// <summary>
        /// Набор имен классов курсора, для которых необходимо отобразить представление
        /// </summary>
        protected List<string> _viewVisibleClassNames;

        #endregion

        #region Methods
        /// <summary>
        /// Инициализация данных
        /// </summary>
        public override void initialize()
        {
            base.initialize();
            // The set is recreated here, so names must be added through addSetVisibleClassName
            // only after base initialize has run.
            _viewVisibleClassNames = new List<string>();
        }

        /// <summary>
        /// Обработка смены курсора
        /// </summary>
        public virtual void onCursorChanged()
        {
            //------------------------------------------------------------------
            if (_viewVisibleClassNames.Count == 0) return;
            //------------------------------------------------------------------

            IObject currentObject = getCurrentObject();

            if (currentObject == null)
            {
                setControlsVisible(false);
                return;
            }

            // Matching uses the short type name without its namespace, so classes of the same name
            // in different namespaces count the same.
            if (_viewVisibleClassNames.Contains(currentObject.GetType().Name) &&
                additionalVisibleCheck(currentObject))
            {
                setControlsVisible(true);
                return;
            }
            
            // A group that does not match by itself is shown only when it has at least one member
            // and every member's class name is in the set. additionalVisibleCheck is not applied
            // to the members. Example: a group of two accepted objects shows, and a group with one
            // unaccepted member hides.
            if (currentObject is CGroupObject)
            {
                bool visible = true;
                IObject[] objects = (currentObject as CGroupObject).getObjects();

                if (objects.Length == 0) visible = false;

                for (int i = 0; i < objects.Length; i++)
                {
                    IObject childObject = objects[i];
                    if (!_viewVisibleClassNames.Contains(childObject.GetType().Name))
                    {
                        visible = false;
                        break;
                    }
                }
                setControlsVisible(visible);
                return;
            }
            setControlsVisible(false);

        }

        /// <summary>
        /// Проверка курсора на соответствие условия отображения
        /// </summary>
        /// <param name="obj">Объект для проверки</param>
        /// <returns></returns>
        protected virtual bool additionalVisibleCheck(IObject obj)
        {
            return true;
        }

        /// <summary>
        /// Установка видимости элементов управления
        /// </summary>
        protected virtual void setControlsVisible(bool isVisible)
        {
        }

        /// <summary>
        /// Добавление имени класса курсора в набор отображения
        /// </summary>
        protected void addSetVisibleClassName(string className)
        {
            _viewVisibleClassNames.Add(className);
        }

        #endregion
    }
}
