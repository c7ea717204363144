/*
 * Shows an HTML preview of the LaTeX report for the current cursor object in an embedded Chromium
 * browser. Initialization registers the "webBrowser" component and subscribes to
 * UPDATE_OBJECT_REPORT. Both that message and cursor changes lead to update. update finds the
 * nearest reporting object that has LaTeX text and switches to the browser's dispatcher. There it
 * opens a cached HTML file, or first asks the CREATE_REPORT_PREVIEW query to build one.
 */
using telrara.Buses;
using telrara.Executors;
using telrara.Info;
using telrara.Objects;
using telrara.Views;
using CefSharp;
using CefSharp.Wpf;
using FireDistance.BaseClasses;
using Microsoft.Win32;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace FireDistance.Views
{
    ///<summary>
    /// Вид объекта создания отчета
    ///</summary>
    public class CObjectReportView : CCursorView
    {
        /// <summary>
        /// Assigned only in linkWithControl when the control is a ChromiumWebBrowser. While it is
        /// null, the null-conditional call in update skips all display work.
        /// </summary>
        protected ChromiumWebBrowser _webBrowser;

        #region public methods
        public override void initialize()
        {
            base.initialize();
            this.addComponentName("webBrowser");
            MessageBus.subscribeToMessage((int)MessageCode.UPDATE_OBJECT_REPORT, this.OnUpdateMessage);
        }

        public override bool isCreatable()
        {
            return true;
        }

        public override void linkWithControl(object control)
        {
            if (control is ChromiumWebBrowser wb)
                this._webBrowser = wb;
        }

        public override void update()
        {
            var cur_obj = this.getCurrentObject();
            if (cur_obj == null)
                return;

            // получием текущий объект
            var current_reporting_object = cur_obj.getObjectCast<IReportingObject>();
            // если он имеет отчет в latex-е, то формируем отчет, иначе идем вверх по дереву, пытаясь найти родительский объект с отчетом
            if (current_reporting_object != null)
            {
                // Climbs parents while the text is blank. The loop stops at the first object with
                // LaTeX, or at a parent that is not an IReportingObject. In the second case the
                // object still has blank text, so the browser is hidden below.
                while (String.IsNullOrWhiteSpace(current_reporting_object.LatexCode))
                {
                    if (current_reporting_object.getParent() is IReportingObject parent)
                    {
                        current_reporting_object = parent;
                    }
                    else
                        // если не найден, выход из цикла
                        break;
                }
            }

            
            // Address and Visibility belong to the WPF control, so they are set on its dispatcher.
            // The lambda captures the object chosen above.
            this._webBrowser?.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
            {
                // если строка пуста, прячем браузер
                if (current_reporting_object == null || String.IsNullOrWhiteSpace(current_reporting_object.LatexCode))
                {
                    this._webBrowser.Visibility = Visibility.Hidden;
                    return;
                }
                // полчаем хэш латекса - будем только один раз компилироват объект
                int hash_code = Math.Abs(current_reporting_object.LatexCode.GetHashCode());
                // задаем кэш файлы - латекс и html
                string temp_latex = TempFilesBus.GetTempFileName(String.Format("{0}.tex", hash_code));
                string temp_html = TempFilesBus.GetTempFileName(String.Format("{0}.html", hash_code));
                // если файл еще НЕ ОТКРЫТ
                if (this._webBrowser.Address != temp_html)
                {
                    // если есть HTML кэш, то открываем его...
                    if (File.Exists(temp_html))
                    {
                        this._webBrowser.Address = temp_html;
                    }
                    else
                    {
                        // если в кэше нет HTML - компилируем его и открываем
                        var cpl = new CQuery((int)FireDistance.Info.FireDistanceQueryCode.CREATE_REPORT_PREVIEW);
                        cpl.setParameter("ReportingObject", current_reporting_object);
                        cpl.setParameter("LatexFileName", temp_latex);
                        cpl.setParameter("HtmlFileName", temp_html);
                        MessageBus.sendQuery(cpl);
                        // Address changes only on RESULT_SUCCESS. After a failed build the
                        // previous page stays loaded, and the line below still makes it visible.
                        if (cpl.ResultCode == ResultCode.RESULT_SUCCESS)
                            this._webBrowser.Address = temp_html;
                    }
                }

                this._webBrowser.Visibility = Visibility.Visible;
            }));
        }

        public override void onCursorChanged()
        {
            update();
        }

        #endregion

        #region private methods
        private void OnUpdateMessage(Object arg)
        {
            update();
        }
        #endregion

    }
}
