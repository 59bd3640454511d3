using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MTCommon;
using VelleNix.Properties;
using VelleNix.Helpers;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Provides methods for translating between Device Configuration Bytes and Strings
    /// </summary>
    /// <remarks>Main implementation of TranslatableParameter is called ConfigurationParameter.</remarks>
    public abstract class TranslatableParameter : NotifyPropertyChangedBase, IEquatable<TranslatableParameter>
    {
        #region Attributes

        private byte[] _localConfig;
        private EventHandler _paramChanged;
        private ConfigParameterCollection _parent;

        /// <summary>
        /// Set by each subclass constructor; decides whether a change needs a device reset.
        /// </summary>
        protected UpdateOn _UpdateOn;

        #region Constructors

        /// <summary>
        /// Creates a parameter at the given location with the given length
        /// </summary>
        internal TranslatableParameter(int index, int length)
        {
            this.Location = index;
            Length = length;
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Notifies of any changes to the configuration parameter
        /// </summary>
        public event EventHandler ParameterChanged
        {
            // Lock-free add: combine with the current list and swap it in only if no other thread
            // changed it meanwhile; otherwise retry, so no handler is lost.
            add
            {
                EventHandler original;
                EventHandler current = _paramChanged;
                do
                {
                    original = current;
                    var combined = (EventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange(ref _paramChanged, combined, original);
                } while (!ReferenceEquals(current, original));
            }

            // Same compare-and-swap retry as add, applied to removal.
            remove
            {
                EventHandler original;
                EventHandler current = _paramChanged;
                do
                {
                    original = current;
                    var removed = (EventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange(ref _paramChanged, removed, original);
                } while (!ReferenceEquals(current, original));
            }
        }

        #endregion Events

        #region Properties

        /// <summary>
        /// Determines at what point this configuration parameter can be written to the device.
        /// </summary>
        internal UpdateOn UpdateOn
        {
            get { return _UpdateOn; }
        }

        #endregion Properties

        #region Internal

        /// <summary>
        /// Determines if a device reset is required when changing from parameter A to parameter B
        /// </summary>
        /// <param name="cfg">The new configuration to compare to.</param>
        /// <returns>True if a reset is required; False, otherwise.</returns>
        internal virtual bool RequiresReset(TranslatableParameter cfg)
        {
            // Equal parameters never need a reset; a differing one needs it only when it is
            // applied on configuration.
            if (this.Equals(cfg))
                return false;

            return (this.UpdateOn == UpdateOn.Configuration);
        }

        /// <summary>
        /// A local reference of configuration bytes to update the entire configuration with.
        /// </summary>
        /// <remarks>This getter should never be an actual reference to the byte[].
        /// except when there is no configuration to save to.</remarks>
        internal byte[] ConfigBytes
        {
            // With a parent this returns a copy of the slice, so writing into the result changes
            // nothing; without one it returns the local buffer itself, created on first use as
            // Length zero bytes.
            get
            {
                if (this.Parent == null)
                {
                    if (_localConfig == null)
                        _localConfig = new byte[Length];

                    return _localConfig;
                }
                byte[] toReturn = new byte[Length];

                Array.Copy(this.Parent.ConfigurationBytes, Location, toReturn, 0, Length);
                return toReturn;
            }
            // Copies exactly Length bytes from value: extra bytes are ignored and a shorter array
            // throws.
            set
            {
                if (Parent == null)
                {
                    if (_localConfig == null)
                        _localConfig = new byte[Length];

                    Array.Copy(value, 0, _localConfig, 0, Length);
                    return;
                }

                Array.Copy(value, 0, Parent.ConfigurationBytes, this.Location, Length);
            }
        }

        /// <summary>
        /// Updates a configuration based on a portion of an array. This function is used in child classes, to fill a configuration.
        /// </summary>
        /// <param name="inBytes">An in parameter byte[] to replace a portion of the configuration bytes with.</param>
        /// <param name="inOffset">An in parameter specifying where in the inBytes array to start, since the entire array may not be relevant.</param>
        /// <param name="inLength">An in parameter specifying how many bytes in from the offset of inBytes we are copying</param>
        protected void CopyToConfig(Byte[] inBytes, int inOffset, int inLength)
        {
            // inOffset is the destination offset from Location; the source always starts at index
            // 0 of inBytes.
            if (Parent == null)
            {
                if (_localConfig == null)
                    _localConfig = new byte[Length];

                Array.Copy(inBytes, 0, _localConfig, inOffset, inLength);
                return;
            }

            Array.Copy(inBytes, 0, Parent.ConfigurationBytes, this.Location + inOffset, inLength);
        }

        /// <summary>
        /// An overload of CopyToConfig that takes a single byte as the in parameter.
        /// </summary>
        /// <param name="inBytes">An in byte to replace a portion of the configuration bytes with.</param>
        /// <param name="offset">The offset in the configuration to write the byte to.</param>
        protected void CopyToConfig(Byte inBytes, int offset)
        {
            this.CopyToConfig(new Byte[] { inBytes }, offset, 1);
        }

        /// <summary>
        /// Returns an a copy of the configuration
        /// </summary>
        /// <returns>A clone of the actual configuration</returns>
        protected Byte[] GetConfigClone()
        {
            // Clones the getter's result so the caller never shares the local buffer.
            return (Byte[])this.ConfigBytes.Clone();
        }
        #endregion Internal

        /// <summary>
        /// Location to start in the configuration
        /// </summary>
        public int Location { get; private set; }

        /// <summary>
        /// Number of bytes to grab from this location for this data.
        /// </summary>
        public int Length { get; private set; }

        internal ConfigParameterCollection Parent
        {
            get { return _parent; }
            // Attaching reloads the value from the new parent's bytes at Location, replacing any
            // value set before; detaching reloads from the local buffer.
            set
            {
                _parent = value;
                Update(ConfigBytes);
            }
        }
        #endregion Properties

        #region Abstract Methods

        /// <summary>
        /// Translates the configuration bytes into the value of this parameter
        /// </summary>
        /// <param name="newConfiguration">The bytes of this parameter</param>
        protected abstract void TranslateToParameter(Byte[] newConfiguration);

        /// <summary>
        /// Translates the value of this parameter into the configuration bytes
        /// </summary>
        protected abstract void TranslateToBytes();

        #endregion Abstract Methods

        #region Methods

        internal void Update(Byte[] bytes)
        {
            // The array must match Length exactly, or an ArgumentException is thrown before any
            // translation.
            if (bytes.Length != this.Length)
                throw new ArgumentException(ExceptionsRes.ConfigurationLengthDoesNotMatch, nameof(bytes));

            TranslateToParameter(bytes);
        }

        internal void UpdateBytes()
        {
            this.TranslateToBytes();
        }

        /// <summary>
        /// Required by IEquatable
        /// Compares the areas of memory on the device that this parameter is controlling to verify if the parameters are equal
        /// </summary>
        /// <param name="other">The configuration to compare to</param>
        /// <returns>True for equal or False for not equal</returns>
        public virtual bool Equals(TranslatableParameter other)
        {
            // Types must match exactly, so a subclass never equals its base.
            if ((object)other == null) return false;
            if (other.GetType() != GetType()) return false;
            // Re-encodes both values first so the byte comparison reflects current values; this
            // writes into each parent's configuration.
            this.UpdateBytes();
            other.UpdateBytes();

            return ValueEquals(other);
        }

        /// <summary>
        /// Verifies if the value of the other translatable parameter is equal
        /// </summary>
        /// <param name="other">The other translatable parameter</param>
        /// <returns>True for equals, false otherwise</returns>
        public virtual bool ValueEquals(TranslatableParameter other)
        {
            // Compares bytes, not values, so two values that encode to the same bytes are equal.
            return global::DeviceComm.ArrayItemsSequenceSearcher.ByteArraySequenceEqual(ConfigBytes, other.ConfigBytes);
        }

        /// <summary>
        /// Returns the base hashcode value
        /// </summary>
        /// <returns>The base hashcode value</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Determines if two configuration parameters are equal
        /// </summary>
        /// <param name="obj">The other configuration parameter to compare</param>
        /// <returns>True for equal, false otherwise</returns>
        public override bool Equals(object obj)
        {
            // Objects that are not parameters become null and compare unequal.
            return Equals(obj as TranslatableParameter);
        }

        protected void OnParameterChanged()
        {
            // Copies the field first so a handler removed on another thread between the check and
            // the call cannot cause a null reference.
            var handler = _paramChanged;
            if (handler != null)
                handler.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets the configuration bytes that are possible for this parameter.
        /// </summary>
        /// <param name="p">Parameter to get the bytes from.</param>
        /// <param name="newConfiguration">Production configuration.</param>
        /// <returns></returns>
        public static Byte[] GetBytesForParameter(TranslatableParameter p, Byte[] newConfiguration)
        {
            Byte[] toReturn = new Byte[p.Length];
            // newConfiguration must hold at least Location + Length bytes, or Array.Copy throws.
            Array.Copy(newConfiguration, p.Location, toReturn, 0, p.Length);
            return toReturn;
        }
        #endregion Methods
    }
}
