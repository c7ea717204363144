/*
 * Multi-select property whose value is a dictionary keyed by the selected item names. ToString
 * writes each key wrapped in &quot; markers, and parse turns such a string back into keys with
 * null values. RestoreObjectsFromTheirsNames then swaps those nulls for the matching objects in
 * Items. Items and SelectedItems are separate dictionaries from the value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace telrara.Objects
{
    /// <summary>
    /// Свойство типа multiCombobox. Всегда имеет значение!
    /// (если пустое, то это пустой словарь).
    /// </summary>
    public class CComboBoxMultiProperty : CProperty<Dictionary<string, object>>
    {
        public delegate double GetCalcValue();

        public CComboBoxMultiProperty()
        {
            setup();
            getCalcValue = null;
        }

        public CComboBoxMultiProperty(string name, IObject linkedObject, string fieldName) : base(name, linkedObject, fieldName)
        {
            setup();
        }

        private void setup()
        {
            this.Items = new Dictionary<string, object>();
            this.SelectedItems = new Dictionary<string, object>();
        }
        public Dictionary<string, object> Items;
        public Dictionary<string, object> SelectedItems;
        public GetCalcValue getCalcValue;

        #region Overrides

        public override string ToString()
        {
            synchronizeField();

            if (_value == null) return string.Empty;

            string txt = "";
            foreach (var kv in _value)
            {
                // Each key is wrapped in &quot; markers; parse splits on the same marker, so a key
                // containing it would not round-trip.
                txt += "&quot;" + kv.Key + "&quot;";
            }

            return txt;
        }

        public override string ToFormattedString()
        {
            synchronizeField();
            if (_value == null) return string.Empty;
            // For example, the keys a and b give «a»; «b».
            return string.Join("; ", _value.Select((kv) => "«" + kv.Key + "»").ToArray());
        }

        public override bool parse(string str)
        {
            Dictionary<string, object> list = new Dictionary<string, object>();
            // RemoveEmptyEntries drops the empty pieces between adjacent markers, e.g.
            // &quot;a&quot;&quot;b&quot; gives "a" and "b". A duplicate key makes Add throw.
            string[] items = str.Split(new string[] { "&quot;" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in items)
            {
                if (!String.IsNullOrEmpty(item)) list.Add(item, null);
            }

            // Dictionary does not override Equals, so a freshly built dictionary never equals the
            // current value, and each parse runs the change handlers and messages.
            return setValue(list);
        }

        #endregion

        #region Specific Methods

        /// <summary>
        /// Works in place on _value without going through setValue, so no change handlers run. For
        /// example, with Items {a: X} and a value of {a: null, c: null}, the result is {a: X}.
        /// </summary>
        public void RestoreObjectsFromTheirsNames()
        {
            var keysToRemove = new List<string>();

            var dictOfValue = new Dictionary<string, object>();

            foreach (var key in _value.Keys)
            {
                if (!Items.ContainsKey(key))
                {
                    keysToRemove.Add(key);
                }
                else
                {
                    dictOfValue.Add(key, Items[key]);
                }
            }

            // Removal and reassignment wait until the key loop has finished, because changing a
            // dictionary while enumerating its Keys throws.
            foreach (var key in keysToRemove)
            {
                _value.Remove(key);
            }

            foreach (var kv in dictOfValue)
            {
                _value[kv.Key] = kv.Value;
            }
        }



        #endregion
    }
}
