/*
 * Holds a title and a selection flag for one entry in a multi-select combo box. Each setter raises
 * PropertyChanged with the property's name, so bound views refresh on every assignment, even when
 * the value is unchanged.
 */
using System.ComponentModel;

namespace MultiSelectComboBox
{
    public class Node : INotifyPropertyChanged
    {
        private string _title;
        private bool _isSelected;

        public Node(string title)
        {
            Title = title;
        }

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                NotifyPropertyChanged("Title");
            }
        }
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string propertyName)
        {
            // The ?. operator skips raising the event when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
