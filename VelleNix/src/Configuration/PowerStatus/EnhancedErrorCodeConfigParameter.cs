/*
 * Decodes a block of reset-cause bytes into a list of flag sets, one per byte. The constructor
 * fills the list with one None entry per byte. TranslateToParameter then replaces the entries from
 * ConfigBytes, and ErrorCodes exposes that same list read-only, so observers see each change. A
 * lock shared by decoding and the two string methods keeps them from reading the list while it is
 * being rebuilt.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace VelleNix.Configuration.PowerStatus
{
    internal class EnhancedErrorCodeConfigParameter : ConfigurationParameter
    {
        [Flags]
        internal enum ErrorCodeFlags
        {
            /// <summary>
            /// Each named flag takes one bit, and together they cover all eight, so every byte
            /// value decodes to None or a combination of named flags.
            /// </summary>
            None = 0x00,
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
            TrapConflictReset = 0x80,
        }

        private ReadOnlyObservableCollection<ErrorCodeFlags> _errorCodes = null;
        private ObservableCollection<ErrorCodeFlags> _errorCodesList = null;
        private object _errorCodeLock = new object();

        /// <summary>
        /// Four error-code bytes, the room every device layout leaves before its next parameter
        /// (e.g. 267 to 271 on the B-series).
        /// </summary>
        internal EnhancedErrorCodeConfigParameter(int location) : this(location, 4)
        {
        }

        internal EnhancedErrorCodeConfigParameter(int location, int length) : base("ERRORCODE", location, length)
        {
            // The list starts with length entries, all None, so ErrorCodes has its full count
            // before any decode.
            _errorCodesList = new ObservableCollection<ErrorCodeFlags>(new ErrorCodeFlags[length]);
            ErrorCodes = new ReadOnlyObservableCollection<ErrorCodeFlags>(_errorCodesList);
        }

        internal ReadOnlyObservableCollection<ErrorCodeFlags> ErrorCodes
        {
            get { return _errorCodes; }
            private set { _errorCodes = value; }
        }

        protected override void TranslateToBytes()
        {
        }

        /// <summary>
        /// The byte is taken as a bit set, so for example 0x05 becomes PowerOnReset |
        /// WatchDogTimeout and 0 becomes None.
        /// </summary>
        private ErrorCodeFlags ToFlags(byte b)
        {
            return (ErrorCodeFlags)b;
        }

        protected override void TranslateToParameter(byte[] b)
        {
            // The list is refilled from ConfigBytes, one entry per byte, rather than from the
            // argument.
            var bytes = ConfigBytes;
            lock (_errorCodeLock)
            {
                // Clearing and re-adding raises one reset notification on ErrorCodes followed by
                // one add notification per byte.
                _errorCodesList.Clear();
                foreach (var value in bytes)
                {
                    _errorCodesList.Add(ToFlags(value));
                }
            }
        }

        /// <summary>
        /// Returns: string version of the list.
        /// </summary>
        public string ToStraightLineString()
        {
            StringBuilder sb = new StringBuilder();

            lock (_errorCodeLock)
            {
                foreach (var v in _errorCodesList)
                {
                    // Every entry, the last one included, is followed by "; ", and combined flags
                    // print comma-separated, for example "PowerOnReset, WatchDogTimeout; None;
                    // None; None; ".
                    sb.Append(v.ToString() + "; ");
                }
            }

            return sb.ToString();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            lock (_errorCodeLock)
            {
                foreach (var v in _errorCodesList)
                {
                    // Writes one line per byte, so four bytes give four lines even when all are
                    // None.
                    sb.AppendLine(v.ToString());
                }
            }

            return sb.ToString();
        }

        internal override ConfigurationParameter Clone()
        {
            // The clone gets its own list from the constructor and its bytes through Update, so it
            // shares no collection with this instance.
            var clone = new EnhancedErrorCodeConfigParameter(Location, Length);
            clone.Update(GetConfigClone());
            return clone;
        }
    }
}
