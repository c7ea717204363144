/*
 * Produces a Word report on request. After the base selection step it checks the licence state,
 * resets every reporting object and asks for a full recalculation. It then asks the user where to
 * save the .docx file. The instrument reaches other components only through the bus queries
 * UPDATE_CALCULATION and CREATE_REPORT and does not write the file itself.
 */
using telrara.Instruments;
using telrara.Objects;
using telrara.Buses;
using Microsoft.Win32;
using telrara.Executors;
using System.Windows;
using System.IO;
using telrara.Controls;
using System;
using FireDistance.BaseClasses;
using FireDistance.Info;

namespace FireDistance.Instruments
{
    /// <summary>Инструмент создания отчёта</summary>
    public class ReportCreateInstrument : CPushButtonInstrument
    {

        /// <summary>Инициализировать инструмент.</summary>
        public override void initialize()
        {
            base.initialize();
            addComponentName("mnuCreateReport");
            addComponentName("btnReportCreate");
            setToolTip("CreateReport");
            setHotKeyToolTip("Ctrl+P");
        }

        /// <summary>Можно создать объект в данном состоянии.</summary>
        public override bool isCreatable()
        {
            return true;
        }
        
        /// <summary>Выбрать объект.</summary>
        public override void select()
        {
            base.select();
            // The method stops when the protection check fails, or when both the registration key
            // and the trial have zero or fewer days left. One remaining day on either of them is
            // enough to continue.
            if (!Enigma_IDE64.EP_CheckupIsEnigmaOk() ||
                (Enigma_IDE64.EP_RegKeyDaysLeft() <= 0 && Enigma_IDE64.EP_TrialDaysLeft() <= 0))
            {
                System.Windows.MessageBox.Show(telrara.Properties.Resources.LicenseHasExpiredError,
                    telrara.Properties.Resources.AboutFireDistance, System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Stop);
                // The main window is looked up on the parameter bus. If no MainWindow is
                // registered, the method returns after showing the message, and in either case no
                // report is produced.
                var main_win = ParameterBus.getParameter<System.Windows.Window>("MainWindow", null);
                if (main_win == null)
                    return;
                main_win.Close();
                return;
            }

            // Перед созданием отчёта сбрасываем режим расчета
            foreach (var cur_obj in _model.getObjectsCast<IReportingObject>()) {
                cur_obj.Reset();
            }

            // UPDATE_CALCULATION with a null current object; the same query follows a model check in the
            // update instrument.
            var query = new CQuery((int)FireDistanceQueryCode.UPDATE_CALCULATION);
            query.setParameter("CurrentObject", null);
            MessageBus.sendQuery(query);

            // An empty initial directory and file name leave the starting folder and name to the
            // dialog. DefaultExt adds .docx when the user types a name without an extension.
            var Dlg = new SaveFileDialog
            {
                InitialDirectory = "",
                FileName = "",
                DefaultExt = ".docx",
                Filter = "Word 2007-2013 documents|*.docx"
            };
            // The dialog reopens until a writable folder is chosen or the user cancels; only then
            // is CREATE_REPORT sent with the file name.
            while (Dlg.ShowDialog() == true)
            {
                // The folder of the chosen path is checked rather than the file, because the file
                // may not exist yet.
                var dir = new FileInfo(Dlg.FileName).DirectoryName;
                if (Utils.HasFolderWritePermission(dir))
                {
                    MessageBus.sendQuery((int)FireDistanceQueryCode.CREATE_REPORT, "FileName", Dlg.FileName);
                    break;
                }
                System.Windows.MessageBox.Show("У Вас нет доступа для создания файла в указанной директории" +
                    Environment.NewLine + dir + "." + Environment.NewLine +
                    "Выберите другую папку для сохранения.",
                    "Нет доступа к папке", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

    }
}
