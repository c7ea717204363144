/*
 * A model object with an enabled flag and a check run after setParent.
 */
using System;

namespace telrara.Objects
{
	public interface IDeactivatableObject : IObject, ICloneable
	{
		bool IsEnabled { get; set; }
        void CheckDeactivatedAfterSetParent();
    }
}
