using telrara.Buses;
using telrara.Common;
using telrara.Executors;
using telrara.Info;
using telrara.Objects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace telrara.Project
{
    /// <summary>
    /// Сериализатор списка объектов в формате XML.
    /// </summary>
    public class XmlObjectListSerializer : ObjectListSerializer
    {
        /// <summary>
        /// Десериализация списка объектов из потока.
        /// </summary>
        /// <param name="stream">Поток из которого производится десериализация. </param>
        /// <param name="progressCallback">Коллбэк для получения уведомлений о прогрессе десериализации. </param>
        public override void deserialize(Stream stream, Action<int> progressCallback)
        {
            // Objects are created through the message bus and their properties are set in document
            // order, but none of them are returned.
            if (stream == null)
                return;

            IObject lastObject = null;
            int lastProgress = 0;
            // Set when a property read has already moved the reader onto the next node.
            bool isOnNextNode = false;

            // Создаем ридер для xml.
            using (XmlReader reader = XmlReader.Create(stream))
            {
                // Перебор узлов xml.
                while (isOnNextNode || reader.Read())
                {
                    isOnNextNode = false;
                    switch (reader.NodeType)
                    {                        
                        case XmlNodeType.Element:

                            string elementName = reader.Name;

                            if (elementName == "Object")
                            {
                                // Десериализация объекта.
                                lastObject = deserializeObject(reader);

                                // Отправка сообщения о прогрессе.
                                long pos = stream.Position;
                                long total = stream.Length;

                                // With an empty stream the division is by zero; the float cast
                                // means it does not throw.
                                int progress = (int)((float)pos / (float)total * 100.0f);

                                if (lastProgress != progress && progressCallback != null)
                                {
                                    progressCallback.Invoke(progress);
                                    lastProgress = progress;
                                }                               
                            }
                            else if (elementName == "Property")
                            {
                                // Десериализация свойства
                                deserializeProperty(lastObject, reader);
                                isOnNextNode = true;
                            }
                            break;

                        // Текст непосредственно в узле.
                        case XmlNodeType.Text:
                            break;

                        // Примечания в xml.
                        case XmlNodeType.Comment:
                            break;

                        case XmlNodeType.ProcessingInstruction:
                            break;

                        case XmlNodeType.XmlDeclaration:
                            break;

                        case XmlNodeType.EndElement:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Сериализация списка объектов. 
        /// </summary>
        /// <param name="objects">Список объектов.</param>
        /// <param name="stream">Поток, в который производится сериализация. </param>
        /// <param name="progressCallback">Объект, который получает сообщения о прогрессе сериализации. </param>
        public override void serialize(List<IObject> objects, Stream stream, Action<int> progressCallback)
        {
            if (objects == null)
                return;
            if (stream == null)
                return;

            // Создаем настройки генератора.
            XmlWriterSettings settings = new XmlWriterSettings();

            settings.Indent = true; // Включаем отступы.

            int lastProgress = 0;

            // Создаем writer.
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                // Начинаем файл
                writer.WriteStartElement("Objects");

                int total = objects.Count;

                // Перебор объектов.
                for (int i = 0; i < objects.Count; i++)
                {
                    // Сериализация объекта.
                    serializeObject(objects[i], writer);

                    // Расчет прогресса сериализации.
                    int progress = (int)((float)i / (float)total * 100.0f);

                    if (lastProgress != progress && progressCallback != null)
                    {
                        progressCallback.Invoke(progress);
                        lastProgress = progress;
                    }
                }

                // The root Objects element is closed only after all objects have been written.
                writer.WriteEndElement();

                writer.Flush();
            }
        }

        /// <summary>
        /// Десериализация объекта.
        /// </summary>
        /// <param name="reader">xml-ридер.</param>
        /// <returns></returns>
        private IObject deserializeObject(XmlReader reader)
        {
            // Читаем базовые свойства объекта.
            if (reader == null)
                return null;

            string type = reader.GetAttribute("type");
            string id = reader.GetAttribute("id");
            string parentId = reader.GetAttribute("parentId");

            // Запрашиваем создание объекта по имени класса
            IObject obj = createObjectByClassName(type);

            if (obj != null)
            {
                obj.setId(id);
                obj.setParentId(parentId);
            }

            // Возвращаем созданный объект.
            return obj;
        }


        void deserializeProperty(IObject obj, XmlReader reader)
        {
            string name = reader.GetAttribute("name");
            string type = reader.GetAttribute("type");
            // This moves the reader past the element's end tag onto the next node, which the main
            // loop then handles without reading further.
            string val = reader.ReadElementContentAsString();

            // Устанавливаем значение свойства объекта.
            if (obj != null)
            {
                // Notifications are turned off while loading, so setting a value does not raise
                // change handling; afterwards they are always left on.
                obj.IsChangeNotificationEnabled = false;
                obj.setPropertyValue(name, val);
                obj.IsChangeNotificationEnabled = true;
            }
        }

        void serializeObject(IObject obj, XmlWriter writer)
        {
            if (obj == null)
                return;
            if (writer == null)
                return;

            // Элемент "Объект".
            writer.WriteStartElement("Object");

            // The short type name is what createObjectByClassName is queried with on load.
            writer.WriteAttributeString("type", obj.GetType().Name);
            writer.WriteAttributeString("id", obj.getId());

            // Serialize parent
            IObject parent = obj.getParent();

            if (parent != null)
            {
                writer.WriteAttributeString("parentId", parent.getId());
            }
            else
            {
                // Root objects get an empty parentId attribute, so the attribute is always
                // present.
                writer.WriteAttributeString("parentId", String.Empty);
            }

            // Перебор свойств объекта.
            foreach (IProperty prop in obj.getProperties())
            {
                serializeProperty(prop, writer);
            }

            writer.WriteEndElement();
        }

        void serializeProperty(IProperty property, XmlWriter writer)
        {
            if (property == null)
                return;

            // Свойство
            writer.WriteStartElement("Property");

            writer.WriteAttributeString("name", property.Name);
            writer.WriteAttributeString("type", property.GetType().Name);
            writer.WriteValue(property.ToString());

            writer.WriteEndElement();
        }

        /// <summary>
        /// Метод для создания объекта по имени класса.
        /// </summary>
        /// <param name="className">Название класса.</param>
        /// <returns></returns>
        private IObject createObjectByClassName(string className)
        {
            // The object is created by whatever answers CREATE_OBJECT on the bus;
            // null means no class was found.
            CQuery args = new CQuery((int)QueryCode.CREATE_OBJECT);
            args.setParameter("ClassName", className); // Класс.

            // Запрос на создание объекта по имени класса.
            MessageBus.sendQuery(args);

            // Объект.
            return args.getParameter<IObject>("Object", null);
        }
    }
}
