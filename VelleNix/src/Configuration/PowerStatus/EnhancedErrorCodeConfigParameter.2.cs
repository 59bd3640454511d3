/*
 * Decodes a run of status bytes into one ErrorCodeFlags value per byte and renders them one per
 * line. The values are held in an internal observable list that ErrorCodes exposes read-only.
 * TranslateToParameter rebuilds that list from ConfigBytes under a lock that both string methods
 * also take, so a rendering made here never sees a half-built list. TranslateToBytes is empty, so
 * the flags only flow from bytes to values.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Collections.ObjectModel;
using System.Linq;

namespace VelleNix.Configuration.PowerStatus
{
    internal class EnhancedErrorCodeConfigParameter : ConfigurationParameter
    {
        #region Locals
        /// <summary>
        /// Readonly collection of <see cref="ErrorCodeFlags"/>.
        /// </summary>
        private ReadOnlyObservableCollection<ErrorCodeFlags> _errorCodes;

        /// <summary>
        /// Dynamic collection of <see cref="ErrorCodeFlags"/>.
        /// </summary>
        private ObservableCollection<ErrorCodeFlags> _errorCodesInternal;

        /// <summary>
        /// Guards _errorCodesInternal for the rebuild and both renderings.
        /// </summary>
        private object _lockErrorCodes = new object();
        #endregion

        #region Constructor
        internal EnhancedErrorCodeConfigParameter(int loc, int length)
            : base(nameof(PowerStatusDescriptions.Error_Code_Description), loc, length)
        {
            // Starts with length entries, all None, since a new array of enum values is zeroed.
            _errorCodesInternal = new ObservableCollection<ErrorCodeFlags>(new ErrorCodeFlags[length]);

            // The read-only wrapper views the same list, so later rebuilds show through ErrorCodes
            // and raise its change events.
            SetErrorCodes(new ReadOnlyObservableCollection<ErrorCodeFlags>(_errorCodesInternal));
        }
        #endregion

        #region Properties
        internal ReadOnlyObservableCollection<ErrorCodeFlags> ErrorCodes
        {
            get { return _errorCodes; }
        }
        #endregion

        #region Private Methods
        private void SetErrorCodes(ReadOnlyObservableCollection<ErrorCodeFlags> errors)
        {
            _errorCodes = errors;
        }
        #endregion

        #region Methods
        protected override void TranslateToBytes() { }

        /// <summary>
        /// Returns the corresponding <see cref="ErrorCodeFlags"/> for the given <see cref="byte"/>.
        /// </summary>
        /// <param name="b">The value to convert to flags.</param>
        /// <returns>The corresponding <see cref="ErrorCodeFlags"/>.</returns>
        private ErrorCodeFlags ToFlags(byte b)
        {
            // Each bit maps to one flag, and all eight bits have a named flag: 0x05 gives
            // PowerOnReset | WatchDogTimeout, and 0 gives None.
            return (ErrorCodeFlags)b;
        }

        /// <inheritdoc />
        protected override void TranslateToParameter(byte[] b)
        {
            byte[] arr = ConfigBytes;

            lock (_lockErrorCodes)
            {
                // Clearing and then adding one entry per byte leaves exactly as many entries as
                // ConfigBytes has bytes. It raises a reset event followed by one add event for
                // each byte.
                _errorCodesInternal.Clear();
                foreach (byte errorByte in arr)
                    this._errorCodesInternal.Add(ToFlags(errorByte));
            }
        }        

        /// <summary>
        /// Returns potential flags in a straight line separated by <see cref="Environment.NewLine"/>.
        /// </summary>
        /// <returns>String representation of Error Codes.</returns>
        public string ToStraightLineString()
        {
            StringBuilder errorsBuilder = new StringBuilder();
            lock(_lockErrorCodes)
            {
                foreach (var errorCode in _errorCodesInternal)
                {
                    // Ends every entry, the last included, with Environment.NewLine, giving the
                    // same text as ToString.
                    errorsBuilder.Append(errorCode.ToString() + Environment.NewLine);
                }
            }

            return errorsBuilder.ToString();
        }

        /// <summary>
        /// Returns each <see cref="ErrorCodeFlags"/> flag on a new line <see cref="Environment.NewLine"/>.
        /// </summary>
        /// <returns>String representation of <see cref="ErrorCodeFlags"/> in a new line.</returns>
        public override string ToString()
        {
            StringBuilder errorsBuilder = new StringBuilder();
            lock (_lockErrorCodes)
            {
                foreach (var errorCode in _errorCodesInternal)
                {
                    // Flag names come from the enum, not from the Description attributes, so 0x05
                    // prints as "PowerOnReset, WatchDogTimeout".
                    errorsBuilder.AppendLine(errorCode.ToString());
                }
            }

            return errorsBuilder.ToString();
        }

        internal override ConfigurationParameter Clone()
        {
            // The new instance starts with Length None entries before Update.
            var result = new EnhancedErrorCodeConfigParameter(this.Location, this.Length);
            result.Update(this.GetConfigClone());
            return result;
        }
        #endregion

        #region Enums
        /// <summary>
        /// The Flags attribute makes ToString list every set flag, comma-separated, and 0 prints as
        /// None.
        /// </summary>
        [Flags]
        internal enum ErrorCodeFlags
        {
            None = 0,
            [Description("Power On Reset")]
            PowerOnReset = 0x01,

            [Description("Brown Out Reset")]
            BrownOutReset = 0x02,

            [Description("Watch Dog Timeout")]
            WatchDogTimeout = 0x04,

            [Description("Software Reset")]
            SoftwareReset = 0x08,

            [Description("Master Clear Reset")]
            MCLRReset = 0x10,

            [Description("Configuration Word Mismatch Reset")]
            ConfigurationMismatchReset = 0x20,

            [Description("Illegal Opcode Reset")]
            IllegalOpcodeReset = 0x40,

            [Description("Trap Conflict Reset")]
            TrapConflictReset = 0x80
        }
        #endregion
    }
}
