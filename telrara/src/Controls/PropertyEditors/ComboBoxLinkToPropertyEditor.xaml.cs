/*
 * Links the setting to another property chosen from a list, for a CComboBoxLinkToPropertyProperty.
 * Data lists the candidate properties as display-name/object pairs from getObjectsList. Value
 * reports the currently targeted IProperty as a pair keyed by its DisplayName. Writing Value
 * passes only the pair's object to setValue.
 */
using System.Windows.Controls;
using System.Collections.Generic;
using telrara.Objects;
using System.Windows;

namespace telrara.Controls.PropertyEditors
{
	/// <summary>
	/// ComboBoxLinkToPropertyEditor.xaml の相互作用ロジック
	/// </summary>
	public partial class ComboBoxLinkToPropertyEditor : UserControl, IPropertyEditor
	{
		private IProperty _linkedProperty;
		public ComboBoxLinkToPropertyEditor()
		{
			InitializeComponent();
			this.DataContext = this;			//追加で指定しないとバインドできないので追加
		}

        /// <summary>
        /// 表示するエディタ
        /// </summary>
        public List<KeyValuePair<string,object>> Data{
            get{
                if (this._linkedProperty == null)
                {
                    return null;
                }
                // Null when unlinked; otherwise the cast requires a
                // CComboBoxLinkToPropertyProperty.
                return ((CComboBoxLinkToPropertyProperty)_linkedProperty).getObjectsList();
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
				IProperty targetProperty =  ((CComboBoxLinkToPropertyProperty)_linkedProperty).getValue();
				// With no target property the default pair, a null key and a null value, is
				// returned, as for an unlinked editor.
				if (targetProperty == null)
				{
                    return new KeyValuePair<string, object>();
				}
                return new KeyValuePair<string, object>(targetProperty.DisplayName, targetProperty);
			}
			set
			{
				// Only value.Value is stored; the display name in the key is not used. Nothing is
				// reported as a user change here.
				if (this._linkedProperty != null)
				{
                    ((CComboBoxLinkToPropertyProperty)_linkedProperty).setValue(value.Value);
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
