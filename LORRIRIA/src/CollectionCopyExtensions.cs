using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Copies of the preference lists (statistics, alarm rules, contacts, engineering units) that a
/// dialog can edit without touching the stored ones until they are saved back.
/// </summary>
internal static class CollectionCopyExtensions
{
    /// <summary>
    /// A new collection holding copies of the items, made by serializing them; the items must be
    /// serializable. Event subscriptions are not copied. A unit the items hold (a statistic's
    /// threshold unit) is written by its base and read back as the same unit, as the preference
    /// files store them; the units themselves are not serializable.
    /// </summary>
    public static ObservableCollection<T> DeepCopy<T>(this ObservableCollection<T> source)
    {
        var formatter = new BinaryFormatter { SurrogateSelector = new UnitSelector() };
        using (var stream = new MemoryStream())
        {
            formatter.Serialize(stream, new Collection<T>(source));
            stream.Position = 0;
            return new ObservableCollection<T>((Collection<T>)formatter.Deserialize(stream));
        }
    }

    /// <summary>
    /// The base surrogate for the unit singletons (°C, V...), which are not serializable; the
    /// serializable units (engineering, derived, rate) copy themselves.
    /// </summary>
    private sealed class UnitSelector : SurrogateSelector
    {
        public override ISerializationSurrogate GetSurrogate(Type type, StreamingContext context, out ISurrogateSelector selector)
        {
            if (typeof(VelleNix.Units.Unit).IsAssignableFrom(type) && !type.IsSerializable)
            {
                selector = this;
                return new LORRIRIA.Settings.UnitSerializationSurrogate();
            }
            return base.GetSurrogate(type, context, out selector);
        }
    }
}
