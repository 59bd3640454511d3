/*
 * Declares builder and factory interfaces that each turn one to three typed values into a
 * GridListEntry; the factory forms also take a name.
 */
using LORRIRIA.Printing;

internal interface IGridEntryBuilder<T>
{
    GridListEntry GenerateEntry(T obj);
}
internal interface IGridListEntryFactory<T>
{
    GridListEntry GenerateEntry(string name, T member);
}

internal interface IGridListEntryFactory2<T1, T2>
{
    GridListEntry GenerateEntry(string name, T1 member1, T2 member2);
}
internal interface IGridListEntryFactory3<T1, T2, T3>
{
    GridListEntry GenerateEntry(string name, T1 member1, T2 member2, T3 member3);
}
