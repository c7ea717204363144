/*
 * Writes sectioned data records as semicolon-separated text and reads that text back into a
 * dictionary keyed by section name. Each section starts with a line made of "Section: " and its
 * name, followed by one line per record: source, tag, relative time, parameter name and value,
 * each followed by a semicolon. Both directions report whole percentages through an optional
 * callback, which is called only when the percentage changes.
 */
using telrara.Common;
using telrara.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace telrara.Project
{
    public class CSVDataSerializer : DataSerializer
    {
        public override void serialize(Dictionary<string, List<IDataRecord>> data, Stream stream)
        {
            serialize(data, stream, null);
        }

        /// <summary>
        /// A null data dictionary or stream makes this do nothing. The writer is flushed but not
        /// disposed, so the caller's stream stays open.
        /// </summary>
        public override void serialize(Dictionary<string, List<IDataRecord>> data, Stream stream, Action<int> progressCallback)
        {
            if (data == null)
                return;
            if (stream == null)
                return;

            StreamWriter writer = new StreamWriter(stream);

            // Records are counted across all sections first, so progress is measured against the
            // whole dictionary; a null record list counts as zero.
            int recordsCount = 0;

            foreach (var d in data)
            {
                var records = d.Value;

                if (records != null)
                {
                    recordsCount += records.Count;
                }
            }

            int step = 0;
            int lastProgress = 0;

            foreach (var d in data)
            {
                // Записываем состав строки разделов

                writer.WriteLine("Section: " + d.Key);

                var records = d.Value;

                for (int r = 0; records != null && r < records.Count; r++)
                {
                    serializeDataRecord(writer, records[r]);

                    step++;
                    // Progress is the share of records written so far; for example, step 3 of 200
                    // gives 1. With no records the loop never runs, so there is no division by a
                    // zero count.
                    int progress = (int)((float)step / (float)recordsCount * 100.0f);

                    if (progressCallback != null && progress != lastProgress)
                    {
                        progressCallback.Invoke(progress);
                        lastProgress = progress;
                    }

                    // Within each section the writer is flushed when r is 0, 10000, 20000 and so
                    // on, and again at the end of each section.
                    if (r % 10000 == 0)
                    {
                        writer.Flush();
                    }
                }

                writer.Flush();
            }
        }

        private void serializeDataRecord(StreamWriter writer, IDataRecord record)
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(record.SourceID + ";");
            builder.Append(record.Tag + ";");
            builder.Append(record.RelativeTime.ToString() + ";");
            builder.Append(record.ParameterName + ";");

            // Every record line ends with a semicolon, so splitting it on ';' yields six tokens,
            // the last of them empty.
            string value = record.Value.ToString();

            builder.Append(value + ";");

            writer.WriteLine(builder.ToString());
        }

        public override void deserialize(Dictionary<string, List<IDataRecord>> data, Stream stream)
        {
            deserialize(data, stream, null);
        }

        public override void deserialize(Dictionary<string, List<IDataRecord>> data, Stream stream, Action<int> progressCallback)
        {                        
            if (data == null)
                return;
            if (stream == null)
                return;

            // Открываем поток чтения
            StreamReader streamReader = new StreamReader(stream);

            string currentSection = "";
            List<IDataRecord> currentList = null;

            int lastProgress = 0;

            while (!streamReader.EndOfStream)
            {
                string line = streamReader.ReadLine();

                if (!String.IsNullOrWhiteSpace(line))
                {
                    line = line.Trim();

                    // Проверяем секцию
                    if (line.StartsWith("Section: "))
                    {
                        // Nine is the length of "Section: ", so the rest of the line is the
                        // section name.
                        currentSection = line.Substring(9);

                        // Создаем список записей
                        if (!String.IsNullOrWhiteSpace(currentSection))
                        {
                            currentList = new List<IDataRecord>();

                            if (!data.ContainsKey(currentSection))
                            {
                                data.Add(currentSection, currentList);
                            }
                        }
                    }
                    else
                    {
                        // Десериализация записи
                        string[] tokens = line.Split(';');

                        // Lines with fewer than five tokens are skipped, as are lines whose time
                        // or value does not parse; the source, tag and parameter name are taken as
                        // plain text.
                        if (tokens.Length >= 5)
                        {
                            int index = 0;

                            // Источник
                            string source = tokens[index++];

                            // Тэг
                            string tag = tokens[index++];

                            // Относительное время
                            double relativeTime = 0;

                            if (CCommonFunctions.TryStrToDouble(tokens[index++], out relativeTime))
                            {
                                string parameterName = tokens[index++];

                                double val = 0;

                                if (CCommonFunctions.TryStrToDouble(tokens[index++], out val))
                                {

                                    IDataRecord record = new CDataRecord();

                                    record.SourceID = source;
                                    record.Tag = tag;
                                    record.RelativeTime = relativeTime;
                                    record.ParameterName = parameterName;
                                    record.Value = val;

                                    // Records that come before any section header have no list and
                                    // are dropped.
                                    if (currentList != null)
                                    {
                                        currentList.Add(record);
                                    }

                                    // Отправка сообщения о прогрессе
                                    long pos = stream.Position;
                                    long total = stream.Length;

                                    int progress = 0;
                                    if (total > 0)
                                    {
                                        progress = (int)((float)pos / (float)total * 100.0f);
                                    }

                                    if (progressCallback != null && lastProgress != progress)
                                    {
                                        progressCallback.Invoke(progress);

                                        lastProgress = progress;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
