/*
 * Device error codes, each paired with a Description text; errNONE is zero and every other code is
 * a distinct value no larger than 0xD2.
 */
using System.ComponentModel;

namespace VelleNix.DeviceConfig
{
    internal enum ErrorCodes
    {
        [Description("No error")]
        errNONE = 0x00,

        [Description("Board Seqence Error")]
        errBOARDSEQUENCE = 0x19,

        [Description("Flash Type D Error")]
        errFLASHTYPED = 0x32,

        [Description("No Flash Error")]
        errNOFLASH = 0x33,

        [Description("LTC Speed Error")]
        errLTCSPEED = 0x64,

        [Description("ADC Reading Range Error")]
        errRDGRANGE = 0x7D,

        [Description("ADC Reading Mismatch Error")]
        errADCRDGMISMATCH = 0x82,

        [Description("ADC Not Present Error")]
        errADCNOTPRESENT = 0x96,

        /// <summary>
        /// Declared after 0x96 although its value is lower, so member order here does not follow
        /// numeric order.
        /// </summary>
        [Description("ADC Timeout Error")]
        errADCTIMEOUT = 0x8c,

        [Description("No RTC")]
        errNORTC = 0xaf,

        [Description("EEPROM Failure")]
        errEEPROMFAIL = 0xB4,

        [Description("Wrong Display Version")]
        errDISPLAYWRONGVERSION = 0xBE,

        [Description("Port Expander 1 Failure")]
        errPORTEXPANDER1 = 0xC8,

        [Description("Port Expander 2 Failure")]
        errPORTEXPANDER2 = 0xC9,

        [Description("Additional Board Present")]
        errADDITIONALBOARD = 0xCD,

        [Description("Board Not Present")]
        errBOARDNOTPRESENT = 0xD2,

        /// <summary>
        /// ERROR_IO_DEVICE (Trap Conflict or Opcode Trap)
        /// </summary>
        [Description("Trap Conflict")]
        errTRAPCONFLICTRESET = 0x14,

        /// <summary>
        /// Like errTRAPCONFLICTRESET above, this code is below every board and ADC code yet listed
        /// last; a value not listed here still casts to the enum but has no name or description.
        /// </summary>
        [Description("Opcode Trap Error")]
        errIOPUWR = 0x0f
    }
}
