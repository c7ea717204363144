/*
 * Writes sectioned data records as an XML document and reads such a document back into a
 * dictionary keyed by section name. The root Data element holds one Section per key, identified by
 * its name attribute. Each DataRecord carries sourceId and tag attributes, a RelativeTime element,
 * and a Quantity element whose name attribute is the parameter name. The overloads that take a
 * progress callback ignore it and call the plain versions.
 */
using telrara.Common;
using telrara.Data;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace telrara.Project
{    
    /// <summary>
    /// Класс, отвечающий за сериализацию данных модели в формате XML.
    /// </summary>
    public class XMLDataSerializer : DataSerializer
    {
        public override void serialize(Dictionary<string, List<IDataRecord>> data, System.IO.Stream stream, Action<int> progressCallback)
        {
            serialize(data, stream);
        }

        /// <summary>
        /// The whole document is built in memory and saved to the stream in one call at the end.
        /// </summary>
        public override void serialize(Dictionary<string, List<IDataRecord>> data, System.IO.Stream stream)
        {
            if (data == null)
                return;
            if (stream == null)
                return;

            XDocument xDocument = new XDocument(); // Создание документа

            XElement xdata = new XElement("Data"); // Создание корневого элемента

            xDocument.Add(xdata);

            foreach (var it in data)
            {
                XElement xsection = new XElement("Section");

                xdata.Add(xsection);

                XAttribute xname = new XAttribute("name", it.Key);

                xsection.Add(xname);

                // Содержимое секции
                var records = it.Value;

                for (int r = 0; r < records.Count; r++)
                {
                    XElement xrecord = serializeDataRecord(records[r]);

                    xsection.Add(xrecord);
                }
            }

            // Сохранение в поток
            xDocument.Save(stream);
        }

        private XElement serializeDataRecord(IDataRecord record)
        {
            XElement xrecord = new XElement("DataRecord");

            // Source
            XAttribute xsource = new XAttribute("sourceId", record.SourceID);
            xrecord.Add(xsource);

            // Tag
            XAttribute xtag = new XAttribute("tag", record.Tag);
            xrecord.Add(xtag);

            // Time
            XElement xtime = new XElement("RelativeTime", record.RelativeTime.ToString());
            xrecord.Add(xtime);

            // Value
            string value = record.Value.ToString();

            XElement xvalue = new XElement("Quantity", value);

            XAttribute xname = new XAttribute("name", record.ParameterName);
            xvalue.Add(xname);

            xrecord.Add(xvalue);

            return xrecord;
        }



        
        public override void deserialize(Dictionary<string, List<IDataRecord>> data, System.IO.Stream stream, Action<int> progressCallback)
        {
            deserialize(data, stream);
        }

        public override void deserialize(Dictionary<string, List<IDataRecord>> data, System.IO.Stream stream)
        {            
            if (data == null)
                return;
            if (stream == null)
                return;

            // Открываем xml документ
            XDocument xdoc = XDocument.Load(stream);

            XElement xdata = xdoc.Element("Data");

            if (xdata == null)
                return;

            IEnumerable<XElement> xsections = xdata.Elements("Section");

            if (xsections == null)
                return;

            foreach (var x_section in xsections)
            {
                XAttribute xname = x_section.Attribute("name");

                if (xname == null)
                    continue;

                string name = xname.Value;

                if (String.IsNullOrWhiteSpace(name))
                    continue;

                // Sections whose name is missing, blank or already a key in data are skipped.
                // Entries already in data are therefore never replaced, and when a name repeats,
                // the first section with that name wins.
                if (data.ContainsKey(name))
                    continue;

                List<IDataRecord> records = new List<IDataRecord>();

                var x_records = x_section.Elements("DataRecord");

                foreach (var x_rec in x_records)
                {
                    IDataRecord record = deserializeRecord(x_rec);

                    // Records that deserializeRecord rejects are dropped without ending the
                    // section.
                    if (record != null)
                        records.Add(record);
                }

                data.Add(name, records);
            }
        }

        /// <summary>
        /// Returns null when sourceId or RelativeTime is missing; a missing tag leaves the record's
        /// tag unset.
        /// </summary>
        private IDataRecord deserializeRecord(XElement recordElement)
        {
            // Создаем запись данных
            IDataRecord record = new CDataRecord();

            // Читаем идентификатор источника            
            XAttribute xsource = recordElement.Attribute("sourceId");

            if (xsource == null)
                return null;

            record.SourceID = xsource.Value;

            // Читаем тэг
            XAttribute xtag = recordElement.Attribute("tag");

            if (xtag != null)
            {
                record.Tag = xtag.Value;
            }

            // Читаем время от начала записи
            XElement xreltime = recordElement.Element("RelativeTime");

            if (xreltime == null)
                return null;

            double reltime = 0;

            CCommonFunctions.TryStrToDouble(xreltime.Value, out reltime);

            record.RelativeTime = reltime;

            // Читаем значения
            IEnumerable<XElement> xvalues = recordElement.Elements("Quantity");

            if (xvalues == null)
                return null;

            // Each named Quantity overwrites ParameterName and Value, so when there are several,
            // the last named one wins. With none, the record keeps its default name and value.
            foreach (var xvalue in xvalues)
            {
                XAttribute xname = xvalue.Attribute("name");

                if (xname != null)
                {
                    record.ParameterName = xname.Value;

                    // Читаем значение
                    double value = 0;

                    CCommonFunctions.TryStrToDouble(xvalue.Value, out value);

                    record.Value = value;
                }
            }

            return record;
        }
    }
}
