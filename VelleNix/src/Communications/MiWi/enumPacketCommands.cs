namespace VelleNix.Communications.MiWi
{
    /// <summary>
    /// Wrapper codes are numbered apart from MiWiCommands. Equal values such as 0x44 and 0x4D are
    /// unrelated.
    /// </summary>
    internal enum enumPacketCommands
    {
        StatusControlMessage = 0x21,

        DebugMessage = 0x4D,

        MiWiMessage = 0x2A,  //<< used to embed the MiWi message already terminated and built with CRCs
        MRFDump = 0x44,
    };
}
