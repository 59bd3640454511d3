/*
 * An abstract base for a configuration value stored as a fixed slice of bytes, given by Location
 * and Length. While a parent collection is attached, reads and writes go to that slice of the
 * parent's shared buffer; without a parent, they go to a private buffer of Length bytes.
 * Subclasses turn bytes into their typed value in TranslateToParameter and write that value back
 * as bytes in TranslateToBytes, usually through CopyToConfig. Attaching a parent reloads the value
 * from the parent's bytes at once, and equality first flushes both sides to bytes and then
 * compares those bytes.
 */
namespace VelleNix.Configuration
{
    using VelleNix.Properties;
    using MTCommon;
    using System;
    using System.Collections.Concurrent;
    public abstract class TranslatableParameter : NotifyPropertyChangedBase, IEquatable<TranslatableParameter>
    {
        /// <summary>
        /// Used only while Parent is null, and created zero-filled with Length bytes on first use.
        /// </summary>
        private byte[] _localBytes;
        protected UpdateOn _UpdateOn;
        private int _location;
        private int _length;
        private ConfigParameterCollection _parent;
        public event EventHandler ParameterChanged;
        internal UpdateOn UpdateOn
        {
            get
            {
                return _UpdateOn;
            }
        }
        /// <summary>
        /// Neither value is checked here; an offset or length past the end of the parent's buffer
        /// only fails later, inside Array.Copy.
        /// </summary>
        internal TranslatableParameter(int location, int length)
        {
            Location = location;
            Length = length;
        }
        /// <summary>
        /// Equal parameters never require a reset; unequal ones require it only when they update on
        /// configuration. Equals also runs TranslateToBytes on both parameters as a side effect.
        /// </summary>
        internal virtual bool RequiresReset(TranslatableParameter other)
        {
            if (Equals(other))
            {
                return false;
            }
            return UpdateOn == UpdateOn.Configuration;
        }
        protected abstract void TranslateToParameter(byte[] newConfiguration);
        protected abstract void TranslateToBytes();
        internal byte[] ConfigBytes
        {
            get
            {
                if (Parent == null)
                {
                    if (_localBytes == null)
                    {
                        _localBytes = new byte[Length];
                    }
                    return _localBytes;
                }
                // With a parent, the getter returns a fresh copy, so editing it leaves the parent
                // untouched. Without a parent, it returns the private array itself, so edits to
                // that array do change the stored bytes.
                byte[] bytes = new byte[Length];
                Array.Copy(Parent.ConfigurationBytes, Location, bytes, 0, Length);
                return bytes;
            }
            set
            {
                if (Parent == null)
                {
                    if (_localBytes == null)
                    {
                        _localBytes = new byte[Length];
                    }
                    // value needs at least Length bytes; extra bytes are ignored, and a shorter
                    // array makes Array.Copy throw.
                    Array.Copy(value, 0, _localBytes, 0, Length);
                    return;
                }
                Array.Copy(value, 0, Parent.ConfigurationBytes, Location, Length);
            }
        }
        /// <summary>
        /// inOffset counts from the start of this parameter's slice, and the source is always read
        /// from index 0. For example, with Location 10, inOffset 2 and inLength 3, parent bytes 10
        /// through 12 are not touched and bytes 12 through 14 are written.
        /// </summary>
        protected void CopyToConfig(byte[] inBytes, int inOffset, int inLength)
        {
            if (Parent == null)
            {
                if (_localBytes == null)
                {
                    _localBytes = new byte[Length];
                }
                Array.Copy(inBytes, 0, _localBytes, inOffset, inLength);
                return;
            }
            Array.Copy(inBytes, 0, Parent.ConfigurationBytes, Location + inOffset, inLength);
        }
        protected void CopyToConfig(byte inBytes, int inOffset)
        {
            byte[] bytes = new byte[] { inBytes, };
            CopyToConfig(bytes, inOffset, 1);
        }
        protected byte[] GetConfigClone()
        {
            // With a parent this copies an array that is already a copy; without one, the clone
            // keeps callers from holding the private buffer.
            return (byte[])ConfigBytes.Clone();
        }
        public int Location
        {
            get
            {
                return _location;
            }
            private set
            {
                _location = value;
            }
        }
        public int Length
        {
            get
            {
                return _length;
            }
            private set
            {
                _length = value;
            }
        }
        internal ConfigParameterCollection Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                // The new parent must be set before Update reads ConfigBytes, so the value reloads
                // from that parent's slice. Setting null reloads from the private buffer instead,
                // which is zero-filled if it is new. Because ConfigBytes always returns Length
                // bytes, the length check in Update passes.
                _parent = value;
                Update(ConfigBytes);
            }
        }
        /// <summary>
        /// Expects just this parameter's slice, such as the result of GetBytesForParameter, and not
        /// the whole configuration.
        /// </summary>
        internal void Update(byte[] newConfiguration)
        {
            if (newConfiguration.Length != Length)
            {
                throw new ArgumentException(ExceptionsRes.ConfigurationLengthDoesNotMatch, f.A(-1943375119));
            }
            TranslateToParameter(newConfiguration);
        }
        internal void UpdateBytes()
        {
            TranslateToBytes();
        }
        /// <summary>
        /// The runtime types must match exactly, so an instance of a subclass never equals an
        /// instance of its base class.
        /// </summary>
        public virtual bool Equals(TranslatableParameter other)
        {
            if ((object)other == null)
            {
                return false;
            }
            if (other.GetType() != GetType())
            {
                return false;
            }
            UpdateBytes();
            other.UpdateBytes();
            return ValueEquals(other);
        }
        public virtual bool ValueEquals(TranslatableParameter other)
        {
            return a.ByteArraySequenceEqual(ConfigBytes, other.ConfigBytes);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as TranslatableParameter);
        }
        protected void OnParameterChanged()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            EventHandler handler = ParameterChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Cuts p's slice out of a full configuration buffer; for example, Location 4 and Length 2
        /// give bytes 4 and 5.
        /// </summary>
        public static byte[] GetBytesForParameter(TranslatableParameter p, byte[] newConfiguration)
        {
            byte[] bytes = new byte[p.Length];
            Array.Copy(newConfiguration, p.Location, bytes, 0, p.Length);
            return bytes;
        }
    }
}
