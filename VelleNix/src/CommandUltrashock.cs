namespace VelleNix
{
    class CommandUltrashock : Command2000Series
    {
        internal CommandUltrashock() : base(true)
        {
            // for all MVP drivers, don't screw around much after 0x01 byte is sent, up that delay...
            ByteSendPauseDuration = 1;
        }

        internal override CommandStruct ReadPacket(int channelCount, int timeout)
        {
            // Set after the base call so the 1 ms pause replaces whatever pause the base packet
            // carries.
            CommandStruct tempCommand = base.ReadPacket(channelCount, timeout);

            // for all MVP drivers, don't screw around much after 0x01 byte is sent
            tempCommand.ByteSendPauseDuration = 1;

            return tempCommand;
        }
    }
}
