/*
 * Names the command codes carried in MiWi messages, and because the enum is backed by byte each
 * code fits in one byte. Several names share a value, so a received byte alone cannot tell those
 * names apart, and ToString on such a value returns only one of them.
 */
namespace VelleNix.Communications
{
    /// <summary>
    /// Internal commands used in MiWi communication.
    /// </summary>
    internal enum MiWiCommands : byte
    {
        REPORT_TYPE_MIWI_STACK = 0x00,
        REPORT_DEBUG_MESSAGE = 0x46,
        /// <summary>
        /// REPORT_TYPE_USER and APPLAYER_PUSH_MESSAGE are both 0x12 and compare equal, so one
        /// switch cannot list both as case labels.
        /// </summary>
        REPORT_TYPE_USER = 0x12,
        APPLAYER_PUSH_MESSAGE = 0x12,
        REPORT_REMOVE_ENDPOINT = 0x22,
        REPORT_FORCE_OFFLINE = 0x23,
        REPORT_ACK = 0x24,
        REPORT_RANGETEST = 0x35,
        REPORT_ANNOUNCE_LOGGER = 0x36,
        REPORT_REQUEST_ANNOUNCE = 0x37,
        REPORT_LEGACY_COMMAND = 0x38,
        REPORT_RESET_DOWNLOAD = 0x5F,
        REPORT_ANNOUNCE_RFC101A = 0x41,
        REPORT_ASSIGN_ENDPOINT = 0x42,
        RFC1000_BEACON = 0x62,
        APPLAYER_PING = 0x70,
        APPLAYER_PONG = 0x71,
        /// <summary>
        /// 0x10 and 0x11 are also used by REPORT_TXM_READING and REPORT_TXM_READING_ENH below.
        /// </summary>
        APPLAYER_CLOCKSET_REQUEST = 0x10,
        APPLAYER_CLOCKSET_RESPONSE = 0x11,
        REPORT_TARGETED_XMISSION = 0x45,
        REPORT_TXM_CONFIGURATION_SEND = 0x44,
        REPORT_TXM_READING = 0x10,
        REPORT_TXM_READING_ENH = 0x11,
        REPORT_TXM_COMMAND_ACK = 0x01,
        REPORT_TXM_LOGGER_OFFLINE = 0x20,
        REPORT_TXM_LOGGER_DOWNLOAD = 0x4B,
        REPORT_TXM_ALARM_ACTIVE = 0x5C,
        REPORT_TXM_ALARM_ACTIVE_ACK = 0x5D,
        REPORT_TXM_ALARM_SILENCED = 0x5E,
        REPORT_TXM_ALARM_SILENCED_ACK = 0x5F,
        REPORT_PING = 0x43,
        REPORT_TXM_XFER = 0x30,
        REPORT_SOFTWARE_VERSION = 0x31,
        /// <summary>
        /// HW_ACK shares 0x30 with REPORT_TXM_XFER, and REPORT_RESET_DOWNLOAD shares 0x5F with
        /// REPORT_TXM_ALARM_SILENCED_ACK.
        /// </summary>
        HW_ACK = 0x30,
        REPORT_HWPING = 0x49,
        REPORT_HWPONG = 0x4A,
        NO_DATA = 0x40,
        RREP_ENTRY_REPORT = 0x4C,
        RREP_ENTRY_NUMBER_REPORT = 0x4D,
        RFC1000_BEACON_REQUEST = 0x4E,
        FFD_BOOTLOAD_DATA_RESPONSE = 0x4F,
        SYNC_CLOCK_REQUEST = 0x50,
        SYNC_CLOCK_RESPONSE = 0x51,
        /// <summary>
        /// ROUTER_PING and ROUTER_PONG repeat the APPLAYER_PING and APPLAYER_PONG values 0x70 and
        /// 0x71.
        /// </summary>
        ROUTER_PING = 0x70,
        ROUTER_PONG = 0x71,
        ROUTER_DEBUG_ST = 0x72,
        ROUTER_DEBUG_STOPCOMMS = 0x47,
        ROUTER_DEBUG_STARTCOMMS = 0x48,
        KICK = 0xA0,
        REPORT_KILLALL = 0xA5,
        DESTROY_ROUTE = 0xD2,
        RREP_ENTRY_REQUEST = 0x73,
        RREP_ENTRY_NUMBER_REQUEST = 0x74,
        FFD_REJOIN_REQUEST = 0x75,
        FFD_BOOTLOAD_DATA_SEND = 0x76,
        FFD_BOOTLOAD_MEMORY_COMMIT = 0x77,
        WHOIS_REQUEST = 0xE0,
        WHOIS_RESPONSE = 0xE1,
        CHILD_WHOIS_REQUEST = 0xE2,
    }
}
