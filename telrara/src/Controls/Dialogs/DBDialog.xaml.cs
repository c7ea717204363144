/*
 * Lists the name/number pairs of a database file; Result is the chosen pair.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using telrara.Objects;

namespace telrara.Controls.Dialogs
{
    public partial class DBDialog : UserControl
    {
        public DBDialog()
        {
            InitializeComponent();
        }

        public void load(string dbFilePath)
        {
            // Each call replaces the list's items with the pairs read from the given file, so any
            // earlier choice is lost.
            lstItems.ItemsSource = CSelectDBPropery.getDB(dbFilePath);
        }

        public bool IsResultChosen
        {
            get { return lstItems.SelectedItem != null; }
        }

        public KeyValuePair<string, double> Result
        {
            // Check IsResultChosen first: with no row chosen, SelectedItem is null and this cast
            // to the pair throws.
            get { return (KeyValuePair<string, double>)lstItems.SelectedItem; }
        }
    }
}
