namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// The enum is byte-backed, so every code must lie in 0x00-0xFF. Several names share a value:
    /// 0x10, 0x11, 0x12, 0x30, 0x4C, 0x5F, 0x70 and 0x71 each name two commands from different
    /// regions. A received byte therefore only maps to one name together with the device family it
    /// came from. ToString and Enum.GetName may return either name for a shared value. A switch
    /// cannot list two names of the same value as separate cases.
    /// </summary>
    internal enum MiWiCommands : byte
    {
        /// <summary>
        /// Generic report type from a MiWi device to the host computer.  Most all data will come back with this command as our communications schemes use Miwi.  Older devices communicated in NormeDex only and reported back commands unique to what they are.  Please look this up in the source code in NormeDex.cs for the commands used.
        /// </summary>
        REPORT_TYPE_MIWI_STACK = 0x00,

        /// <summary>
        /// A form of an ACK, from hardware.  We had this architected as a MiWi stack level ACK but ended up being more efficient at the MRF24J40 level.
        /// </summary>
        HW_ACK = 0x30,

        /// <summary>
        /// No additional data included in the packet
        /// </summary>
        NO_DATA = 0x40,

        /// <summary>
        /// Request and reply sit at adjacent values here, 0x50 then 0x51. The ping pairs below
        /// follow the same pattern.
        /// </summary>
        SYNC_CLOCK_REQUEST = 0x50,

        SYNC_CLOCK_RESPONSE = 0x51,

        #region S-Test commands

        /// <summary>
        /// ROUTER_PING and ROUTER_PONG equal APPLAYER_PING and APPLAYER_PONG (0x70, 0x71), so a
        /// comparison against either name matches both.
        /// </summary>
        ROUTER_PING = 0x70,
        ROUTER_PONG = 0x71,
        ROUTER_DEBUG_ST = 0x72,

        /// <summary>
        /// A MiWi stack command used in eLeaf N enabled wireless logger so one would be disconnected from their logger by another master instance on another computer.
        /// </summary>
        KICK = 0xA0,

        /// <summary>
        /// These codes, like KICK, REPORT_KILLALL and REPORT_SONG, are above 0x7F. Read through a
        /// signed byte they turn negative: 0xD2 becomes -46.
        /// </summary>
        DESTROY_ROUTE = 0xD2,
        DESTROY_ALL_ROUTES = 0xD3,
        WHOIS_REQUEST = 0xE0,
        WHOIS_RESPONSE = 0xE1,
        CHILD_WHOIS_REQUEST = 0xE2,

        /// <summary>
        /// 0x46 to 0x48 are listed with the S-Test commands but fall among the 0x41-0x4F logger,
        /// LORRIRIA and IFC codes. None of these three repeats another value.
        /// </summary>
        REPORT_DEBUG_MESSAGE = 0x46,
        ROUTER_DEBUG_STOPCOMMS = 0x47,
        ROUTER_DEBUG_STARTCOMMS = 0x48,
        REPORT_KILLALL = 0xA5,

        /// <summary>
        /// With REPORT_SEND_LOCALPING at 0x78, every value from 0x70 to 0x7C is taken. A new
        /// command must use a free value outside this run.
        /// </summary>
        RREP_ENTRY_REQUEST = 0x73,
        RREP_ENTRY_NUMBER_REQUEST = 0x74,

        FFD_REJOIN_REQUEST = 0x75,
        FFD_BOOTLOAD_DATA_SEND = 0x76,
        FFD_BOOTLOAD_MEMORY_COMMIT = 0x77,

        NEIGHBOR_PING = 0x79,
        NEIGHBOR_PONG = 0x7A,
        NEIGHBOR_PING_REQUEST = 0x7B,
        NEIGHBOR_PING_RESPONSE = 0x7C,
        #endregion

        #region Wireless Logger commands

        /// <summary>
        /// Same value as APPLAYER_PUSH_MESSAGE (0x12).
        /// </summary>
        REPORT_TYPE_USER = 0x12,

        REPORT_REMOVE_ENDPOINT = 0x22,

        REPORT_ACK = 0x24,

        /// <summary>
        /// Determines signal strength between the station and a logger
        /// </summary>
        REPORT_RANGETEST = 0x35,

        REPORT_ANNOUNCE_LOGGER = 0x36,

        REPORT_REQUEST_ANNOUNCE = 0x37,

        REPORT_LEGACY_COMMAND = 0x38,

        REPORT_ANNOUNCE_RFC101A = 0x41,
        REPORT_ASSIGN_ENDPOINT = 0x42,
        #region RFC1000 Commands
        RFC1000_BEACON = 0x62,

        /// <summary>
        /// Same values as ROUTER_PING and ROUTER_PONG.
        /// </summary>
        APPLAYER_PING = 0x70,
        APPLAYER_PONG = 0x71,
        /// <summary>
        /// Same values as REPORT_TXM_READING and REPORT_TXM_READING_ENH (0x10, 0x11).
        /// </summary>
        APPLAYER_CLOCKSET_REQUEST = 0x10,
        APPLAYER_CLOCKSET_RESPONSE = 0x11,
        #endregion

        #region LORRIRIA request targeted transmission
        REPORT_TARGETED_XMISSION = 0x45,
        #endregion

        #region LORRIRIA configuration send commmand
        REPORT_TXM_CONFIGURATION_SEND = 0x44,
        #endregion

        #region PR (push radio) command set

        /// <summary>
        /// A reading from the controller to the LORRIRIA
        /// </summary>
        REPORT_TXM_READING = 0x10,
        /// <summary>
        /// A reading from the controller to the LORRIRIA with additional meta data
        /// </summary>
        REPORT_TXM_READING_ENH = 0x11,
        /// <summary>
        /// A reading from the controller to the LORRIRIA where the data buffer is wrapped
        /// </summary>
        REPORT_TXM_READING_WITH_WRAP = 0x1B,

        /// <summary>
        /// Command to the LORRIRIA to forward serial polln commands as if it were hard wired.  Chop the text up into 16 byte chunks.
        /// </summary>
        REPORT_TXM_TERMINAL_TRACE = 0x1C, // 28

        /// <summary>
        /// Generic command acknowledged from LORRIRIA to controller
        /// </summary>
        REPORT_TXM_COMMAND_ACK = 0x01,

        /// <summary>
        /// Alert from LORRIRIA to controller
        /// </summary>
        REPORT_TXM_LOGGER_OFFLINE = 0x20,

        /// <summary>
        /// Command from controller to LORRIRIA that we are browser synched and files have been downloaded so PR can disconnect
        /// </summary>
        REPORT_TXM_LOGGER_DOWNLOAD = 0x4B,

        /// <summary>
        /// Command from controller to LORRIRIA that we have been physically connected to and the config should be updated into the LORRIRIA
        /// </summary>
        REPORT_TXM_CONFIG_SYNC = 0x4C,

        /// <summary>
        /// Command from PR to controller that we have reached an alarm
        /// </summary>
        REPORT_TXM_ALARM_ACTIVE = 0x5C,
        /// <summary>
        /// Acknowledge from LORRIRIA to PR that we are responding to an active alarm
        /// </summary>
        REPORT_TXM_ALARM_ACTIVE_ACK = 0x5D,
        /// <summary>
        /// Command from PR to controller that we are acknowledging
        /// </summary>
        REPORT_TXM_ALARM_SILENCED = 0x5E,
        /// <summary>
        /// Acknowledge from LORRIRIA to PR that we are responding to a silenced alarm
        /// </summary>
        REPORT_TXM_ALARM_SILENCED_ACK = 0x5F,

        /// <summary>
        /// Command from controller to PR to make PR buzz
        /// </summary>
        REPORT_BUZZ = 0x60,

        /// <summary>
        /// Command from controller to PR identifying what tone the PR should sound locally
        /// </summary>
        REPORT_SONG = 0x80,
        #endregion
        #endregion

        #region LORRIRIA and IFC commands

        REPORT_PING = 0x43,
        #endregion
        #region LORRIRIA Commands

        /// <summary>
        /// MAC report for MTIs that we wanted more than 16 bytes to support well for one of the firmware
        /// </summary>
        REPORT_TXM_XFER = 0x30,

        /// <summary>
        /// Request out of LORRIRIA devices on the release software version they are running
        /// </summary>
        REPORT_SOFTWARE_VERSION = 0x31,

        /// <summary>
        /// Hardware ping pair at 0x49/0x4A, separate from REPORT_PING at 0x43 and from the 0x70
        /// pings.
        /// </summary>
        REPORT_HWPING = 0x49,
        REPORT_HWPONG = 0x4A,
        #endregion

        #region IFC Commands

        /// <summary>
        /// Same value as REPORT_TXM_CONFIG_SYNC (0x4C).
        /// </summary>
        RREP_ENTRY_REPORT = 0x4C,
        RREP_ENTRY_NUMBER_REPORT = 0x4D,

        RFC1000_BEACON_REQUEST = 0x4E,
        FFD_BOOTLOAD_DATA_RESPONSE = 0x4F,
        #endregion

        #region RFC commands

        APPLAYER_PUSH_MESSAGE = 0x12,

        /// <summary>
        /// This is issued if you do anything to the wireless device to exit MiWi.  Move from tab to tab for example on the RFC1000 tree view.
        /// </summary>
        REPORT_FORCE_OFFLINE = 0x23,

        /// <summary>
        /// Same value as REPORT_TXM_ALARM_SILENCED_ACK (0x5F).
        /// </summary>
        REPORT_RESET_DOWNLOAD = 0x5F,

        REPORT_SEND_LOCALPING = 0x78,
        #endregion
    }
}
