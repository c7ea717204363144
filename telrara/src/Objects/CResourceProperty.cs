/*
 * Property holding one key and path pair for a single resource, written as
 * &quot;Key=…&quot;&quot;Value=…&quot; by ToString and read back by parse. setResourcePath stores
 * a path under a new GUID key, and the getters return the two halves of the pair.
 */
using System;
using System.Collections.Generic;

namespace telrara.Objects
{
    /// <summary>
    /// Свойство типа Resource. Всегда имеет значение!
    /// </summary>
    public class CResourceProperty : CProperty<KeyValuePair<string, string>>
    {
        public CResourceProperty() { }
        public CResourceProperty(string name, IObject linkedObject, string fieldName) : base(name, linkedObject, fieldName) { }

        #region Overrides

        public override string ToString()
        {
            synchronizeField();

            // KeyValuePair is a struct and is never null, so the default pair serializes with
            // empty text after Key= and Value=.
            return "&quot;Key=" + _value.Key + "&quot;&quot;Value=" + _value.Value + "&quot;";
        }

        public override bool parse(string str)
        {
            string key = "";
            string value = "";
            if (string.IsNullOrEmpty(str))
            {
                return setValue(default(KeyValuePair<string, string>));
            }
            var splitResult = str.Split(new string[] { "&quot;" }, StringSplitOptions.RemoveEmptyEntries);

            // Later tokens overwrite earlier ones, and a missing token leaves "" for that half.
            foreach (var token in splitResult)
            {
                if (token.Substring(0, 4) == "Key=")
                {
                    key = token.Substring(4);
                }
                else if (token.Substring(0, 6) == "Value=")
                {
                    value = token.Substring(6);
                }
            }
            // KeyValuePair compares by value, so parsing a string equal to the current pair makes
            // setValue return early without notifying.
            return setValue(new KeyValuePair<string, string>(key, value));
        }

        #endregion

        #region Specific Methods 

        /// <summary>
        /// Добавляет ресурс с переданным путём. Генерит ключ для ресурса.
        /// </summary>
        /// <param name="path">Путь к ресурсу.</param>
        public void setResourcePath(string path)
        {
            KeyValuePair<string, string> kv;
            if (string.IsNullOrWhiteSpace(path))
            {
                // A blank path sets the default pair, clearing both key and path.
                kv = new KeyValuePair<string, string>();
            }
            else
            {
                // The fresh GUID makes the new pair differ from the current one even when the path
                // is unchanged, so setValue always notifies.
                var key = Guid.NewGuid().ToString();
                kv = new KeyValuePair<string, string>(key, path);
            }
            setValue(kv);
        }

        /// <summary>
        /// Вернуть ключ для ссылки на ресурс.
        /// </summary>
        public string getResourceKey()
        {
            // Reads _value without refreshing it from the linked field; for the default pair the
            // result is null.
            return _value.Key;
        }

        /// <summary>
        /// Возвращает путь к ресурсу.
        /// </summary>
        public string getResourcePath()
        {
            return _value.Value;
        }

        public string ClonePrototypeResourceKey { get; set; }
        #endregion
    }
}
