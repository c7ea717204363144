/*
 * Property holding an ordered list of key and path pairs, where each key names a resource and each
 * value is its path. ToString writes every pair as &quot;Key=…&quot;&quot;Value=…&quot;, and parse
 * reads that form back into a new list. The helper methods add, clear and read entries directly on
 * _value.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace telrara.Objects
{
    /// <summary>
    /// Свойство типа ResourceList. Всегда имеет значение!
    /// (если пустое, то это пустой список).
    /// </summary>
    public class CResourceListProperty : CProperty<List<KeyValuePair<string, string>>>
    {
        public CResourceListProperty() { }
        public CResourceListProperty(string name, IObject linkedObject, string fieldName) : base(name, linkedObject, fieldName) { }

        #region Overrides

        public override string ToString()
        {
            synchronizeField();

            StringBuilder str = new StringBuilder();
            var list = _value;
            // A null list serializes to an empty string, which parse turns back into an empty list
            // rather than null.
            if (list == null) return string.Empty;
            for (int i = 0; i < list.Count; i++)
            {
                var kv = list[i];
                // Each entry becomes two marked tokens, e.g. ("k","p") gives
                // &quot;Key=k&quot;&quot;Value=p&quot;.
                str.Append("&quot;Key=" + kv.Key + "&quot;&quot;Value=" + kv.Value + "&quot;");
            }
            return str.ToString();
        }

        public override bool parse(string str)
        {
            var list = new List<KeyValuePair<string, string>>();
            if (!string.IsNullOrEmpty(str))
            {
                var splitResult = str.Split(new string[] { "&quot;" }, StringSplitOptions.RemoveEmptyEntries);
                string key = "";
                string value = "";
                foreach (var token in splitResult)
                {
                    // A Key= token starts a pair and the next Value= token completes it. A Key=
                    // with no Value= after it is dropped, and a Value= with no Key= before it gets
                    // the key "". For example,
                    // &quot;Key=a&quot;&quot;Value=p&quot;&quot;Key=b&quot; yields only (a, p).
                    if (token.Substring(0, 4) == "Key=")
                    {
                        key = token.Substring(4);
                        value = "";
                    }
                    else if (token.Substring(0, 6) == "Value=")
                    {
                        value = token.Substring(6);
                        list.Add(new KeyValuePair<string, string>(key, value));

                        // сброс в начальное состояние
                        key = "";
                        value = "";
                    }
                }
            }
            // The list is always new, and List uses reference equality, so setValue always treats
            // it as a change and notifies.
            return setValue(list);
        }
        #endregion

        #region Specific Methods

        /// <summary>
        /// Добавляет ресурс с переданным путём. Генерит ключ для ресурса.
        /// </summary>
        public void setResourcePath(string path)
        {
            KeyValuePair<string, string> kv;
            if (string.IsNullOrWhiteSpace(path))
            {
                // Blank paths are ignored.
                return;
            }
            else
            {
                // Each call makes a new GUID key, so adding the same path twice gives two entries
                // with different keys.
                var key = Guid.NewGuid().ToString();
                kv = new KeyValuePair<string, string>(key, path);
            }
            if (_value != null)
            {
                // The list is changed in place, so setValue's change handlers and messages do not
                // run. When _value is null, the path is dropped.
                _value.Add(kv);
            }
        }

        /// <summary>
        /// Удаляет все ресурсы.
        /// </summary>
        public void removeAllResourcePaths()
        {
            if (_value != null)
            {
                // Clears in place without notification; a null value stays null.
                _value.Clear();
            }
        }

        /// <summary>
        /// Возвращает ключи текущих ресурсов.
        /// </summary>
        public string[] getResourceKeys()
        {
            // Keys come back in list order, and a null value gives an empty array. This reads
            // _value as last synchronized, without refreshing it from the linked field.
            List<string> list = new List<string>();
            if (this._value != null)
            {
                foreach (var kv in this._value)
                {
                    list.Add(kv.Key);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Возвращает пути текущих ресурсов.
        /// </summary>
        public string[] getResourcePaths()
        {
            List<string> list = new List<string>();
            if (this._value != null)
            {
                foreach (var kv in this._value)
                {
                    list.Add(kv.Value);
                }
            }
            return list.ToArray();
        }

        #endregion
    }
}
