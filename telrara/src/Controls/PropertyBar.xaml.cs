/*
 * Holds category panels in the order they are added to its content panel, and clear removes them
 * all so the bar can be rebuilt.
 */
using telrara.Controls.PropertyEditors;
using System.Windows;
using System.Windows.Controls;

namespace telrara.Controls
{
	/// <summary>
	/// PropertyBar.xaml の相互作用ロジック
	/// </summary>
	public partial class PropertyBar : UserControl, IPropertyBar
	{
		public PropertyBar()
		{
			InitializeComponent();
		}

		#region IPropertyBarメンバ
		
		/// <summary>
		/// カテゴリパネルを追加する
		/// </summary>
		/// <param name="panel"></param>
		public void addCategoryPanel(UIElement panel)
		{
			// No duplicate check is made, and WPF rejects an element that already has a parent.
			this.stpContent.Children.Add(panel);
		}

		/// <summary>
		/// プロパティバーをクリアする
		/// </summary>
		public void clear()
		{
			this.stpContent.Children.Clear();
		}
		#endregion
	}
}
