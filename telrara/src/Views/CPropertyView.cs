/*
 * Fills a PropertyBar with editors for the visible properties of the selected object. On full
 * update, cursor change or an update-properties message about the current object, the bar is
 * cleared and rebuilt on its dispatcher. Properties are grouped into one category panel per
 * Category in key order. Each gets an editor chosen by getPropertyEditor and linked to the
 * property. An optional extra StackPanel is appended after the categories.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using telrara.Buses;
using telrara.Info;
using telrara.Controls;
using telrara.Objects;
using telrara.Controls.PropertyEditors;

namespace telrara.Views
{
    /// <summary>
    /// Базовый класс отображения свойств курсора
    /// </summary>
    public abstract class CPropertyView : CCursorView
    {
        #region Fields
        /// <summary>
        /// PropertyBar
        /// </summary>
        protected PropertyBar _propertyBar;
        /// <summary>
        /// Дополнительная панель
        /// </summary>
        protected StackPanel _additionalPanel;
        #endregion

        #region Methods

        /// <summary>
        /// Инициализация
        /// </summary>
        public override void initialize()
        {
            base.initialize();
            // The handler refreshes only when the message argument is the current object itself.
            MessageBus.subscribeToMessage((int)MessageCode.UPDATE_PROPERTY_VIEW, onUpdatePropertyView);
        }

        /// <summary>
        /// Связать класс элемента управления
        /// </summary>
        /// <param name="control">Элемент управления</param>
        public override void linkWithControl(object control)
        {
            if (control is PropertyBar)
            {
                _propertyBar = control as PropertyBar;
            }
            else if (control is StackPanel)
            {
                // A StackPanel is kept as the extra panel, and any later StackPanel replaces it.
                _additionalPanel = control as StackPanel;
            }
        }

        /// <summary>
        /// Полное обновление представления
        /// </summary>
        public override void update()
        {
            base.update();
            updateProperties();
        }

        /// <summary>
        /// Обработка изменения курсора
        /// </summary>
        public override void onCursorChanged()
        {
            // The base method is not called, so the class-name visibility rules of CCursorView do
            // not apply to this view and the bar is always rebuilt.
            updateProperties();
        }

        /// <summary>
        /// Обновление свойств в PropertyBar по текущему объекту
        /// </summary>
        protected virtual void updateProperties()
        {
            if (_propertyBar == null) return;
            if (!_propertyBar.Dispatcher.CheckAccess())
            {
                _propertyBar.Dispatcher.BeginInvoke(new Action(updateProperties));
            }
            else
            {
                IObject currentObject = getCurrentObject();

                // The bar is cleared before the null check, so deselecting leaves an empty bar.
                _propertyBar.clear();
                if (currentObject == null) return;

                IProperty[] properties = currentObject.getProperties();

                // This and the null check above return before the extra panel is appended, so that
                // panel is shown only for an object with properties.
                if (properties.Length == 0) return;

                // Hidden properties are dropped before grouping, so a category whose properties
                // are all hidden gets no panel. Categories sort by their key with the default
                // comparer.
                var groupOfProperties = from property in properties
                                        where property.IsVisible == true
                                        group property by property.Category into categoryGroup
                                        orderby categoryGroup.Key
                                        select categoryGroup;

                ICategoryPanel lastCategoryPanel = null;

                foreach (var propertyCategory in groupOfProperties)
                {
                    // A panel that is not an ICategoryPanel is still added to the bar but receives
                    // no editors.
                    var panel = getCategoryPanel();
                    _propertyBar.addCategoryPanel(panel);
                    if (panel is ICategoryPanel)
                    {
                        lastCategoryPanel = panel as ICategoryPanel;
                    }
                    foreach (var property in propertyCategory)
                    {
                        var editor = getPropertyEditor(property);
                        // An editor created from EditorType may be null or not an IPropertyEditor.
                        // Such an editor gets no linked property, and a null editor is still
                        // passed to the panel.
                        if (editor is IPropertyEditor)
                        {
                            (editor as IPropertyEditor).LinkedProperty = property;
                        }
                        if (panel is ICategoryPanel)
                        {
                            (panel as ICategoryPanel).addPropertyEditor(editor);
                        }
                    }
                }

                // The element named "border" in the last category panel's name scope gets zero
                // thickness, so the final category draws no border. Panels that are not
                // UserControls are left as they are.
                if (lastCategoryPanel != null)
                {
                    if ((lastCategoryPanel as System.Windows.Controls.UserControl) != null)
                    {
                        var border = (lastCategoryPanel as System.Windows.Controls.UserControl).FindName("border");
                        System.Windows.Controls.Border realBorder = null;
                        if (border != null)
                        {
                            realBorder = border as System.Windows.Controls.Border;
                        }
                        if (realBorder != null)
                        {
                            realBorder.BorderThickness = new System.Windows.Thickness(0, 0, 0, 0);
                        }
                    }
                }

                if (_additionalPanel != null)
                {
                    // A WPF element can have only one logical parent, so the extra panel is taken
                    // out of any Grid it sits in before the bar adds it.
                    if (_additionalPanel.Parent != _propertyBar)
                    {
                        if (_additionalPanel.Parent is System.Windows.Controls.Grid)
                        {
                            (_additionalPanel.Parent as System.Windows.Controls.Grid).Children.Remove(_additionalPanel);
                        }
                    }

                    _propertyBar.addCategoryPanel(_additionalPanel);
                }
            }
        }

        /// <summary>
        /// Получить панель редактора свойств
        /// </summary>
        /// <returns></returns>
        protected UIElement getCategoryPanel()
        {
            return new PropertiesCategoryPanel();
        }

        /// <summary>
        /// Получить редактор свойства
        /// </summary>
        /// <param name="property">Свойство</param>
        /// <returns></returns>
        protected virtual UIElement getPropertyEditor(IProperty property)
        {
            if (property.EditorType != null)
            {
                UIElement element = null;
                try
                {
                    // EditorType is read as "assembly,type". For example,
                    // "Editors,Editors.ColorEditor" gives assembly Editors and type
                    // Editors.ColorEditor. Any failure to split, load or create the editor is
                    // logged and leaves null, and null is returned.
                    string[] parseResult = property.EditorType.Split(',');
                    string assemblyName = parseResult[0];
                    string editorName = parseResult[1];
                    
                    // CreateInstance by assembly and type name returns an ObjectHandle, so Unwrap
                    // yields the created object. A type that is not a UIElement gives null.
                    element = Activator.CreateInstance(assemblyName, editorName).Unwrap() as UIElement;
                }
                catch (Exception e)
                {
                    LogBus.addRecord(MessagePriority.MESSAGE_PRIORITY_NON_CRITICAL_ERROR, "CPropertyView: no editor " + property.EditorType + ": " + e.Message);
                }
                return element;
            }
            
            // Tests run in this order and the first match wins, so a property that meets several
            // tests gets the earliest editor. A bool value type takes precedence over every
            // property class below.
            if (property.ValueType == typeof(bool))
            {
                return new BoolPropertyEditor();
            }            

            if (property is CSelectDBPropery)
            {
                return new DBPropertyEditor();
            }
            if (property is CFilePathProperty)
            {
                return new FilePathPropertyEditor();
            }

            if (property is CListSelectProperty)
            {
                return new ComboBoxPropertyEditor();
            }
            if (property is CComboBoxMultiProperty)
            {
                return new ComboBoxMultiSelectPropertyEditor();
            }

            if (property is CComboBoxProperty)
            {
                return new ComboBoxPropertyEditor();
            }
        
            if (property is CStringListProperty)
            {
                return new StringListPropertyEditor();
            }

            if (property is CComboBoxLinkProperty)
            {
                return new ComboBoxLinkPropertyEditor();
            }

            if (property is CComboBoxLinkToPropertyProperty)
            {
                return new ComboBoxLinkToPropertyEditor();
            }

            // Properties that match none of the tests get the general PropertyEditor.
            return new PropertyEditor();
        }

        /// <summary>
        /// Обработка запроса на обновление представления свойств
        /// </summary>
        /// <param name="args">Объект, для которого необходимо обновить представление</param>
        private void onUpdatePropertyView(object args)
        {
            if (args == null) return;
            
            // The argument is compared by reference, so a message about any other object is
            // ignored.
            if (args == getCurrentObject()) updateProperties();
        }
        #endregion
    }
}
