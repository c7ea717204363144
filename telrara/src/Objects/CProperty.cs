using telrara.Buses;
using telrara.Info;
using telrara.Model;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;

namespace telrara.Objects
{
    /// <summary>
    /// Класс свойства объекта.
    /// </summary>
    public class CProperty<T> : IProperty, ICloneable
    {
        /// <summary>
        /// Целочисленный номер порядка, в котором расположено свойство в списке Свойства.
        /// </summary>
        private int _order = 0;

        /// <summary>
        /// Значение свойства.
        /// </summary>
        protected T _value;

        /// <summary>
        /// Последнее значение свойства (для отката изменений на последнее значение в случае ошибки).
        /// </summary>
        protected T _lastValue;

        /// <summary>
        /// Объект, для которого определено это свойство.
        /// </summary>
        protected IObject _linkedObject;

        /// <summary>
        /// Информация о поле объекта, которое ссылается на данное свойство.
        /// </summary>
        private FieldInfo _fieldInfo;

        /// <summary>
        /// Действие, которое выполнется после изменения значения данного свойства.
        /// </summary>
        private Action<Object> _onChange;

        /// <summary>
        /// Действие, которое выполнется после изменения значения данного свойства .
        /// Вызывается только после изменения свойства, сделанного пользователем.
        /// </summary>
        private Action<Object> _onValueChangedByUser;

        /// <summary>
        /// Имя свойства
        /// </summary>
        private string _name = string.Empty;

        /// <summary>
        /// Отображаемое имя свойства.
        /// </summary>
        private string _displayName = string.Empty;

        /// <summary>
        /// Категория свойства
        /// </summary>
        private string _category = string.Empty;

        /// <summary>
        /// Видимость свойства.
        /// </summary>
        private bool _isVisible = true;

        private bool _isReadOnly;

        private System.Windows.TextWrapping _TextWrapping = TextWrapping.NoWrap;

        private bool _AcceptsReturn;

        /// <summary>
        /// Подсказка.
        /// </summary>
        protected string _toolTip = string.Empty;

        /// <summary>
        /// Расширеная (дополнительная) подсказка.
        /// </summary>
        protected string _toolTipEx = string.Empty;

        /// <summary>
        /// Единица измерения.
        /// </summary>
        protected string _measureUnit = null;

        /// <summary>
        /// Используется ли при формировании отчета.
        /// </summary>
        protected bool _isInReport = false;

        /// <summary>
        /// Участвует ли в расчете.
        /// </summary>
        protected bool _isAffectsTheResult = false;

        /// <summary>
        /// Default width -1 differs from the 100 set by the named constructor.
        /// </summary>
        public CProperty() 
        {
            EditorType = null;
            WidthEditField = -1;
            this.MinWidthEditField = 50;
        }

        /// <summary>
        /// Параметризированный конструктор.
        /// </summary>
        public CProperty(string name, IObject linkedObject, string fieldName)
        {
            _name = name;
            // With a null object, the property stays unbound and keeps its own value only.
            setAssociatedField(linkedObject, fieldName);
            WidthEditField = 100;
            this.MinWidthEditField = 50;

        }


        public virtual void Destroy()
        {
            (_lastValue as IDisposable)?.Dispose();
            (_value as IDisposable)?.Dispose();
        }
        /// <summary>
        /// Устанавливает значение свойства.
        /// </summary>
        public bool setValue(Object value)
        {
            // Null becomes default(T), which is null for reference types and the zero value for
            // structs.
            if (value == null) return setValue(default(T));
            if (value is T)
            {
                return this.setValue((T)value);
            }
            else
            {
                // Values of another type go through their text form, e.g. the int 5 for a double
                // property is parsed from "5".
                return this.parse(value.ToString());
            }
        }
        public virtual bool setValue(T value)
        {
            // The linked field may have been changed directly, so the comparison uses its value.
            synchronizeField();
            // Both null counts as no change, so handlers are not called.
            if (value == null && _value == null) return true;

            // While IsUndefinedState is true, an equal value is still written, which clears the
            // undefined state and raises change events.
            if (value != null && IsUndefinedState == false && value.Equals(_value)) return true;

            // Must run before _value is overwritten, because it moves the old value into
            // _lastValue.
            BeforeSetValue();
            _value = value;
            IsUndefinedState = false;
            setValueInFieldInfo(value);
            // Handlers run after both the property and the linked field hold the new value.
            onValueChanged();
            return true;
        }

        /// <summary>
        /// Действие, выполняющееся перед записью значение свойства в _lastValue.
        /// Нужно для вызова Dispose визуальных объектов.
        /// </summary>
        public virtual void BeforeSetValue()
        {
            (_lastValue as IDisposable)?.Dispose();
            _lastValue = _value;
        }

        /// <summary>
        /// Возвращает значение свойства.
        /// </summary>
        public object getValueAsObject()
        {
            synchronizeField();
            return _value;
        }

