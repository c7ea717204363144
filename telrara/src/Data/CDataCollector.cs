/*
 * Keeps measurement records in lists keyed by section name. A section is created on first add, and
 * a null or empty section name means default. Every method that reads or changes sections, except
 * getAllData and setAllData, locks on the dictionary itself, so adders, readers and removers on
 * different threads run one at a time. getData returns a filtered copy of one series, while
 * getAllData hands out the live dictionary.
 */
using System;
using System.Collections.Generic;

namespace telrara.Data
{
    public class CDataCollector
    {
        public void addData(string sectionId, IDataRecord record)
        {
            if (record == null)
            {
                return;
            }

            lock (_records)
            {
                // Only adds create sections; removeRecords and dublicateData use the name as given
                // and never map an empty one to default.
                var section = getDataSection(sectionId, true);
                section.Add(record);
            }
        }

        public void addData(string sectionId, List<IDataRecord> records)
        {
            if (records == null)
            {
                return;
            }

            lock (_records)
            {
                var section = getDataSection(sectionId, true);
                section.AddRange(records);
            }
        }

        public void clear()
        {
            lock (_records)
            {
                // Each list is emptied before the dictionary is cleared, so a section list a
                // caller still holds is emptied too.
                foreach(var pair  in _records)
                {
                    var records = pair.Value;
                    if (records != null)
                    {
                        records.Clear();
                    }
                }

                _records.Clear();

                GC.Collect();
            }
        }

        public void removeRecords(string sectionId, string tag)
        {
            if (String.IsNullOrWhiteSpace(sectionId))
            {
                return;
            }
            lock (_records)
            {
                if (!_records.ContainsKey(sectionId))
                {
                    return;
                }

                // A blank tag removes the whole section. Otherwise records with that tag and
                // records with a blank tag are both removed: tag A on records tagged A, B and
                // empty leaves only B.
                if (String.IsNullOrWhiteSpace(tag))
                {
                    _records.Remove(sectionId);
                    return;
                }

                var records = _records[sectionId];
                if (records == null)
                {
                    return;
                }

                records.RemoveAll(record => String.IsNullOrWhiteSpace(record.Tag) || record.Tag == tag);
            }
        }

        public List<IDataRecord> getData(string sectionId, string seriesId)
        {
            lock (_records)
            {
                var section = getDataSection(sectionId);
                // A missing section yields an empty list and is not created; the returned list is
                // new, but it holds the stored record objects.
                return section.FindAll(record => record.SourceID == seriesId);
            }
        }

        private List<IDataRecord> getDataSection(string sectionId, bool createIfNoExists = false)
        {
            if (String.IsNullOrEmpty(sectionId))
            {
                sectionId = "default";
            }

            // Taking the lock again is harmless because Monitor is re-entrant and every caller
            // already holds it.
            lock (_records)
            {
                List<IDataRecord> section;
                if (!_records.ContainsKey(sectionId))
                {
                    section = new List<IDataRecord>();
                    if (createIfNoExists)
                    {
                        _records.Add(sectionId, section);
                    }
                }
                else
                {
                    section = _records[sectionId];
                }

                return section;
            }
        }

        public Dictionary<String, List<IDataRecord>> getAllData()
        {
            return _records;
        }

        public void setAllData(Dictionary<String, List<IDataRecord>> data)
        {
            _records = data;
        }

        public void dublicateData(String sourceSectionId, String destinationSectionId)
        {
            lock (_records)
            {
                if (!_records.ContainsKey(sourceSectionId))
                {
                    return;
                }
                var source = _records[sourceSectionId];
                var destination = new List<IDataRecord>();
                for (int i = 0; i < source.Count; i++)
                {
                    // Records are cloned, so the copy can change without touching the source; an
                    // existing destination is replaced outright, and a missing source does
                    // nothing.
                    var record = source[i].Clone() as IDataRecord;
                    destination.Add(record);
                }

                if (_records.ContainsKey(destinationSectionId))
                {
                    _records[destinationSectionId] = destination;
                }
                else
                {
                    _records.Add(destinationSectionId, destination);
                }
            }

        }

        public CDataCollector()
        {
        }

        
        Dictionary<string, List<IDataRecord>> _records = new Dictionary<String, List<IDataRecord>>();
    }
}
