/*
 * Lets the user pick one name/number pair from the database file DBFilePath (read with
 * CSelectDBPropery.getDB). OK with a chosen row closes the window with DialogResult true, and
 * getDBDialog().Result then holds the pair.
 */
using System.Windows;

namespace telrara.Controls.Dialogs
{
    public partial class DBDialogWindow : Window
    {
        public DBDialogWindow()
        {
            InitializeComponent();
        }

        public string DBFilePath { get; set; }

        public DBDialog getDBDialog()
        {
            return dbDialog;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            dbDialog.load(DBFilePath);
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (dbDialog.IsResultChosen)
                DialogResult = true;
        }
    }
}
