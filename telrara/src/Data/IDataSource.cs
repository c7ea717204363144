/*
 * A cloneable model object that also carries a settable data source id.
 */
using System;
using telrara.Objects;

namespace telrara.Data
{
	public interface IDataSource : IObject, ICloneable
	{
		string DataSourceId { get; set; }
	}
}
