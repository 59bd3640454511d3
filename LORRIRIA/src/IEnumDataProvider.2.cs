/*
 * Contract for a source that supplies a sequence of values of type T.
 */
namespace LORRIRIA
{
	using System.Collections.Generic;

	public interface IEnumDataProvider<T>
	{
		IEnumerable<T> GetValues();
	}
}
