/*
 * Defines the contract for writing a dictionary of data records keyed by section name to a stream,
 * and for reading it back into a supplied dictionary, each with an optional progress callback.
 */
using telrara.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;

namespace telrara.Project
{    
    public abstract class DataSerializer
    {               
        public abstract void serialize(Dictionary<string, List<IDataRecord>> data, Stream stream);
        public abstract void serialize(Dictionary<string, List<IDataRecord>> data, Stream stream, Action<int> progressCallback);
        public abstract void deserialize(Dictionary<string, List<IDataRecord>> data, Stream stream);
        public abstract void deserialize(Dictionary<string, List<IDataRecord>> data, Stream stream, Action<int> progressCallback);       
    }
}
