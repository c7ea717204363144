// Stand-in for CefSharp's WPF browser control (CefSharp.Wpf.dll, an outside product), written from
// FireDistance's caller (CObjectReportView): the page named by Address is shown in WPF's own
// System.Windows.Controls.WebBrowser.
using System;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    /// <summary>Browser control that shows the page or local file named by <see cref="Address"/>.</summary>
    public class ChromiumWebBrowser : ContentControl
    {
        private readonly WebBrowser _browser = new WebBrowser();
        private string _address;

        public ChromiumWebBrowser()
        {
            Content = _browser;
        }

        /// <summary>Absolute path or URL of the shown page; setting it navigates there.</summary>
        public string Address
        {
            get { return _address; }
            set
            {
                _address = value;
                _browser.Source = string.IsNullOrEmpty(value) ? null : new Uri(value);
            }
        }
    }
}
