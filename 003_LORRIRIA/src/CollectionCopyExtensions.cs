using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Copies of the preference lists (statistics, alarm rules, contacts, engineering units) that a
/// dialog can edit without touching the stored ones until they are saved back.
/// </summary>
internal static class CollectionCopyExtensions
{
    /// <summary>
    /// A new collection holding copies of the items, made by serializing them; the items must be
    /// serializable. Event subscriptions are not copied.
    /// </summary>
    public static ObservableCollection<T> DeepCopy<T>(this ObservableCollection<T> source)
    {
        var formatter = new BinaryFormatter();
        using (var stream = new MemoryStream())
        {
            formatter.Serialize(stream, new Collection<T>(source));
            stream.Position = 0;
            return new ObservableCollection<T>((Collection<T>)formatter.Deserialize(stream));
        }
    }
}