        /// <summary>
        /// Возвращает значение свойства.
        /// </summary>
        public T getValue()
        {
            synchronizeField();
            return _value;
        }
        /// <summary>
        /// Связывает свойство с соответствующим полем объекта.
        /// </summary>
        /// <param name="obj">Адрес объекта.</param>
        /// <param name="fieldName">Имя поля, с который связывается свойство.</param>
        public void setAssociatedField(IObject obj, string fieldName)
        {
            if (obj == null)
            {
                return;
            }
            _linkedObject = obj;
            // Both public and private instance fields are found; an unknown name leaves _fieldInfo
            // null and the property unbound.
            _fieldInfo = obj.GetType().GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            synchronizeField();
        }

        /// <summary>
        /// Устанавливает обработчик, обрабатывающий изменение значения данного свойства.
        /// </summary>
        public void setOnChange(Action<Object> onChange)
        {
            _onChange = onChange;
        }

        /// <summary>
        /// Изменяет или возвращает обработчик, обрабатывающий изменение значения данного свойства.
        /// </summary>
        public Action<Object> OnChange
        {
            set
            {
                _onChange = value;
            }
            get
            {
                return _onChange;
            }
        }

        /// <summary>
        /// Устанавливает обработчик, обрабатывающий изменение значения данного свойства
        /// Вызывается только после изменения свойства, сделанного пользователем.
        /// </summary>
        public void setOnChangedByUser(Action<Object> onChange)
        {
            _onValueChangedByUser = onChange;
        }
        /// <summary>
        /// Установка/чтение обработчика, обрабатывающий изменение значения данного свойства.
        /// Вызывается только после изменения свойства, сделанного пользователем.
        /// </summary>
        public Action<Object> OnChangedByUser
        {
            set
            {
                _onValueChangedByUser = value;
            }
            get
            {
                return _onValueChangedByUser;
            }
        }

        /// <summary>
        /// Метод, преобразующий строку в значение свойства.
        /// </summary>
        public virtual bool parse(string str)
        {
            Object value = str;
            try
            {
                // Uses a static T.Parse(string) if T has one; otherwise the raw string is passed
                // on to setValue when it is a T.
                MethodInfo parseMethodInfo = typeof(T).GetMethod("Parse", new Type[] { typeof(string) });
                if (parseMethodInfo != null)
                {
                    value = parseMethodInfo.Invoke(null, new Object[] { str });
                }
                // Without a Parse method only a string value fits; anything else is refused
                // rather than handed back to setValue, which would parse it again.
                else if (value != null && !(value is T))
                {
                    return false;
                }
            }
            catch
            {
                // Parse failures give false and leave the value unchanged.
                return false;
            }
            return setValue(value);
        }

        /// <summary>
        /// Выполняет синхронизацию связного поля и значения свойства.
        /// </summary>
        protected void synchronizeField()
        {
            if (_fieldInfo == null) return;
            // The field type must be castable to T or the cast throws.
            _value = (T)_fieldInfo.GetValue(_linkedObject);
        }

        /// <summary>
        /// Записывает значение свойства в поле объекта.
        /// </summary>
        protected void setValueInFieldInfo(T value)
        {
            if (_fieldInfo != null)
            {
                _fieldInfo.SetValue(_linkedObject, value);
            }

        }

        /// <summary>
        /// Выполняет необходимые действия после изменения значения свойства.
        /// </summary>
        public void onValueChanged()
        {
            if (_onChange != null)
            {
                _onChange(this);
            }
            // The bus message is sent only when the linked object allows notifications; the local
            // handler always runs.
            if (_linkedObject != null && _linkedObject.IsChangeNotificationEnabled)
            {
                MessageBus.sendMessage((int)MessageCode.OBJECT_PROPERTY_CHANGED, this);
            }

            // Any programmatic change marks the model as changed, even when no object is linked.
            ParameterBus.setParameter("IsModelChanged", true);
            
        }

        /// <summary>
        /// Выполняет необходимые действия после изменения значения свойства.
        /// </summary>
        public void onValueChangedByUser()
        {
            if (_onValueChangedByUser != null)
            {
                _onValueChangedByUser(this);
            }
        }

        /// <summary>
        /// Возвращает строку, в которую конвертируется значение свойства.
        /// </summary>
        public override string ToString()
        {
            synchronizeField();
            if (_value == null)
                return string.Empty;
            return _value.ToString();
        }
        /// <summary>
        /// Возвращает
        /// Отформатированная строка с значением.
        /// </summary>
        public virtual string ToFormattedString()
        {
            return this.ToString();
        }

        #region ICloneable Members

        /// <summary>
        /// Needs a public parameterless constructor on the runtime type, so the clone is created
        /// unbound.
        /// </summary>
        public object Clone()
        {
            IProperty clone = (IProperty)Activator.CreateInstance(this.GetType());

