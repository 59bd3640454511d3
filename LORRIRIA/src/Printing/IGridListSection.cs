using System.Collections.Generic;

namespace LORRIRIA.Printing
{
    /// <summary>
    /// One headed section of a grid list document, made of the subsections it lists for a source.
    /// </summary>
    public interface IGridListSection<T>
    {
        string Heading { get; }

        IEnumerable<GridListSubsection> GetSubsections(T source);
    }
}
