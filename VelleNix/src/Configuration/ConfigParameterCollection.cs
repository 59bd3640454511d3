/*
 * Holds a fixed set of configuration parameters in an array indexed by ConfigTypes, together with
 * the raw configuration byte block they belong to. Slots start null and are filled through the
 * indexer, which also sets each parameter's Parent to this collection. ForceParameter writes a
 * parameter's encoded bytes into the shared block and stores a clone of it. Update swaps the block
 * and makes every present parameter re-decode. Adding, removing and clearing are refused, but
 * slots can still be replaced through the indexer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace VelleNix.Configuration
{
    public class ConfigParameterCollection : ICollection<ConfigurationParameter>
    {
        #region Parameters
        private readonly ConfigurationParameter[] _parameters;
        private byte[] _configBytes;
        #endregion

        #region Constructor
        public ConfigParameterCollection(byte[] configurationBytes)
        {
            // There is one slot per ConfigTypes value below MaxValue, and unfilled slots remain
            // null.
            _parameters = new ConfigurationParameter[(int)ConfigTypes.MaxValue];
            SetConfigBytes(configurationBytes);
        }
        #endregion

        public byte[] ConfigurationBytes => this._configBytes;

        private void SetConfigBytes(byte[] value)
        {
            this._configBytes = value;
        }

        public void Update(byte[] configurationBytes)
        {
            SetConfigBytes(configurationBytes);

            // Each parameter is re-decoded from its own ConfigBytes, not from the new block.
            foreach (var parameter in this.Where(x => x != null))
            {
                parameter.Update(parameter.ConfigBytes);
            }
        }

        internal void ForceParameter(ConfigTypes type, ConfigurationParameter p)
        {
            // Encodes the current property values first so the copied bytes match them.
            p.UpdateBytes();
            var parameterBytes = (byte[])p.ConfigBytes.Clone();

            this[type] = p.Clone();
            // Copies Length bytes into the block at the parameter's Location. This throws if the
            // block is null or shorter than Location + Length.
            Array.Copy(parameterBytes, 0, ConfigurationBytes, p.Location, p.Length);

            UpdateParameter(type);
        }

        public void UpdateParameter(ConfigTypes type)
        {
            ConfigurationParameter o = this[type];
            if (o == null) { return; }

            o.Update(o.ConfigBytes);
        }


        public ConfigurationParameter this[int index]
        {
            get { return this._parameters[index]; }
            // A null value throws here because Parent is assigned before the slot is stored.
            set { value.Parent = this; this._parameters[index] = value; }
        }

        internal ConfigurationParameter this[ConfigTypes t]
        {
            get { return this[(int)t]; }
            set { this[(int)t] = value; }
        }

        public void Add(ConfigurationParameter item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(ConfigurationParameter item)
        {
            return this._parameters.Contains(item);
        }

        public void CopyTo(ConfigurationParameter[] array, int arrayIndex)
        {
            this._parameters.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Counts every slot, including null ones, and the enumerator below yields the nulls as
        /// well.
        /// </summary>
        public int Count => this._parameters.Length;

        public bool IsReadOnly => true;

        public bool Remove(ConfigurationParameter item)
        {
            throw new NotSupportedException();
        }

        public IEnumerator<ConfigurationParameter> GetEnumerator()
        {
            foreach (var parameter in this._parameters)
            {
                yield return parameter;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
