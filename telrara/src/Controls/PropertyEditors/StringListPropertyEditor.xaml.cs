/*
 * Single-choice editor over a list of strings held by a CStringListProperty. Linking copies the
 * property's Items reference into Data for the list. Value reads and writes the chosen string
 * through getValue and setValue and reports each write with onValueChangedByUser.
 */
using System;
using telrara.Objects;
using System.Collections.Generic;
using System.Windows.Controls;

namespace telrara.Controls.PropertyEditors
{
    /// <summary>
	/// StringListPropertyEditor.xaml の相互作用ロジック
	/// </summary>
	public partial class StringListPropertyEditor : UserControl, IPropertyEditor
	{
        //連動させる PropertyClass のインスタンス
        private IProperty _linkedProperty;

        public StringListPropertyEditor()
		{
			InitializeComponent();
			this.DataContext = this;			//追加で指定しないとバインドできないので追加
			// Data stays null until a property is linked. It is assigned only in the
			// LinkedProperty setter and raises no change notification.
			this.Data = null;
		}

		/// <summary>
		/// 表示するエディタ
		/// </summary>
		public List<String> Data { get; set; }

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

				// Requires a non-null CStringListProperty. A null value throws when Items is read,
				// after _linkedProperty has already been replaced.
				this.Data = ((CStringListProperty)_linkedProperty).Items;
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

		public string Value
		{
			get
			{
				if (this._linkedProperty == null)
				{
					return string.Empty;
				}
				return ((CStringListProperty)_linkedProperty).getValue();
			}
			set
			{
				// With no linked property the chosen string is dropped and no change is reported.
				if (this._linkedProperty != null)
				{
					CStringListProperty stringListProperty = (CStringListProperty)_linkedProperty;
					stringListProperty.setValue(value);
					stringListProperty.onValueChangedByUser();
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
