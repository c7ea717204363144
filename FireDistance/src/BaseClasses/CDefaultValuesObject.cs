/*
 * Holds the program-wide settings (update check, periodic auto-save on/off, auto-save interval and
 * UI scale) as an editable property object. Each field starts from its ConfigBus value, or from a
 * fallback when the value is absent. initialize swaps the inherited Name and NumericID properties
 * for wrappers that bind to these fields by field name. SaveDefaultValues writes every property
 * from getProperties back to ConfigBus under its property name, then re-applies the auto-save
 * interval to the model held on ParameterBus.
 */
using telrara.Buses;
using telrara.Model;
using telrara.Objects;
using telrara.Properties;

namespace FireDistance.BaseClasses
{
    public class CDefaultValuesObject : CObject
    {
        /// <summary>
        /// The settings dialog's OK handler reads this flag: when it is false, one click is
        /// swallowed and the flag is set back to true.
        /// </summary>
        public bool isCanClose = true;
        private bool _IsCheckUpdatesEnabled = ConfigBus.getParameter<bool>("IsCheckUpdatesEnabled", true);
        protected bool _IsAutoSaveEveryEnabled = ConfigBus.getParameter<bool>("IsAutoSaveEveryEnabled", true);
        protected int _AutoSaveEveryIntervalMinutes = ConfigBus.getParameter<int>("AutoSaveEveryIntervalMinutes", 10);
        protected double _UIScale = ConfigBus.UIScale;

        public override void initialize()
        {
            base.initialize();
            // Removing these keeps them out of the property list that SaveDefaultValues writes to
            // ConfigBus.
            removeProperty("Name");
            removeProperty("NumericID");

            _name = Resources.DefaultValues;

            // Property names must equal the ConfigBus keys read in the field initializers, because
            // SaveDefaultValues saves under property.Name; the third argument names the backing
            // field.
            addProperty(new CBoolProperty("IsCheckUpdatesEnabled", this, "_IsCheckUpdatesEnabled")
            {
                DisplayName = Resources.IsCheckUpdatesEnabled
            });

            addProperty(new CBoolProperty("IsAutoSaveEveryEnabled", this, "_IsAutoSaveEveryEnabled"));
            addProperty(new CIntProperty("AutoSaveEveryIntervalMinutes", this, "_AutoSaveEveryIntervalMinutes"));
            UpdateAutoSaveTimer();

            addProperty(new CDoubleProperty("UIScale", this, "_UIScale"));
        }

        public override string getDefaultName() => Resources.DefaultValues;
        public override bool isCreatable() => false;

        public void SaveDefaultValues()
        {
            foreach (IProperty property in getProperties())
            {
                ConfigBus.setParameter(property.Name, property.getValueAsObject());
            }
            UpdateAutoSaveTimer();
        }

        private void UpdateAutoSaveTimer()
        {
            var model = ParameterBus.getParameter<IModel>("Model");
            if (model != null)
            {
                // The timer reads the saved config, not the fields, so unsaved edits have no
                // effect. Disabled passes 0, enabled with 15 passes 15, and a missing key falls
                // back to 10.
                if (!ConfigBus.getParameter<bool>("IsAutoSaveEveryEnabled", true))
                    model.SetTimeAutoSaveProject(0);
                else
                    model.SetTimeAutoSaveProject(ConfigBus.getParameter<int>("AutoSaveEveryIntervalMinutes", 10));
            }
        }

        public bool IsCheckUpdatesEnabled
        {
            get => _IsCheckUpdatesEnabled; set { _IsCheckUpdatesEnabled = value; }
        }

        public bool IsAutoSaveEveryEnabled
        {
            get => _IsAutoSaveEveryEnabled;
            set
            {
                _IsAutoSaveEveryEnabled = value;
            }
        }

        public int AutoSaveEveryIntervalMinutes
        {
            get => _AutoSaveEveryIntervalMinutes;
            set
            {
                _AutoSaveEveryIntervalMinutes = value;
            }
        }

        public double UIScale
        {
            get => _UIScale;
            set { _UIScale = value; }
        }
    }
}
