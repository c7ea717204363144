/*
 * Edits a numeric setting that can also be picked from a database, storing it in the linked
 * CSelectDBPropery as a name/number pair. Typed text is parsed with
 * CCommonFunctions.TryStrToDouble and committed on Return or when the box loses focus, always with
 * an empty key. The browse button instead opens DBDialogWindow, starting from the property's
 * DBFilePath, and stores its Result. Every write goes through Value, which hands the pair to
 * setValue and then raises PropertyChanged for ValueProperty so bindings on that property re-read
 * it.
 */
using System.Windows;
using System.Windows.Controls;
using telrara.Objects;
using System.ComponentModel;
using telrara.Controls.Dialogs;
using System.Collections.Generic;
using telrara.Controls.PropertyEditors;
using telrara.Common;
using System.Windows.Input;

namespace telrara.Controls
{
    /// <summary>
	/// Interaction logic for DBPropertyEditor.xaml
	/// </summary>
	public partial class DBPropertyEditor : UserControl, IPropertyEditor, INotifyPropertyChanged
	{
        // 連動させる PropertyClass のインスタンス
		private IProperty _linkedProperty;
		//変更通知用
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// プロパティ変更通知イベント
		/// </summary>
		/// <param name="propertyName">変更されたプロパティ名</param>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Copies the delegate first, so a handler removed on another thread between the null
			// check and the call cannot make the invocation hit null.
			var temp = PropertyChanged;
			if (temp != null)
			{
				PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
				temp(this, e);
			}
		}

		public DBPropertyEditor()
		{
			InitializeComponent();
			this.DataContext = this;
		}

        // キーが入力されたとき
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return commits. Text that does not parse is ignored and the stored value stays
            // as it was.
            if (e.Key == Key.Return)
            {
                TextBox textBox = sender as TextBox;

                if (textBox != null)
                {
                    double sv;

                    if (CCommonFunctions.TryStrToDouble(textBox.Text, out sv))
                    {
                        this.Value = new KeyValuePair<string, double>("", sv);
                    }
                }
            }
        }
        private void txtValue_LostFocus(object sender, RoutedEventArgs e)
        {
            double sv;

            if (CCommonFunctions.TryStrToDouble(txtValue.Text, out sv))
            {
                // Writes only when the number differs, so leaving the box without editing neither
                // calls setValue nor raises a notification. For example, a stored 2.5 and the text
                // "2.5" do nothing.
                if(Value.Value != sv)
                {
                    Value = new KeyValuePair<string, double>("", sv);
                }
            }
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            DBDialogWindow dialog = new DBDialogWindow();
            CSelectDBPropery sp = _linkedProperty as CSelectDBPropery;
            // Only a CSelectDBPropery supplies a starting database path; for other property types
            // DBFilePath is left unset on the dialog.
            if (sp != null)
            {
                dialog.DBFilePath = sp.DBFilePath;
            }
            // ShowDialog returns a nullable bool, and null is treated like cancel, leaving the
            // value unchanged.
            if (dialog.ShowDialog() ?? false)
            {
                this.Value = dialog.getDBDialog().Result;
            }
        }
        #region IPropertyEditメンバ
        /// <summary>
		/// 連動させる プロパティクラスのインスタンス
		/// </summary>
		public IProperty LinkedProperty
		{
			get
			{
				return this._linkedProperty;
			}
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

		public double ValueProperty
		{
			get { return this.Value.Value; }
			set
			{
				this.Value = new KeyValuePair<string, double>("", value);
			}
		}

        public KeyValuePair<string, double> Value
		{
			get
			{
				if (this._linkedProperty == null)
				{
                    return new KeyValuePair<string, double>();
				}
				// The cast requires the linked property to be a CSelectDBPropery. An unlinked
				// editor reports the default pair, a null key and 0.
				return ((CSelectDBPropery)_linkedProperty).getValue();
			}
			set
			{
				if (this._linkedProperty != null)
				{
					((CSelectDBPropery)_linkedProperty).setValue(value);
                    OnPropertyChanged("ValueProperty");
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
