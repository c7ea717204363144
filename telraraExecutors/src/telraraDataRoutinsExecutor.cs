/*
 * Serves data queries from one in-memory CDataCollector held by this executor. Each registered
 * operation code maps to a handler that reads named parameters from the query, calls the
 * collector, and writes any result back into the same query. initialize must run before execute,
 * because it creates the collector and registers the codes that execute switches on. Records are
 * grouped by a section id, and reads are also narrowed by a source id. The two threshold handlers
 * scan those records to find the earliest relative time at which a value crosses a limit.
 */
using telrara.Data;
using telrara.Data.Filters;
using telrara.Info;
using System.Collections.Generic;

namespace telrara.Executors
{
    public class telraraDataRoutinsExecutor : CExecutor
    {
        /// <summary>
        /// Created in initialize and shared by every handler, so records added by one query are
        /// seen by later reads, removals and copies made through this executor.
        /// </summary>
        CDataCollector _collector;
        public override void initialize()
        {
            base.initialize();
            _collector = new CDataCollector();
            // Each code added here has a matching case in execute; a registered code with no case
            // would fall through the switch and do nothing.
            addOperationCode((int)QueryCode.ADD_DATA_RECORD);
            addOperationCode((int)QueryCode.ADD_DATA_RECORDS);
            addOperationCode((int)QueryCode.GET_RECORDS);
            addOperationCode((int)QueryCode.REMOVE_ALL_RECORDS);
            addOperationCode((int)QueryCode.REMOVE_RECORDS);
            addOperationCode((int)QueryCode.GET_RELATIVE_TIME_VALUE_GREATER);
            addOperationCode((int)QueryCode.GET_RELATIVE_TIME_VALUE_LOWER);
            addOperationCode((int)QueryCode.GET_ALL_DATA);
            addOperationCode((int)QueryCode.SET_ALL_DATA);
            addOperationCode((int)QueryCode.DUBLICATE_DATA_SECTION);
        }

        public override bool isCreatable()
        {
            return true;
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;
            // Codes that match no case are ignored and the query is left unchanged.
            switch (query.OperationCode)
            {
                case (int)QueryCode.ADD_DATA_RECORD:
                    addDataRecord(query);
                    break;
                case (int)QueryCode.ADD_DATA_RECORDS:
                    addDataRecords(query);
                    break;
                case (int)QueryCode.GET_RECORDS:
                    getRecords(query);
                    break;
                case (int)QueryCode.REMOVE_ALL_RECORDS:
                    removeAllRecords(query);
                    break;
                case (int)QueryCode.REMOVE_RECORDS:
                    removeRecords(query);
                    break;
                case (int)QueryCode.GET_RELATIVE_TIME_VALUE_GREATER:
                    getRelativeTimeValueGreater(query);
                    break;
                case (int)QueryCode.GET_RELATIVE_TIME_VALUE_LOWER:
                    getRelativeTimeValueLower(query);
                    break;
                case (int)QueryCode.GET_ALL_DATA:
                    getAllData(query);
                    break;
                case (int)QueryCode.SET_ALL_DATA:
                    setAllData(query);
                    break;
                case (int)QueryCode.DUBLICATE_DATA_SECTION:
                    dublicateDataSection(query);
                    break;
            }
        }