            clone.Name = this.Name;
            clone.DisplayName = this.DisplayName;
            clone.Category = this.Category;
            clone.Order = this.Order;
            clone.IsReadOnly = this.IsReadOnly;
            clone.IsVisible = this.IsVisible;
            clone.WidthEditField = this.WidthEditField;
            clone.MinWidthEditField = this.MinWidthEditField;
            clone.EditorType = this.EditorType;
            clone.ToolTip = this.ToolTip;

            // Optional members copied by name through reflection, since not every subclass defines
            // them. Null values are skipped.
            string[] properties = new string[] { "MinValue", "MaxValue", "Format", "MeasureUnit", "Items" };

            foreach (string propertyName in properties)
            {
                if (clone.GetType().GetProperty(propertyName) == null) continue; // Для совместимости версий данных библиотек
                var value = this.GetType().InvokeMember(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty, Type.DefaultBinder, this, null);
                if (value != null)
                {
                    clone.GetType().InvokeMember(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty, Type.DefaultBinder, clone, new[] { value });
                }
            }

            // The value is copied through its text form, so it goes through the same rules as
            // loading saved data.
            clone.parse(this.ToString());

            return clone;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Возвращает/устанавливает имя свойства.
        /// </summary>
        public string Name
        {
            set
            {
                _name = value;
            }
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Тип редактора.
        /// </summary>
        public string EditorType { set; get; }

        /// <summary>
        /// Возвращает/устанавливает отображаемое имя свойства.
        /// </summary>
        public string DisplayName
        {
            set
            {
                _displayName = value;
            }
            get
            {
                return _displayName;
            }
        }

        /// <summary>
        /// Возвращает/устанавливает категорию свойства.
        /// </summary>
        public string Category
        {
            set
            {
                _category = value;
            }
            get
            {
                return _category;
            }
        }

        /// <summary>
        /// Возвращает/устанавливает порядок, в котором расположено свойство.
        /// </summary>
        public int Order
        {
            set
            {
                _order = value;
            }
            get
            {
                return _order;
            }
        }

        /// <summary>
        /// Возвращает/устанавливает объект, с которым связано данное свойство.
        /// </summary>
        public IObject LinkedObject
        {
            set
            {
                _linkedObject = value;
            }
            get
            {
                return _linkedObject;
            }
        }

        /// <summary>
        /// Возвращает тип значения свойства.
        /// </summary>
        public Type ValueType
        {
            get
            {
                return typeof(T);
            }
        }
        /// <summary>
        /// Возвращает/устанавливает признак, запрещяющий редактирование свойства.
        /// </summary>
        public bool IsReadOnly { set { _isReadOnly = value; } get { return _isReadOnly; } }

        /// <summary>
        /// Возвращает/устанавливает признак видимости свойства.
        /// </summary>
        public bool IsVisible { set { _isVisible = value; } get { return _isVisible; } }

        /// <summary>
        /// Subclasses override this to hide the property when several objects are edited together.
        /// </summary>
        public virtual bool IsVisibleForGroupObject { get { return true; } }

        /// <summary>
        /// Возвращает/устанавливает признак того, что свойство находится в состоянии неопределенности.
        /// </summary>
        public bool IsUndefinedState { set; get; }


        /// <summary>
        /// Get or set MeasureUnit.
        /// </summary>
        public string MeasureUnit
        {
            set { _measureUnit = value; }
            get
            {
                return _measureUnit;
            }
        }

        /// <summary>
        /// Возвращает/устанавливает ToolTip.
        /// </summary>
        public string ToolTip
        {
            set { _toolTip = value; }
            get
            {
                return _toolTip;
            }
        }

        /// <summary>
        /// Расширеная (дополнительная) подсказка.
        /// </summary>
        public string ToolTipEx
        {
            set
            {
                _toolTipEx = value;
            }
            get
            {
                return _toolTipEx;
            }
        }

        public bool isInReport
        {
            get
            {
                return _isInReport;
            }
            set
            {
                _isInReport = value;
            }
        }

        public bool isAffectsTheResult
        {
            get
            {
                return _isAffectsTheResult;
            }
            set
            {
                _isAffectsTheResult = value;
            }
        }

        /// <summary>
        /// Признак редактирующегося свойства разных типов, каждый со своим значением Tag.
        /// </summary>
        public int Tag { set; get; }

        /// <summary>
        /// Желаемая ширина редактора.
        /// </summary>
        public double WidthEditField { set; get; }

        /// <summary>
        /// Минимальная ширина редактора.
        /// </summary>
        public double MinWidthEditField { set; get; }

        /// <summary>
        /// Перенос текста по словам.
        /// </summary>
        public TextWrapping TextWrapping
        {
            get
            {
                return _TextWrapping;
            }
            set
            {
                _TextWrapping = value;
            }
        }

        /// <summary>
        /// Разрешает ввод перевода строки.
        /// </summary>
        public bool AcceptsReturn
        {
            set
            {
                _AcceptsReturn = value;
            }
            get
            {
                return _AcceptsReturn;
            }
        }



        #endregion

    }
}
