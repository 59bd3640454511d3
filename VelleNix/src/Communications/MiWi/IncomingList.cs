using System.Collections.Generic;

namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// Bytes received from the RFC1000 and not yet parsed into packets. The receive thread adds
    /// while the parser takes from the front, so every member locks the list.
    /// </summary>
    internal class IncomingList
    {
        private readonly List<byte> _bytes = new List<byte>();

        internal int Count
        {
            get { lock (_bytes) return _bytes.Count; }
        }

        internal byte this[int index]
        {
            get { lock (_bytes) return _bytes[index]; }
        }

        /// <summary>
        /// A copy of the bytes held.
        /// </summary>
        internal byte[] Bytes
        {
            get { lock (_bytes) return _bytes.ToArray(); }
        }

        internal void AddRange(IEnumerable<byte> bytes)
        {
            lock (_bytes) _bytes.AddRange(bytes);
        }

        internal void RemoveAt(int index)
        {
            lock (_bytes) _bytes.RemoveAt(index);
        }

        /// <summary>
        /// Removes the first <paramref name="count"/> bytes.
        /// </summary>
        internal void RemoveRange(int count)
        {
            lock (_bytes) _bytes.RemoveRange(0, count);
        }

        /// <summary>
        /// Copies the bytes from <paramref name="index"/> on into <paramref name="destination"/>, as many as it holds.
        /// </summary>
        internal void CopyTo(int index, byte[] destination)
        {
            lock (_bytes) _bytes.CopyTo(index, destination, 0, destination.Length);
        }
    }
}
