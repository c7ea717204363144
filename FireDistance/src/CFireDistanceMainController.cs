/*
 * Main controller of the program. Before base initialization it registers the assemblies it needs
 * and the default object class for new projects. After base initialization it applies the
 * auto-save setting from ConfigBus to the model.
 */
using telrara.Buses;
using telrara.Controllers;
using telrara.Model;
using telrara.Modules;
using System.Collections.Generic;
using System.Windows;

namespace FireDistance
{
    public class CFireDistanceMainController : CMainController
    {
        public CFireDistanceMainController(Window mainWindow) : base(mainWindow)
        {

        }

        protected override void initialize(Window mainWindow)
        {

            // The list and the default class are filled before base.initialize runs.
            _need_dlls.AddRange(new[] { "telraraBaseClasses.dll",
                                        "telraraBaseExecutors.dll",
                                        "telraraInstruments.dll",
                                        "FireDistanceInstruments.dll",
                                        "enigma_ide64.dll",
                                        "Nevron.Chart.dll",
                                        "Nevron.Chart.Wpf.dll",
                                        "Nevron.GraphicsGL.dll",
                                        "Nevron.Presentation.dll",
                                        "Nevron.System.dll",
                                        "NLog.dll"});

            // A new project starts with one facade.
            CModel.addDefaultObjectClassName("Building");

            base.initialize(mainWindow);

            // This uses the same rule as CDefaultValuesObject: interval 0 when auto-save is off,
            // otherwise the saved interval, with a default of 10 minutes. _model is used without a
            // null check, so base.initialize must have set it.
            if (!ConfigBus.getParameter<bool>("IsAutoSaveEveryEnabled", true))
                _model.SetTimeAutoSaveProject(0);
            else
                _model.SetTimeAutoSaveProject(ConfigBus.getParameter<int>("AutoSaveEveryIntervalMinutes", 10));
        }

    }
}
