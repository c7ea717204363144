/*
 * A property that also exposes a minimum and a maximum as doubles.
 */
using System;

namespace telrara.Objects
{
	public interface ILimitedProperty : IProperty, ICloneable
	{
		double MinValue { get; set; }
		double MaxValue { get; set; }
	}
}
