/*
 * Property that links to a property of another object, stored as the text "ownerId,propertyName".
 * parse resolves it through the owner's model, and ToString writes the same form back.
 */
using System;
using telrara.Model;

namespace telrara.Objects
{
    public class CLinkToPropertyProperty : CProperty<IProperty>
    {
        public string LastParsedStr { get; set; } = string.Empty;
        public CLinkToPropertyProperty()
            : base()
        {
        }

        public CLinkToPropertyProperty(string name, IObject linkedObject, string fieldName)
            : base(name, linkedObject, fieldName)
        {
        }

        public override bool parse(string str)
        {
            // The text is kept so CObject.restorePointers can parse it again once all objects are
            // loaded.
            LastParsedStr = str;

            IProperty prop = null;

            if (_linkedObject != null)
            {
                IModel model = _linkedObject.Model;
                if (model != null)
                {
                    var propParams = str.Split(',');
                    // Exactly two parts are required. "abc,Width" resolves owner abc's Width
                    // property, while text with no comma or with two commas leaves the value null.
                    if (propParams.Length == 2)
                    {
                        var ownerId = propParams[0];
                        var propName = propParams[1];
                        var ownerObj = model.getObjectById(ownerId);
                        if (ownerObj != null)
                           prop= ownerObj.getProperty(propName);
                    }
                }
            }
            return setValue(prop);

        }

        public override string ToString()
        {
            if (_value == null)
                return string.Empty;

            return _value.LinkedObject.getId() + "," +_value.Name;
        }
    }
}
