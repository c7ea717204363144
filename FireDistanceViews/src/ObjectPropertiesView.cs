using telrara.Objects;
using telrara.Properties;
using telrara.Views;
using System.Windows.Controls;
using System.Windows;
using telrara.Buses;
using System.Runtime.CompilerServices;
using FireDistance.BaseClasses;
using System.Windows.Threading;

namespace FireDistance.Views
{
    /// <summary>
    /// Вью множества свойств, касаемых объекта учета, ЛИБО теплоаккумулирующего объекта
    /// </summary>
    public class ObjectPropertiesView : CPropertyView
    {
        #region public methods
        /// <summary>
        /// Registers the progress indicator and the chart settings stack as GUI components, after
        /// the base view's own setup.
        /// </summary>
        public override void initialize()
        {
            base.initialize();
            // компоненты GUI
            addComponentName("pbrProperties");  // индикатор
            addComponentName("stpTopChartSettings");  // стек настройки графика
        }

        /// <summary>
        /// Returning true lets this property view be created for this application.
        /// </summary>
        public override bool isCreatable()
        {
            return true;
        }

        #endregion

    }
}
