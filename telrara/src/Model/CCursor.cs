/*
 * Keeps the object currently under the cursor and posts a CURSOR_CHANGED message with the new
 * object whenever the stored reference changes. Posting can be switched off with
 * enableCursorChangeMessages, while the object is still stored.
 */
using telrara.Buses;
using telrara.Info;

namespace telrara.Model
{
    /// <summary>
    /// Класс обеспечения текущего курсора (обычно объекта).
    /// </summary>
    public class CCursor : ICursor
    {
        private telrara.Objects.IObject _currentObject = null;
        private bool _isChangeMessageEnabled = true;

        public void enableCursorChangeMessages(bool isEnable)
        {
            _isChangeMessageEnabled = isEnable;
        }

        private void setCurrentObject(telrara.Objects.IObject obj)
        {
            // Interfaces cannot overload !=, so this compares references: assigning the same
            // instance again posts nothing, and going from an object to null posts a message
            // carrying null.
            var isChanged = (obj != _currentObject);
            _currentObject = obj;
            // While messages are disabled a change is stored silently, and turning them back on
            // does not post the missed change.
            if (isChanged && _isChangeMessageEnabled)
            {
                MessageBus.sendMessage((int)MessageCode.CURSOR_CHANGED, obj);
            }
        }

        /// <summary>
        /// Get or Set текущего объекта.
        /// </summary>
        public telrara.Objects.IObject Object
        {
            set
            {
                setCurrentObject(value);
            }
            get
            {
                return _currentObject;
            }
        }
    }
}
