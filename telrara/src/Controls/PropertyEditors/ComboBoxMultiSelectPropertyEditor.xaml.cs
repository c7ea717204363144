/*
 * Multi-selection editor. The combo box lists the linked CComboBoxMultiProperty's Items and is
 * given its SelectedItems, a copy of the property's current value, and each selection change
 * writes the selection back through setValue and reports it with onValueChangedByUser. Linking
 * changes no value.
 */
using telrara.Buses;
using telrara.Objects;
using System.Windows.Controls;

namespace telrara.Controls.PropertyEditors
{
    /// <summary>
    /// ComboBoxMultiSelectPropertyEditor.xaml の相互作用ロジック
    /// </summary>
    public partial class ComboBoxMultiSelectPropertyEditor : UserControl, IPropertyEditor
    {
        //連動させる PropertyClass のインスタンス
        private CComboBoxMultiProperty _linkedProperty;

        public ComboBoxMultiSelectPropertyEditor()
        {
            InitializeComponent();
            this.DataContext = this;            //追加で指定しないとバインドできないので追加

        }

        #region IPropertyEditメンバ
        /// <summary>
        /// 連動させる プロパティクラスのインスタンス
        /// </summary>
        public IProperty LinkedProperty
        {
            get { return this._linkedProperty; }
            set
            {
                //友クラス
                this._linkedProperty = (CComboBoxMultiProperty)value;
                comboBox.ItemsSource = this._linkedProperty.Items;
                // The combo box edits SelectedItems in place, so it gets a copy and the value
                // itself, which a pasted object may share with its original, is never edited.
                this._linkedProperty.SelectedItems = new System.Collections.Generic.Dictionary<string, object>(this._linkedProperty.getValue());
                comboBox.SelectedItems = this._linkedProperty.SelectedItems;
                comboBox.onSelectedChanged += onSelectedChanged;
            }
        }

        void onSelectedChanged()
        {
            // The combo box edits SelectedItems in place, so a copy is passed for setValue to see
            // a new value.
            _linkedProperty.setValue(new System.Collections.Generic.Dictionary<string, object>(_linkedProperty.SelectedItems));
            _linkedProperty.onValueChangedByUser();
        }

        public string PropertyName
        {
            get
            {
                if (this._linkedProperty != null)
                {
                    return _linkedProperty.DisplayName;
                }
                return string.Empty;
            }
        }
        
        /// <summary>
        /// プロパティが変更可能か。
        /// </summary>
        public bool IsPropertyEnabled
        {
            get
            {
                if (this._linkedProperty != null)
                {
                    return !_linkedProperty.IsReadOnly;
                }
                return false;
            }
        }

        /// <summary>
        /// 入力フィールドの幅
        /// </summary>
        public double WidthEditField
        {
            get
            {
                if (this._linkedProperty != null)
                {
                    return _linkedProperty.WidthEditField;
                }
                return -1.0;

            }
        }
        #endregion

    }
}
