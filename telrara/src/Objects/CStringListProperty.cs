using System.Collections.Generic;

namespace telrara.Objects
{
    /// <summary>
    /// Свойство типа select. Всегда имеет значение!
    /// </summary>
    public class CStringListProperty : CProperty<string>
    {
        public CStringListProperty()
        {
            Items = null;
        }

        public CStringListProperty(string name, IObject linkedObject, string fieldName) : base(name, linkedObject, fieldName)
        {

        }

        /// <summary>
        /// Используются только ключи. Обязательно иметь ("").
        /// </summary>
        public List<string> Items { get; set; }
    }
}
