/*
 * Extends the BTemp device for models with an LCD. Status translation also reads the display unit
 * from the configuration, and the bootloader is the LCD variant. ToggleLcdUnit switches the unit
 * by sending a toggle command, then re-reads the configuration until the flag matches.
 */
using System;
using VelleNix.Configuration;
using MTCommon.Extensions;
using System.Drawing;

namespace VelleNix.Definitions.SeriesBTemp
{
    internal abstract class SeriesBTTempLcdDevice : SeriesBTempDevice
    {
        #region Protected Methods

        protected override void TranslateStatusFlags()
        {
            base.TranslateStatusFlags();

            byte[] b = new byte[4];
            Array.Copy(Configuration, 0, b, 0, 4);
            StatusFlags.BTempButtonsBlocked = b.BitTest(13);
            // Bit 14 of the first four configuration bytes selects the unit: a set bit gives enum
            // value 1 and a clear bit gives 0.
            StatusFlags.BTempLcdUnit = (BTempLcdUnit)(b.BitTest(14) ? 1 : 0);
        }

        internal override Bootloader Bootloader
        {
            get
            {
                return new BootloaderBTempLcd(Stream);
            }
        }

        internal void ToggleLcdUnit(BTempLcdUnit btsBTempLcdUnit)
        {
            if (StatusFlags.BTempLcdUnit == btsBTempLcdUnit)
            {
                return;
            }

            // Up to three attempts are made; if COMConnected is false on every pass, nothing is
            // sent and the TimeoutException below is thrown.
            for (int i = 0; i < 3; i++)
            {
                if (COMConnected)
                {
                    Stream?.SendCommandCollectResponse(CommandSet.CommandNoResponse(COMCommand.BTLCDToggleLCDUnit));
                    UpdateConfiguration();

                    if (StatusFlags.BTempLcdUnit == btsBTempLcdUnit)
                    {
                        return;
                    }
                }
            }

            throw new TimeoutException(string.Format(Properties.ExceptionsRes.UnableToWriteParameterFormat, ToString()));
        }

        protected override void InitializeIcon()
        {
            this.Icon = Properties.Resources.BTemp_LCD;
        }
        #endregion Protected Methods
    }
}
