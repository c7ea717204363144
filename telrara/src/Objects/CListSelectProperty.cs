using System;
using System.Collections.Generic;

namespace telrara.Objects
{
    /// <summary>
    /// Свойство типа select. Всегда имеет значение!
    /// </summary>
    public class CListSelectProperty : CProperty<string>
    {
        public CListSelectProperty()
        {
            Items = null;
        }

        public CListSelectProperty(string name, IObject linkedObject, string fieldName) : base(name, linkedObject, fieldName)
        {

        }
        /// <summary>
        /// Используются только ключи. Обязательно иметь ("").
        /// </summary>
        public Dictionary<string, Object> Items { set; get; }
    }
}
