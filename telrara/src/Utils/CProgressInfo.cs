/*
 * Carries a title, a message, a Procent value and a timeout through the IProgressInfo interface as
 * plain read-write values, with no checks or side effects.
 */
namespace telrara.Utils
{
    public class CProgressInfo : IProgressInfo
    {
        public CProgressInfo()
        {
        }

        /// <summary>
        /// Stores the four arguments as given; the parameterless constructor leaves both strings
        /// empty and both numbers at zero, and null or out-of-range values are kept unchanged.
        /// </summary>
        public CProgressInfo(string title, string message, int procent, int timeout)
        {
            this._title = title;
            this._message = message;
            this._procent = procent;
            this._timeout = timeout;
        }

        private int _procent = 0;
        private int _timeout = 0;
        private string _title = string.Empty;
        private string _message = string.Empty;

        public string Title
        {
            get { return this._title; }
            set { this._title = value; }
        }

        public string Message
        {
            get { return this._message; }
            set { this._message = value; }
        }

        public int Procent
        {
            get { return this._procent; }
            set { this._procent = value; }
        }

        public int Timeout
        {
            get { return this._timeout; }
            set { this._timeout = value; }
        }
    }
}
