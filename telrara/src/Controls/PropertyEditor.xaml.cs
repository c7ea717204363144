/*
 * General text editor for a setting. The box shows the linked property's formatted string, and on
 * Return the typed text goes back through the property's parse, followed by onValueChangedByUser.
 * The box's width, minimum width, wrapping, Return handling and tooltip are read from the linked
 * property, with fixed fallbacks when none is linked. Settings whose value type is double reject
 * blank input with an error message instead of parsing it.
 */
using System;
using System.Windows.Controls;
using telrara.Objects;
using System.Windows;
using System.Windows.Input;
using telrara.Controls.PropertyEditors;
using telrara.Properties;

namespace telrara.Controls
{
    /// <summary>
	/// プロパティエディタクラス
	/// </summary>
	public partial class PropertyEditor : UserControl, IPropertyEditor
	{
		//連動させる PropertyClass のインスタンス
		private IProperty _linkedProperty;

		public PropertyEditor()
		{
			InitializeComponent();
			this.DataContext = this;			//追加で指定しないとバインドできないので追加
        }

		// キーが入力されたとき
		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				TextBox textBox = sender as TextBox;

				if (textBox != null)
				{
					// Commits the whole text on Return, passing it through the Value setter's
					// checks.
					Value = textBox.Text;
				}
			}
		}

		#region IPropertyEditメンバ
		/// <summary>
		/// 連動させる プロパティクラスのインスタンス
		/// </summary>
		public IProperty LinkedProperty
		{
			get{ return this._linkedProperty; }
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
				return this._linkedProperty.DisplayName;	//プロパティクラスから呼び出す
			}
		}
		public System.Windows.Controls.ToolTip PropertyToolTip
		{
			get
			{
				if (this._linkedProperty == null)
				{
					return null;
				}
				String desc = this._linkedProperty.ToolTip;
				// Returning null instead of a tooltip with empty content means WPF shows no popup
				// for settings without a description.
				if(string.IsNullOrWhiteSpace(desc))
				{
					return null;
				}
				return new System.Windows.Controls.ToolTip
				{
					Content = desc
				};

			}
		}
		/// <summary>
		/// テキスト
		/// </summary>
		public string Value
		{
			get
			{
				if (this._linkedProperty == null)
				{
					return string.Empty;
				}
				// Uses ToFormattedString rather than ToString, so the box shows the property's
				// display format.
				return this._linkedProperty.ToFormattedString();
			}
			set
			{
				if (this._linkedProperty != null)
				{
					// Blank text for a numeric setting stops here. The message shows the error
					// text, then "object name. display name", and parse is never called, so the
					// stored number is kept.
					if ( _linkedProperty.ValueType == typeof(double) )
					{
						if (string.IsNullOrEmpty(value) || string.IsNullOrWhiteSpace(value))
						{
							MessageBox.Show(String.Format("{0}\n{1}. {2}", telrara.Properties.Resources.IncorrectValueError, _linkedProperty.LinkedObject.getName(), _linkedProperty.DisplayName), telrara.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
							return;
						}

					}

					//友クラス
					_linkedProperty.parse(value);
                    // Called after parse so listeners see the new value; it is skipped when input
                    // is rejected.
                    _linkedProperty.onValueChangedByUser();
				}
			}
		}
		/// <summary>
		/// プロパティが変更可能か。
		/// </summary>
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
		/// <summary>
		/// 入力フォームの最小幅
		/// </summary>
		public double MinWidthEditField
		{
			get
			{
				if (this._linkedProperty == null)
				{
					return 0.0;
				}
				return _linkedProperty.MinWidthEditField;
			}
		}

		/// <summary>
		/// テキストの折り返しプロパティ
		/// </summary>
		public TextWrapping PropertyTextWrapping
		{
			get
			{
				if (this._linkedProperty == null)
				{
					return TextWrapping.NoWrap;
				}
				return _linkedProperty.TextWrapping;
			}
		}

		/// <summary>
		/// Enter 押下時に改行許可するかどうか
		/// </summary>
		public bool PropertyAcceptsReturn
		{
			get
			{
				if (this._linkedProperty == null)
				{
					return false;
				}
				return _linkedProperty.AcceptsReturn;
			}
		}

		#endregion

	}
}
