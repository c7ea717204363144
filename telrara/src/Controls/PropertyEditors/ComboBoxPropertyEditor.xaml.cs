/*
 * Single-choice editor for a CComboBoxProperty (key/number items) or a CListSelectProperty (string
 * items, only keys used). The list shows the Items keys read when the editor is linked, and a
 * choice is stored through setValue and reported with onValueChangedByUser.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using telrara.Objects;

namespace telrara.Controls.PropertyEditors
{
	/// <summary>
	/// ComboBoxPropertyEditor.xaml の相互作用ロジック
	/// </summary>
	public partial class ComboBoxPropertyEditor : UserControl, IPropertyEditor
	{
		//連動させる PropertyClass のインスタンス
		private IProperty _linkedProperty;

		public ComboBoxPropertyEditor()
		{
			InitializeComponent();
			this.DataContext = this;
		}

		/// <summary>
		/// 表示するエディタ
		/// </summary>
		public List<string> Data { get; private set; }

		#region IPropertyEditメンバ
		/// <summary>
		/// 連動させる プロパティクラスのインスタンス
		/// </summary>
		public IProperty LinkedProperty
		{
			get { return this._linkedProperty; }
			set
			{
				this._linkedProperty = value;
				if (value is CComboBoxProperty comboBoxProperty)
					this.Data = comboBoxProperty.Items.Keys.ToList();
				else if (value is CListSelectProperty listSelectProperty)
					this.Data = listSelectProperty.Items?.Keys.ToList();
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
				return this._linkedProperty.ToFormattedString();
			}
			set
			{
				if (value == null)
				{
					return;
				}
				if (this._linkedProperty is CComboBoxProperty comboBoxProperty && comboBoxProperty.Items.ContainsKey(value))
				{
					comboBoxProperty.setValue(new KeyValuePair<string, int>(value, comboBoxProperty.Items[value]));
					comboBoxProperty.onValueChangedByUser();
				}
				else if (this._linkedProperty is CListSelectProperty listSelectProperty)
				{
					listSelectProperty.setValue(value);
					listSelectProperty.onValueChangedByUser();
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

		public ToolTip PropertyToolTip
		{
			get
			{
				if (this._linkedProperty == null || string.IsNullOrWhiteSpace(_linkedProperty.ToolTip))
				{
					return null;
				}
				var toolTip = _linkedProperty.ToolTip;
				if (!string.IsNullOrWhiteSpace(_linkedProperty.ToolTipEx))
				{
					toolTip += "\n" + _linkedProperty.ToolTipEx;
				}
				return new ToolTip() { Content = toolTip };
			}
		}

		#endregion
	}
}
