namespace telrara.Objects
{
    /// <summary>
    /// Свойство типа string. Всегда имеет значение!
    /// </summary>
    public class CStringProperty : CProperty<string>
    {
        /// <summary>
        /// Parameterless constructor needed by Clone through Activator.
        /// </summary>
        public CStringProperty() { }
        public CStringProperty(string name, IObject linkedObject, string fieldName) : base(name, linkedObject, fieldName) { }
    }
}
