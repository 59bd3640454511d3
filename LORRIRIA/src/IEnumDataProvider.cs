/*
 * Declares a source that supplies a sequence of T values.
 */
namespace LORRIRIA
{
    using System.Collections.Generic;

    public interface IEnumDataProvider<T>
    {
        IEnumerable<T> GetValues();
    }
}
