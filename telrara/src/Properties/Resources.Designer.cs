namespace telrara.Properties
{
    /// <summary>
    /// Строго типизированный класс ресурсов для поиска локализованных строк. Ключи без свойства
    /// (подсказки инструментов, заголовки хода выполнения) читаются через ResourceManager.GetString.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("telrara.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string Name => ResourceManager.GetString("Name", resourceCulture);
        public static string _true => ResourceManager.GetString("_true", resourceCulture);
        public static string _false => ResourceManager.GetString("_false", resourceCulture);
        public static string ValueMustNotBeLessError => ResourceManager.GetString("ValueMustNotBeLessError", resourceCulture);
        public static string ValueMustNotBeNoMoreError => ResourceManager.GetString("ValueMustNotBeNoMoreError", resourceCulture);
        public static string Error => ResourceManager.GetString("Error", resourceCulture);
        public static string IncorrectValueError => ResourceManager.GetString("IncorrectValueError", resourceCulture);
        public static string Version => ResourceManager.GetString("Version", resourceCulture);
        public static string DefaultValues => ResourceManager.GetString("DefaultValues", resourceCulture);
        public static string IsCheckUpdatesEnabled => ResourceManager.GetString("IsCheckUpdatesEnabled", resourceCulture);
        public static string FileNotFoundError => ResourceManager.GetString("FileNotFoundError", resourceCulture);
        public static string SaveProjectError => ResourceManager.GetString("SaveProjectError", resourceCulture);
        public static string OpenProjectError => ResourceManager.GetString("OpenProjectError", resourceCulture);
        public static string ProjectWasChanged => ResourceManager.GetString("ProjectWasChanged", resourceCulture);
        public static string SaveChanges => ResourceManager.GetString("SaveChanges", resourceCulture);
        public static string NewProject => ResourceManager.GetString("NewProject", resourceCulture);
        public static string DeletingObjectHeader => ResourceManager.GetString("DeletingObjectHeader", resourceCulture);
        public static string DeletingObjectQuery => ResourceManager.GetString("DeletingObjectQuery", resourceCulture);
        public static string ProgramVersionError => ResourceManager.GetString("ProgramVersionError", resourceCulture);
        public static string muMeter => ResourceManager.GetString("muMeter", resourceCulture);
        public static string mukVattPerM2 => ResourceManager.GetString("mukVattPerM2", resourceCulture);
        public static string Description => ResourceManager.GetString("Description", resourceCulture);
        public static string Neighbour => ResourceManager.GetString("Neighbour", resourceCulture);
        public static string ReportCreationError => ResourceManager.GetString("ReportCreationError", resourceCulture);
        public static string ReportCreateProgress => ResourceManager.GetString("ReportCreateProgress", resourceCulture);
        public static string OpenReportQuery => ResourceManager.GetString("OpenReportQuery", resourceCulture);
        public static string Report => ResourceManager.GetString("Report", resourceCulture);
        public static string AboutFireDistance => ResourceManager.GetString("AboutFireDistance", resourceCulture);
        public static string LicenseHasExpiredError => ResourceManager.GetString("LicenseHasExpiredError", resourceCulture);
    }
}
