/*
 * Each parameter is a view onto a slice, of Length bytes starting at Location, inside a
 * configuration byte array that other code also holds. Subclasses supply the two translations
 * between that slice and their typed value, and Update and UpdateBytes only dispatch to them.
 * Equality is decided by comparing slice contents.
 */
using System;
using VelleNix.Helpers;

namespace VelleNix
{
    internal abstract class TranslatableParameter : NotifyPropertyChangedBase, IEquatable<TranslatableParameter>
    {
        private byte[] _configurationBytes;
        private int _location;
        private int _length;
        private Endianness _endian;

        protected byte[] FullConfigurationBytes
        {
            get { return _configurationBytes; }
        }
        internal byte[] ConfigBytes
        {
            get
            {
                // Returns a fresh copy: with Location 4 and Length 2, bytes 4 and 5 are copied,
                // and editing the result leaves the shared buffer unchanged.
                byte[] tempBytes = new byte[Length];
                Array.Copy(_configurationBytes, Location, tempBytes, 0, Length);
                return tempBytes;
            }
            set
            {
                // Only the first Length bytes of value are written, at Location in the shared
                // buffer; a shorter value makes Array.Copy throw ArgumentException.
                Array.Copy(value, 0, _configurationBytes, Location, Length);
            }
        }
        internal int Location
        {
            get { return _location; }
        }
        internal int Length
        {
            get { return _length; }
        }
        internal Endianness Endian
        {
            get { return _endian; }
        }

        internal TranslatableParameter(Int32 location, Int32 length, Byte[] configBytes)
        {
            _location = location;
            _length = length;
            // The array reference itself is kept, so parameters built on the same array read and
            // write one shared buffer.
            _configurationBytes = configBytes;
        }

        internal TranslatableParameter(int location, int length, byte[] configBytes, Endianness endian) : this(location, length, configBytes)
        {
            _endian = endian;
        }

        internal void Update()
        {
            TranslateToParameter();
        }
        internal void UpdateBytes()
        {
            TranslateToBytes();
        }

        protected abstract void TranslateToParameter();
        protected abstract void TranslateToBytes();

        public bool Equals(TranslatableParameter other)
        {
            if (ReferenceEquals(other, null))
                return false;

            // Compares slice contents only, so parameters at different locations holding the same
            // bytes count as equal here.
            return ConfigBytes.IsEqualTo(other.ConfigBytes);
        }

        public static bool operator ==(TranslatableParameter t1, TranslatableParameter t2)
        {
            if (ReferenceEquals(t1, null))
            {
                if (ReferenceEquals(t2, null))
                    return true;

                return false;
            }
            else if (ReferenceEquals(t2, null))
            {
                return false;
            }

            // Unlike Equals, the operator also requires the same Location and Length.
            return t1.ConfigBytes.IsEqualTo(t2.ConfigBytes) &&
                   t1.Location == t2.Location && t1.Length == t2.Length;
        }

        public static bool operator !=(TranslatableParameter t1, TranslatableParameter t2)
        {
            return !(t1 == t2);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is TranslatableParameter))
                return false;

            return ConfigBytes.IsEqualTo((obj as TranslatableParameter).ConfigBytes);
        }
    }
}
