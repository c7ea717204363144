/*
 * Combo box whose items are check boxes, one Node per key of ItemsSource. Checking or unchecking an
 * item adds or removes that key, with its ItemsSource value, in the SelectedItems dictionary it was
 * given (the same instance, not a copy), then raises onSelectedChanged. The box shows the checked
 * keys joined by "; ".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MultiSelectComboBox
{
    public partial class MultiSelectComboBox : UserControl
    {
        private Dictionary<string, object> _itemsSource = new Dictionary<string, object>();
        private Dictionary<string, object> _selectedItems = new Dictionary<string, object>();

        public event Action onSelectedChanged;

        public MultiSelectComboBox()
        {
            InitializeComponent();
        }

        public Dictionary<string, object> ItemsSource
        {
            get => _itemsSource;
            set
            {
                _itemsSource = value ?? new Dictionary<string, object>();
                comboBox.ItemsSource = _itemsSource.Keys.Select(key => new Node(key)).ToList();
                showSelection();
            }
        }

        public Dictionary<string, object> SelectedItems
        {
            get => _selectedItems;
            set
            {
                _selectedItems = value ?? new Dictionary<string, object>();
                showSelection();
            }
        }

        private void showSelection()
        {
            foreach (Node node in comboBox.Items)
                node.IsSelected = _selectedItems.ContainsKey(node.Title);
            comboBox.SelectedIndex = -1;
            comboBox.Text = string.Join("; ", _selectedItems.Keys);
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var node = (Node)((CheckBox)sender).DataContext;
            if (node.IsSelected)
                _selectedItems[node.Title] = _itemsSource[node.Title];
            else
                _selectedItems.Remove(node.Title);
            comboBox.Text = string.Join("; ", _selectedItems.Keys);
            onSelectedChanged?.Invoke();
        }

        private void comboBox_DropDownClosed(object sender, EventArgs e)
        {
            // Clicking beside a check box selects the row and would show its type name instead.
            showSelection();
        }
    }
}
