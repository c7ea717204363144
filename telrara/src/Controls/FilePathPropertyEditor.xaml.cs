/*
 * Edits a file path setting as text, committed on Return or chosen with the standard open-file
 * dialog. The text goes to the linked property's parse and is read back through its ToString, so
 * the property decides how the path is stored and shown.
 */
using telrara.Common;
using telrara.Controls.PropertyEditors;
using telrara.Objects;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace telrara.Controls
{
    /// <summary>
	/// FilePathPropertyEditor.xaml の相互作用ロジック
	/// </summary>
	public partial class FilePathPropertyEditor : UserControl, IPropertyEditor
	{
		private IProperty _linkedProperty;
		public FilePathPropertyEditor()
		{
			InitializeComponent();
			this.DataContext = this;
		}

		// キーが入力されたとき
		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				TextBox textBox = sender as TextBox;

				if (textBox != null)
				{
                    Value = textBox.Text;
				}
			}
		}

		private void btnBrowse_Click(object sender, RoutedEventArgs e)
		{
			string iniDir = String.Empty;
			string path = txtPath.Text;

			// Blank text gives no starting folder. For a path like C:\data\a.txt the dialog opens
			// in C:\data with that file name filled in.
			if (!string.IsNullOrWhiteSpace(path))
			{
				// GetDirectoryName throws on malformed paths, such as ones with invalid
				// characters. The exception is swallowed so the dialog still opens, just without a
				// starting folder.
				try
				{
					iniDir = Path.GetDirectoryName(path);
				}
                catch(Exception) { }
			}

			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.InitialDirectory = iniDir;
			openFileDialog.FileName = path;
            var fileProperty = _linkedProperty as CFilePathProperty;
			// The file filter comes only from a CFilePathProperty; other property types get the
			// dialog's unfiltered listing.
			if (fileProperty != null)
			{
				openFileDialog.Filter = fileProperty.Filter;
			}

            if (openFileDialog.ShowDialog() ?? false)
			{
				// The text box is set directly because this class raises no change notification
				// for Value, so a binding would not refresh on its own.
				txtPath.Text = openFileDialog.FileName;
                Value = openFileDialog.FileName;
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

		public string Value
		{
			get
			{
				if (this._linkedProperty == null)
				{
					return string.Empty;
				}
				return this._linkedProperty.ToString();
			}
			set
			{
				// With no linked property the text is dropped.
				if (this._linkedProperty != null)
				{
                    //友クラス
                    _linkedProperty.parse(value);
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
