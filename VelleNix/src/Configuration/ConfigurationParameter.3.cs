/*
 * Gives a configuration parameter a typed value. The setter stores it, calls TranslateToBytes, and
 * only then announces a ValueString change, so the byte form is current before listeners react.
 */
using System.Diagnostics.CodeAnalysis;
using VelleNix.Devices;
using VelleNix.Exceptions;
using VelleNix.Interfaces;
using VelleNix.Models;
using DeviceType = VelleNix.Devices.DeviceType;

namespace VelleNix.Configuration
{
    internal abstract class ConfigurationParameter<T> : ConfigurationParameter
    {
        private T _Value;

        /// <summary>
        /// Gets or sets the ConfigurationParameter value.
        /// </summary>
        internal T Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
                TranslateToBytes();
                OnPropertyChanged("ValueString");
            }
        }

        /// <summary>
        /// Override for ToString.
        /// </summary>
        /// <returns>Description: Value</returns>
        public override string ToString()
        {
            // A null Value gives "Description: ", because concatenating a null string adds
            // nothing.
            return Description + ": " + (Value != null ? Value.ToString() : null);
        }
    }
}
