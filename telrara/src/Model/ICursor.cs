/*
 * Holds one current IObject of a model, which can be read and replaced.
 */
using telrara.Objects;

namespace telrara.Model
{
	public interface ICursor
	{
		IObject Object { get; set; }
	}
}
