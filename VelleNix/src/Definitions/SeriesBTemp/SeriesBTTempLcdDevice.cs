/*
 * Extends SeriesBTempDevice for variants with an LCD. It swaps in a different bootloader and icon,
 * decodes one more status bit from the configuration, and lets callers switch the temperature unit
 * shown.
 */
using VelleNix.Configuration;
using MTCommon.Extensions;
using VelleNix.Properties;
using System;

namespace VelleNix.Definitions.SeriesBTemp
{
    abstract class SeriesBTTempLcdDevice : SeriesBTempDevice
    {
        internal SeriesBTTempLcdDevice(ModelInformation modelInformation)
            : base(modelInformation)
        {
        }

        internal override BootloaderBase Bootloader => new BootloaderBTempLcd(Stream);

        /// <summary>
        /// Returns at once if the unit already matches. Otherwise it sends the toggle command up to
        /// three times and re-checks StatusFlags after each UpdateConfiguration. It throws
        /// TimeoutException if no attempt reaches the wanted unit, or if the link is never
        /// connected.
        /// </summary>
        internal void ToggleLcdUnit(BTempLcdUnit status)
        {
            if(StatusFlags.BTempLcdUnit == status)
                return;

            for(int i = 0; i < 3; ++i)
            {
                if(COMConnected)
                {
                    Stream?.SendCommandCollectResponse(CommandSet.CommandNoResponse(COMCommand.BTEMPLCD_TOGGLE_UNIT));

                    UpdateConfiguration();

                    if(StatusFlags.BTempLcdUnit == status)
                        return;
                }
            }

            throw new TimeoutException(String.Format(ExceptionsRes.UnableToWriteParameterFormat, "BTemp LCD Unit"));
        }

        protected override void InitializeIcon()
        {
            Icon = Resources.BTemp_LCD;
        }

        protected override void TranslateStatusFlags()
        {
            base.TranslateStatusFlags();

            byte[] configuration = new byte[4];
            Array.Copy(Configuration, 0, configuration, 0, 4);

            StatusFlags.BTempButtonsBlocked = configuration.BitTest(13);
            // Bit 14 of the first four configuration bytes selects the unit: set means Celsius and
            // clear means Fahrenheit.
            StatusFlags.BTempLcdUnit = configuration.BitTest(14) ? BTempLcdUnit.Celsius : BTempLcdUnit.Fahrenheit;
        }
    }
}
