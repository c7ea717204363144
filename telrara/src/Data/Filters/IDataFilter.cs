/*
 * Contract that takes a list of data records and returns a filtered list.
 */
using System.Collections.Generic;

namespace telrara.Data.Filters
{
	public interface IDataFilter
	{
		List<IDataRecord> filter(List<IDataRecord> records);
	}
}
