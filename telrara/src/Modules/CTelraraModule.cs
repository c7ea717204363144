namespace telrara.Modules
{

    /// <summary>
    /// Базовый абстрактный класс модулей
    /// </summary>
    public abstract class CTelraraModule : ITelraraModule
    {
        /// <summary>
        /// Lets a module report whether it can be created in the current environment.
        /// </summary>
        public abstract bool isCreatable();
        public abstract void initialize();
    }
}
