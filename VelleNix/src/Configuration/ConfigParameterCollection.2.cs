using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MTCommon.Extensions;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Used to interface with a <see cref="IConfigurable">Device</see>'s configuration
    /// </summary>
    public class ConfigParameterCollection : ICollection<ConfigurationParameter>
    {
        private readonly ConfigurationParameter[] _parameters;
        private byte[] _configurationBytes;

        /// <summary>
        /// The configuration bytes
        /// </summary>
        public byte[] ConfigurationBytes
        {
            get { return _configurationBytes; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="configurationBytes">the inital configuration bytes</param>
        public ConfigParameterCollection(byte[] configurationBytes)
        {
            // One slot per ConfigTypes value up to the largest, so each value casts to a valid
            // index. Unfilled slots stay null.
            _parameters = new ConfigurationParameter[Enum.GetValues(typeof(ConfigTypes)).Cast<object>().Max(v => Convert.ToInt32(v)) + 1];

            SetConfigurationBytes(configurationBytes);
        }

        /// <summary>
        /// Sets the configuration bytes
        /// </summary>
        private void SetConfigurationBytes(byte[] configurationBytes)
        {
            // Keeps the caller's array reference, so ForceParameter writes into that same array
            // and outside changes show through.
            _configurationBytes = configurationBytes;
        }

        /// <summary>
        /// Updates this collection with new configuration bytes
        /// </summary>
        /// <param name="configurationBytes">the configuration bytes</param>
        public void Update(byte[] configurationBytes)
        {
            SetConfigurationBytes(configurationBytes);

            //update all of the parameters with the config bytes
            foreach (var setting in this.Where(b => b != null))
            {
                // Null slots are skipped, and each parameter is run through Update with its own
                // ConfigBytes.
                setting.Update(setting.ConfigBytes);
            }
        }

        /// <summary>
        /// Forces the specified parameter and updates its location with the new byte value
        /// </summary>
        internal void ForceParameter(ConfigTypes type, ConfigurationParameter param)
        {
            //update bytes
            param.UpdateBytes();
            //copy bytes
            byte[] copy = param.ConfigBytes.CloneAsBytes();

            //set parameter
            this[type] = param.Clone();
            //update
            Array.Copy(copy, 0, ConfigurationBytes, param.Location, param.Length);

            // Reached after the clone is stored and the copied bytes are written at
            // param.Location. Array.Copy throws if the copy is shorter than param.Length or if
            // Location plus Length runs past the end of ConfigurationBytes. The stored clone then
            // re-reads its bytes.
            UpdateParameter(type);
        }

        /// <summary>
        /// Updates the <see cref="ConfigurationParameter"/> value of the specified type.
        /// </summary>
        /// <remarks>Should only be called in the rare case when you manually set custom data.</remarks>
        /// <param name="type">The configuration type of the parameter.</param>
        public void UpdateParameter(ConfigTypes type)
        {
            var param = this[type];

            // An empty slot makes this a no-op.
            if (param == null)
                return;

            param.Update(param.ConfigBytes);
        }

        #region Iterator Methods

        /// <summary>
        /// Returns the <see cref="ConfigurationParameter"/> at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The <see cref="ConfigurationParameter"/> at the specified index.</returns>
        public ConfigurationParameter this[int index]
        {
            get { return _parameters[index]; }
            set
            {
                // Parent is set before storing, so a null value throws NullReferenceException
                // here.
                value.Parent = this;

                _parameters[index] = value;
            }
        }

        internal ConfigurationParameter this[ConfigTypes type]
        {
            get { return this[(int)type]; }
            set { this[(int)type] = value; }
        }

        /// <summary>
        /// The slot count never changes, so Add, Clear and Remove all throw, while the
        /// indexer setter can still replace slots.
        /// </summary>
        public void Add(ConfigurationParameter item) { throw new NotSupportedException(); }

        public void Clear() { throw new NotSupportedException(); }

        public bool Contains(ConfigurationParameter item)
        {
            // If any slot is empty, Contains(null) returns true.
            return _parameters.Contains(item);
        }

        public void CopyTo(ConfigurationParameter[] array, int arrayIndex) { Array.Copy(_parameters, 0, array, arrayIndex, _parameters.Length); }

        /// <summary>
        /// Gets the number of parameters.
        /// </summary>
        /// <value>The number of parameters.</value>
        public int Count
        {
            // Always the full slot count, counting empty slots.
            get { return _parameters.Length; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool Remove(ConfigurationParameter item) { throw new NotSupportedException(); }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// An enumerator that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<ConfigurationParameter> GetEnumerator()
        {
            // Empty slots are yielded as null, so callers must filter them.
            for (int i = 0; i < _parameters.Length; ++i)
            {
               yield return _parameters[i];
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
