/*
 * A single measurement: the series it belongs to, an optional tag, absolute and relative time, a
 * parameter name and a value. Clone builds a new record with every field copied, which
 * dublicateData and the moving-average filter use to change copies while leaving the originals
 * unchanged.
 */
using System;

namespace telrara.Data
{
    public class CDataRecord : IDataRecord, ICloneable
    {
        public object Clone()
        {
            var record = new CDataRecord();
            record.SourceID = _sourceID;
            record.Tag = _tag;
            record.MeasureTime = _measureTime;
            record.RelativeTime = _relativeTime;
            record.ParameterName = _parameterName;
            record.Value = _value;
            return record;
        }

        public string SourceID
        {
            get { return _sourceID; }
            set { _sourceID = value; }
        }

        public string Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public DateTime MeasureTime
        {
            get { return _measureTime; }
            set { _measureTime = value; }
        }

        public double RelativeTime
        {
            get { return _relativeTime; }
            set { _relativeTime = value; }
        }

        public string ParameterName
        {
            get { return _parameterName; }
            set { _parameterName = value; }
        }

        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// SourceID and Tag start as empty strings, so an untagged record counts as blank in
        /// removeRecords; ParameterName starts null.
        /// </summary>
        private string _sourceID = String.Empty;
        private string _tag = String.Empty;
        private DateTime _measureTime;
        private double _relativeTime;
        private String _parameterName;
        private double _value;
    }
}
