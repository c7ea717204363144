/*
 * Picks one object from a list for a CComboBoxLinkProperty. Data supplies the choices as
 * name/object pairs from getObjectsList. Value reports the currently linked object in the same
 * shape, keyed by its getName. Writing Value passes only the object on to setValue.
 */
using System.Windows.Controls;
using System.Collections.Generic;
using telrara.Objects;
using System.Windows;

namespace telrara.Controls.PropertyEditors
{
    /// <summary>
	/// ComboBoxLinkPropertyEditor.xaml の相互作用ロジック
	/// </summary>
	public partial class ComboBoxLinkPropertyEditor : UserControl, IPropertyEditor
	{
		private IProperty _linkedProperty;

		public ComboBoxLinkPropertyEditor()
		{
			InitializeComponent();
			this.DataContext = this;			//追加で指定しないとバインドできないので追加
		}

        /// <summary>
        /// 表示するエディタ
        /// </summary>
        public List<KeyValuePair<string, object>> Data
        {
            get{
                if(this._linkedProperty == null){
                    return null;
                }
                // Null when unlinked; otherwise the cast requires a CComboBoxLinkProperty.
                return ((CComboBoxLinkProperty)_linkedProperty).getObjectsList();
            }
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
				this._linkedProperty = value;
			}
		}

		public string PropertyName
		{
			get
			{
				if (this._linkedProperty == null)
				{
					return string.Empty;
				}
				return this._linkedProperty.DisplayName;
			}
		}

		public KeyValuePair<string, object> Value
		{
			get
			{
				if (this._linkedProperty == null)
				{
					return new KeyValuePair<string, object>();
				}
				IObject obj = ((CComboBoxLinkProperty)_linkedProperty).getValue();
				// No linked object yields the default pair, a null key and a null value, the same
				// as an unlinked editor.
				if (obj == null)
				{
					return new KeyValuePair<string, object>();
				}
				return new KeyValuePair<string, object>(obj.getName(), obj);
			}
			set
			{
				// The key is ignored and only the object is stored. No onValueChangedByUser call
				// is made here.
				if (this._linkedProperty != null)
				{
					((CComboBoxLinkProperty)_linkedProperty).setValue(value.Value);
				}
			}
		}

		public bool IsPropertyEnabled
		{
			get
			{
				if (this._linkedProperty == null)
				{
					return false;
				}
				return !_linkedProperty.IsReadOnly;
			}
		}

		/// <summary>
		/// 入力フィールドの幅
		/// </summary>
		public double WidthEditField
		{
			get
			{
				if (this._linkedProperty == null)
				{
					return -1.0;
				}
				return _linkedProperty.WidthEditField;
			}
		}

		#endregion
	}
}