        void addDataRecord(IQuery query)
        {
            IDataRecord data = query.getParameter<IDataRecord>("DataRecord", null);
            // A missing SectionId arrives as the empty string and is passed to the collector as it
            // is, like any other section id.
            string sectionId = query.getParameter<string>("SectionId", string.Empty);
            _collector.addData(sectionId, data);
        }
        void addDataRecords(IQuery query)
        {
            List<IDataRecord> data = query.getParameter<List<IDataRecord>>("DataRecords", null);
            string sectionId = query.getParameter<string>("SectionId", string.Empty);
            _collector.addData(sectionId, data);
        }
        void getRecords(IQuery query)
        {
            string sectionId = query.getParameter<string>("SectionId", string.Empty);
            string sourceId = query.getParameter<string>("SourceId", string.Empty);
            // The result is written back into the same query under DataRecords, so the caller
            // reads it from the query object after execution.
            query.setParameter("DataRecords", _collector.getData(sectionId, sourceId));
        }
        void removeAllRecords(IQuery query)
        {
            // Ignores every query parameter and clears the whole collector, not a single section.
            _collector.clear();
        }
        void removeRecords(IQuery query)
        {
            string sectionId = query.getParameter<string>("SectionId", string.Empty);
            string tag = query.getParameter<string>("Tag", string.Empty);
            _collector.removeRecords(sectionId, tag);
        }
        void getRelativeTimeValueGreater(IQuery query)
        {
            // Both start as NaN so the first qualifying record always replaces them. A NaN time
            // means no record crossed the threshold, and a NaN maxTime means the scanned list was
            // empty.
            double time = double.NaN;
            double maxTime = double.NaN;
            string sectionId = query.getParameter<string>("SectionId", string.Empty);
            string sourceId = query.getParameter<string>("SourceId", string.Empty);
            IDataFilter filter = query.getParameter<IDataFilter>("DataFilter", null);
            double value = query.getParameter<double>("Value", 0);

            List<IDataRecord> list = _collector.getData(sectionId, sourceId);
            // The optional filter narrows the section and source records before the scan; without
            // one every record of that section and source is scanned.
            if (filter != null)
                list = filter.filter(list);

            for (int i = 0; i < list.Count; i++)
            {
                IDataRecord record = list[i];
                // The test is strictly greater, so a record equal to the threshold does not count.
                // Example with Value 10 and records (time 1, value 5), (time 2, value 12), (time
                // 3, value 15): time becomes 2, the earliest crossing, and maxTime becomes 3.
                if (record.Value > value)
                {
                    if (double.IsNaN(time) || time > record.RelativeTime)
                        time = record.RelativeTime;
                }
                // maxTime covers every scanned record, crossing or not, so callers can see how far
                // the data reaches even when time stays NaN.
                if (double.IsNaN(maxTime) || maxTime < record.RelativeTime)
                    maxTime = record.RelativeTime;
            }
            query.setParameter("RelativeTime", time);
            query.setParameter("MaxCalculationTime", maxTime);
        }
        void getRelativeTimeValueLower(IQuery query)
        {
            double time = double.NaN;
            double maxTime = double.NaN;
            string sectionId = query.getParameter<string>("SectionId", string.Empty);
            string sourceId = query.getParameter<string>("SourceId", string.Empty);
            IDataFilter filter = query.getParameter<IDataFilter>("DataFilter", null);
            double value = query.getParameter<double>("Value", 0);

            List<IDataRecord> list = _collector.getData(sectionId, sourceId);
            if (filter != null)
                list = filter.filter(list);

            for (int i = 0; i < list.Count; i++)
            {
                IDataRecord record = list[i];
                // Mirror of getRelativeTimeValueGreater with a strict less-than test. Example with
                // Value 10 and records (1, 12), (2, 8), (3, 4): time becomes 2 and maxTime becomes
                // 3.
                if (record.Value < value)
                {
                    if (double.IsNaN(time) || time > record.RelativeTime)
                        time = record.RelativeTime;
                }
                if (double.IsNaN(maxTime) || maxTime < record.RelativeTime)
                    maxTime = record.RelativeTime;
            }
            query.setParameter("RelativeTime", time);
            query.setParameter("MaxCalculationTime", maxTime);
        }
        void getAllData(IQuery query)
        {
            query.setParameter("Data", _collector.getAllData());
        }
        void setAllData(IQuery query)
        {
            Dictionary<string, List<IDataRecord>> data = query.getParameter<Dictionary<string, List<IDataRecord>>>("Data");
            _collector.setAllData(data);
        }
        void dublicateDataSection(IQuery query)
        {
            string sourceSectionId = query.getParameter<string>("SourceSectionId", string.Empty);
            string destinationSectionId = query.getParameter<string>("DestinationSectionId", string.Empty);
            // Copies the records of the source section under the destination section id; how
            // existing destination records are treated is decided by the collector.
            _collector.dublicateData(sourceSectionId, destinationSectionId);
        }
    }
}
