/*
 * One cloneable measurement: the value of a named parameter from a source, with absolute and
 * relative time and a tag.
 */
using System;

namespace telrara.Data
{
    public interface IDataRecord : ICloneable
    {
        string SourceID { get; set; }
        string Tag { get; set; }
        System.DateTime MeasureTime { get; set; }
        string ParameterName { get; set; }
        double RelativeTime { get; set; }
        double Value { get; set; }
    }
}
