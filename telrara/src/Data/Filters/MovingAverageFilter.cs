/*
 * Smooths a series with a centred moving average, returning clones whose Value is the mean of the
 * values up to half a window on each side, cut off at the list ends; the input is left unchanged.
 */
using System.Collections.Generic;

namespace telrara.Data.Filters
{
    public class MovingAverageFilter : IDataFilter
    {
        public List<IDataRecord> filter(List<IDataRecord> records)
        {
            List<IDataRecord> recordsOut = new List<IDataRecord>();
            if (records == null) return recordsOut;

            for (int i = 0; i < records.Count; i++)
            {
                var record0 = (IDataRecord)records[i].Clone();
                recordsOut.Add(record0);

                // With the default window of 20, record 3 of 100 averages indices 0 to 13, and
                // record 50 averages 40 to 60, which is 21 values.
                var n1 = i - _windowSize / 2;
                if (n1 < 0) n1 = 0;
                var n2 = i + _windowSize / 2;
                if (n2 > records.Count - 1) n2 = records.Count - 1;

                var count = n2 - n1 + 1;
                if (count == 0)
                    continue;
                var avg = 0.0;
                for (int j = n1; j <= n2; j++)
                {
                    avg += records[j].Value / count;
                }
                record0.Value = avg;
            }
            return recordsOut;
        }

        public int WindowSize
        {
            get { return _windowSize;} 
            set { _windowSize = value;}            
        }

        private int _windowSize = 20;
    }
}
