/*
 * Builds the concrete Device subclass for a logger from its reported model, firmware revision,
 * subtype and connection, and throws when it cannot handle the combination. GetNewLogger switches
 * on ModelInfo.Model. Inside some cases, Revision.Letter, Revision.Major, Subtype bits or the
 * provider's runtime type choose between classes or reject the device. Many cases also adjust the
 * ConfigurationLength of the passed command set, and a few replace the command set with a
 * CommandUltrashock or CommandNoDelay instance. Some models share one class and differ only in the
 * Name set afterwards. Once a device exists, its StreamProvider and CommandSet are attached,
 * DeviceConnectedBlinkLEDs is called with the same provider, and the device is returned.
 */
using VelleNix.Communications;
using VelleNix.Definitions;
using VelleNix.Definitions.Series101AR;
using VelleNix.Definitions.Series1000;
using VelleNix.Definitions.SeriesBTemp;
using VelleNix.Properties;
using MTCommon.Extensions;
using System;
using VelleNix.Helpers;

namespace VelleNix
{
    /// <summary>
    /// Device abstract base class
    /// </summary>
	public abstract partial class Device : NotifyPropertyChangedBase, IDisposable, IEquatable<Device>
    {
        /// <summary>
        /// Constructor creates a new Logger
        /// </summary>
        /// <param name="ModelInfo">Logger information</param>
        /// <param name="provider">Logger communications interface</param>
        /// <param name="CommandSet">Logger command set</param>
        /// <returns>New Logger</returns>
        internal static Device GetNewLogger(ModelInformation ModelInfo, ICOMStreamProvider provider, Command CommandSet)
        {
            // This starts as null, but each case below either assigns a device or throws, and the
            // default case throws, so device is set when the code after the switch runs. ModelInfo
            // is dereferenced straight away. CommandSet is dereferenced only in the cases that set
            // ConfigurationLength, so those models need a non-null command set.
            Device device = null;
            // The model value alone picks the case. Within a case, the revision letter, the
            // revision major number, Subtype bits or the provider type may then choose a different
            // class or throw DeviceRevisionNotSupportedException.
            switch (ModelInfo.Model)
            {
                // Plain cases like this one only construct the class. The command set goes on as
                // passed, including whatever ConfigurationLength it already holds.
                case DeviceModel.Temp100:
                    device = new Temp100(ModelInfo);
                    break;
                case DeviceModel.Temp101:
                    device = new Temp101(ModelInfo);
                    break;
                case DeviceModel.RHTemp101:
                    device = new RHTemp101(ModelInfo);
                    break;
                case DeviceModel.TC4000:
                    device = new TC4000(ModelInfo);
                    break;
                case DeviceModel.Volt101:
                    device = new Volt101(ModelInfo);
                    break;
                case DeviceModel.Process101:
                    device = new Process101(ModelInfo);
                    break;
                case DeviceModel.Pulse101:
                    device = new Pulse101(ModelInfo);
                    break;
                case DeviceModel.PRHTemp101:
                    // For PRHTemp101, only firmware that reports no revision letter is rejected.
                    // Any other letter passes and reaches the constructor.
                    if (ModelInfo.Revision.Letter == RevisionLetter.None)
                    {
                        // The message fills the resource format with the model's description text
                        // and the revision's string form, and ModelInfo travels inside the
                        // exception. Every revision rejection below uses this same construction.
                        // Throwing here leaves the method before any device is created or wired
                        // up.
                        throw new DeviceRevisionNotSupportedException(string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    }
                    device = new PRHTemp101(ModelInfo);
                    break;
                case DeviceModel.pHTemp101:
                    device = new pHTemp101(ModelInfo);
                    break;
                case DeviceModel.RTDTemp101:
                    device = new RTDTemp101(ModelInfo);
                    break;
                case DeviceModel.Event101:
                    // Event101 applies the same rule as PRHTemp101: it refuses only the None
                    // revision letter.
                    if (ModelInfo.Revision.Letter == RevisionLetter.None)
                    {
                        throw new DeviceRevisionNotSupportedException(string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    }
                    device = new Event101(ModelInfo);
                    break;
                case DeviceModel.State101:
                    // State101 also rejects only the None revision letter.
                    if (ModelInfo.Revision.Letter == RevisionLetter.None)
                    {
                        throw new DeviceRevisionNotSupportedException(string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    }
                    device = new State101(ModelInfo);
                    break;
                case DeviceModel.CryoTemp:
                    // CryoTemp refuses the None letter. After that check it differs from most
                    // 101-series cases by also changing the command set's length.
                    if (ModelInfo.Revision.Letter == RevisionLetter.None)
                    {
                        throw new DeviceRevisionNotSupportedException(string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    }
                    device = new CryoTemp(ModelInfo);
                    // This value is stored on the command set, not the device, and reaches the
                    // device through the assignment after the switch. It is set only after the
                    // constructor has run without throwing.
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.Temp1000:
                    device = new Temp1000(ModelInfo);
                    break;
                case DeviceModel.Temp1000IS:
                    device = new Temp1000IS(ModelInfo);
                    break;
                case DeviceModel.RHTemp1000:
                    device = new RHTemp1000(ModelInfo);
                    break;
                case DeviceModel.RHTemp1000IS:
                    device = new RHTemp1000IS(ModelInfo);
                    break;
                case DeviceModel.PRTemp1000:
                    // This check is stricter than the None checks above. Any revision letter other
                    // than C, None included, is rejected, so only one revision letter is accepted.
                    if (ModelInfo.Revision.Letter != RevisionLetter.C)
                    {
                        throw new DeviceRevisionNotSupportedException(string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    }
                    device = new PRTemp1000(ModelInfo);
                    break;
                case DeviceModel.PRTemp1000IS:
                    // PRTemp1000IS uses the same rule as PRTemp1000: it accepts revision letter C
                    // and nothing else.
                    if (ModelInfo.Revision.Letter != RevisionLetter.C)
                    {
                        throw new DeviceRevisionNotSupportedException(string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    }
                    device = new PRTemp1000IS(ModelInfo);
                    break;
                case DeviceModel.SergeantTemp:
                    // Two separate conditions reject the device: the None letter, or any of bits 5
                    // to 7 of Subtype set (mask 0xE0). Example: Subtype 0x05 gives 0x05 & 0xE0 = 0
                    // and passes, while 0x25 gives 0x20 and throws. Bits above 7 are not covered
                    // by the mask, so they do not affect the result.
                    if (ModelInfo.Revision.Letter == RevisionLetter.None || (ModelInfo.Subtype & 0xE0) != 0)
                    {
                        throw new DeviceRevisionNotSupportedException(string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    }
                    // SergeantTemp has no class of its own. It is built as a TempRetriever, and
                    // the plain assignment then replaces whatever Name the constructor set.
                    device = new TempRetriever(ModelInfo);
                    device.Name = "SergeantTemp";
                    break;
                case DeviceModel.TempRetriever:
                    // TempRetriever checks only the revision letter. Unlike SergeantTemp, it puts
                    // no condition on Subtype.
                    if (ModelInfo.Revision.Letter == RevisionLetter.None)
                    {
                        throw new DeviceRevisionNotSupportedException(string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    }
                    device = new TempRetriever(ModelInfo);
                    break;
                case DeviceModel.Level1000:
                    // Level1000 must report revision letter B exactly. Any other letter throws
                    // before Subtype is examined.
                    if (ModelInfo.Revision.Letter != RevisionLetter.B)
                    {
                        throw new DeviceRevisionNotSupportedException(string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    }
                    // The cast to byte keeps only bits 0 to 7 of Subtype for BitTest(0). The test
                    // chooses between Level2000 and Level1000, which share one model value and one
                    // revision rule.
                    if (((byte)ModelInfo.Subtype).BitTest(0))
                    {
                        device = new Level2000(ModelInfo);
                    }
                    else
                    {
                        device = new Level1000(ModelInfo);
                    }
                    break;
                case DeviceModel.TCTemp1000:
                    device = new TCTemp1000(ModelInfo);
                    break;
                case DeviceModel.Temp1000P:
                    // Temp1000P, like Level1000, accepts revision letter B only.
                    if (ModelInfo.Revision.Letter != RevisionLetter.B)
                    {
                        throw new DeviceRevisionNotSupportedException(string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    }
                    device = new Temp1000P(ModelInfo);
                    break;
                case DeviceModel.PRTemp1000P:
                    device = new PRTemp1000P(ModelInfo);
                    break;
                case DeviceModel.Temp1000S:
                    device = new Temp1000S(ModelInfo);
                    break;
                case DeviceModel.Temp1000FP:
                    // Temp1000FP reuses the Temp1000S class. Its Name is replaced outright rather
                    // than extended.
                    device = new Temp1000S(ModelInfo);
                    device.Name = "Temp1000FP";
                    break;
                case DeviceModel.Temp110:
                    device = new Temp110(ModelInfo);
                    break;
                case DeviceModel.RHTemp110:
                    device = new RHTemp110(ModelInfo);
                    break;
                case DeviceModel.PRTemp110:
                    // PRTemp110 and PRHTemp110 are the only 110-series models here with a revision
                    // check, and that check rejects only the None letter.
                    if (ModelInfo.Revision.Letter == RevisionLetter.None)
                    {
                        throw new DeviceRevisionNotSupportedException(string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    }
                    device = new PRTemp110(ModelInfo);
                    break;
                case DeviceModel.PRHTemp110:
                    if (ModelInfo.Revision.Letter == RevisionLetter.None)
                    {
                        throw new DeviceRevisionNotSupportedException(string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    }
                    device = new PRHTemp110(ModelInfo);
                    break;
                case DeviceModel.TC110:
                    device = new TC110(ModelInfo);
                    break;
                case DeviceModel.RTDTemp110:
                    device = new RTDTemp110(ModelInfo);
                    break;
                case DeviceModel.Volt110:
                    device = new Volt110(ModelInfo);
                    break;
                case DeviceModel.Process110:
                    device = new Process110(ModelInfo);
                    break;
                case DeviceModel.Bridge110:
                    device = new Bridge110(ModelInfo);
                    break;
                case DeviceModel.Pulse110:
                    device = new Pulse110(ModelInfo);
                    break;
                case DeviceModel.Event110:
                    device = new Event110(ModelInfo);
                    break;
                case DeviceModel.State110:
                    device = new State110(ModelInfo);
                    break;
                case DeviceModel.PRTC110:
                    device = new PRTC110(ModelInfo);
                    // PRTC110 and PRTC210 get a ConfigurationLength of 128. The other 110-series
                    // models keep the length of the command set as passed.
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.PRTC210:
                    device = new PRTC210(ModelInfo);
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.QuadVolt:
                    device = new QuadVolt(ModelInfo);
                    break;
                case DeviceModel.OctVolt:
                    device = new OctVolt(ModelInfo);
                    break;
                case DeviceModel.QuadProcess:
                    device = new QuadProcess(ModelInfo);
                    break;
                case DeviceModel.OctProcess:
                    device = new OctProcess(ModelInfo);
                    break;
                case DeviceModel.QuadRTD:
                    device = new QuadRTD(ModelInfo);
                    break;
                case DeviceModel.OctRTD:
                    device = new OctRTD(ModelInfo);
                    break;
                case DeviceModel.QuadState:
                    device = new QuadState(ModelInfo);
                    break;
                case DeviceModel.OctState:
                    device = new OctState(ModelInfo);
                    break;
                case DeviceModel.Shock101:
                    // Shock101 requires revision letter B. It then gets a ConfigurationLength of
                    // 128, set after construction.
                    if (ModelInfo.Revision.Letter != RevisionLetter.B)
                    {
                        throw new DeviceRevisionNotSupportedException(string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    }
                    device = new Shock101(ModelInfo);
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.Shock101EB:
                    if (ModelInfo.Revision.Letter != RevisionLetter.B)
                    {
                        throw new DeviceRevisionNotSupportedException(string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    }
                    device = new Shock101(ModelInfo);
                    // The wired variant uses the same class and the same letter-B rule as
                    // Shock101. The += appends the suffix to the Name produced by the constructor,
                    // so the result is the constructor's name followed by " (Wired)".
                    device.Name += " (Wired)";
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.UltraShock:
                    // UltraShock is looser than Shock101: any revision letter except None is
                    // accepted. Its wired variant below follows the same pattern as Shock101EB.
                    if (ModelInfo.Revision.Letter == RevisionLetter.None)
                    {
                        throw new DeviceRevisionNotSupportedException(string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    }
                    device = new UltraShock(ModelInfo);
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.UltraShockEB:
                    if (ModelInfo.Revision.Letter == RevisionLetter.None)
                    {
                        throw new DeviceRevisionNotSupportedException(string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    }
                    device = new UltraShock(ModelInfo);
                    device.Name += " (Wired)";
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.MicroTemp:
                    device = new MicroTemp(ModelInfo);
                    break;
                case DeviceModel.MicroRHTemp:
                    device = new MicroRHTemp(ModelInfo);
                    break;
                case DeviceModel.LyoTemp:
                    device = new LyoTemp(ModelInfo);
                    // LyoTemp gets a ConfigurationLength of 128 without any revision check.
                    // LyoTempR3 further down keeps the passed length.
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.PRTrans1000:
                    device = new PRTrans1000(ModelInfo);
                    break;
                case DeviceModel.PRTrans1000IS:
					device = new PRTrans1000IS(ModelInfo);
					break;
				case DeviceModel.TransiTempEC:
					device = new TransiTempEC(ModelInfo);
					break;
				case DeviceModel.RHSergeantTemp:
					// This uses the same two rejection conditions as SergeantTemp: the None
					// letter, or any bit in 0xE0 set in Subtype. The else branch runs only when
					// both checks pass.
					if (ModelInfo.Revision.Letter == RevisionLetter.None || (ModelInfo.Subtype & 0xE0) != 0)
					{
						throw new DeviceRevisionNotSupportedException(string.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
					}
					else
					{
						device = new TempRetrieverRH(ModelInfo);
						device.Name = "RHSergeantTemp";
					}
					break;
				case DeviceModel.TempRetrieverRH:
					// TempRetrieverRH itself has no checks. TempRetriever, by contrast, rejects
					// the None letter.
					device = new TempRetrieverRH(ModelInfo);
					break;
                case DeviceModel.HiTemp150:
                    device = new HiTemp150(ModelInfo);
                    break;
                case DeviceModel.HiTemp150FP:
                    device = new HiTemp150(ModelInfo);
					// The FP variant shares the HiTemp150 class, and its Name is the constructor's
					// name with the probe suffix appended.
					device.Name += " (with Ext. Probe)";
                    break;
                case DeviceModel.EVVIRIO:
                    device = new EVVIRIO(ModelInfo);
                    // EVVIRIO, EVVIRIORH and both TransiTempII models get a ConfigurationLength of
                    // 128 and have no revision check.
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.EVVIRIORH:
                    device = new EVVIRIORH(ModelInfo);
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.TransiTempII:
                    device = new TransiTempII(ModelInfo);
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.TransiTempIIRH:
                    device = new TransiTempIIRH(ModelInfo);
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.Bridge120:
                    device = new Bridge120(ModelInfo);
                    break;
                case DeviceModel.TC110XM:
                    device = new TC110XM(ModelInfo);
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.TSR101:
                    device = new TSR101(ModelInfo);
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.TSR101EB:
                    device = new TSR101(ModelInfo);
                    device.Name += " (Wired)";
                    // TSR101EB follows the Shock101EB pattern: same class as TSR101, " (Wired)"
                    // appended, and a length of 128, but no revision check.
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.RHTemp2000:
                    device = new RHTemp2000(ModelInfo);
                    break;
                case DeviceModel.PRHTemp2000:
                    device = new PRHTemp2000(ModelInfo);
                    break;
                case DeviceModel.TCTemp2000:
                    device = new TCTemp2000(ModelInfo);
                    break;
                case DeviceModel.RTDTemp2000:
                    device = new RTDTemp2000(ModelInfo);
                    break;
                case DeviceModel.PR2000:
                    device = new PR2000(ModelInfo);
                    break;
                case DeviceModel.pHTemp2000:
                    device = new pHTemp2000(ModelInfo);
                    break;
                case DeviceModel.QuadTemp2000:
                    device = new QuadTemp2000(ModelInfo);
                    break;
                case DeviceModel.QuadTCTemp2000V2:
                    // The enum value carries TC in its name but maps to QuadTemp2000V2.
                    // OctTCTemp2000V2 below likewise maps to OctTemp2000V2.
                    device = new QuadTemp2000V2(ModelInfo);
                    break;
                case DeviceModel.OctTemp2000:
                    // Shifting right by 24 and casting to byte keeps bits 24 to 31 of Subtype, and
                    // BitTest(6) on that byte picks CTL2000 or OctTemp2000. Example: Subtype
                    // 0x00000040 becomes byte 0x00 after the shift, so low-byte bits never reach
                    // this test.
                    if (((byte)(ModelInfo.Subtype >> 24)).BitTest(6))
                    {
                        device = new CTL2000(ModelInfo);
                    }
                    else
                    {
                        device = new OctTemp2000(ModelInfo);
                    }
                    break;
                case DeviceModel.OctTCTemp2000V2:
                    device = new OctTemp2000V2(ModelInfo);
                    break;
                case DeviceModel.TCTempX4:
                    device = new TCTempX4(ModelInfo);
                    // The X4 to X16 families (TCTemp, Volt, RTDTemp, Current) all get 1024, the
                    // largest ConfigurationLength in this method. The Quad and Oct 2000 models in
                    // between keep the passed value.
                    CommandSet.ConfigurationLength = 1024;
                    break;
                case DeviceModel.TCTempX8:
                    device = new TCTempX8(ModelInfo);
                    CommandSet.ConfigurationLength = 1024;
                    break;
                case DeviceModel.TCTempX12:
                    device = new TCTempX12(ModelInfo);
                    CommandSet.ConfigurationLength = 1024;
                    break;
                case DeviceModel.TCTempX16:
                    device = new TCTempX16(ModelInfo);
                    CommandSet.ConfigurationLength = 1024;
                    break;
                case DeviceModel.QuadVolt2000:
                    device = new QuadVolt2000(ModelInfo);
                    break;
                case DeviceModel.OctVolt2000:
                    device = new OctVolt2000(ModelInfo);
                    break;
                case DeviceModel.VoltX4:
                    device = new VoltX4(ModelInfo);
                    CommandSet.ConfigurationLength = 1024;
                    break;
                case DeviceModel.VoltX8:
                    device = new VoltX8(ModelInfo);
                    CommandSet.ConfigurationLength = 1024;
                    break;
                case DeviceModel.VoltX12:
                    device = new VoltX12(ModelInfo);
                    CommandSet.ConfigurationLength = 1024;
                    break;
                case DeviceModel.VoltX16:
                    device = new VoltX16(ModelInfo);
                    CommandSet.ConfigurationLength = 1024;
                    break;
                case DeviceModel.QuadRTD2000:
                    device = new QuadRTD2000(ModelInfo);
                    break;
                case DeviceModel.OctRTD2000:
                    device = new OctRTD2000(ModelInfo);
                    break;
                case DeviceModel.RTDTempX4:
                    device = new RTDTempX4(ModelInfo);
                    CommandSet.ConfigurationLength = 1024;
                    break;
                case DeviceModel.RTDTempX8:
                    device = new RTDTempX8(ModelInfo);
                    CommandSet.ConfigurationLength = 1024;
                    break;
                case DeviceModel.RTDTempX12:
                    device = new RTDTempX12(ModelInfo);
                    CommandSet.ConfigurationLength = 1024;
                    break;
                case DeviceModel.RTDTempX16:
                    device = new RTDTempX16(ModelInfo);
                    CommandSet.ConfigurationLength = 1024;
                    break;
                case DeviceModel.QuadProcess2000:
                    device = new QuadProcess2000(ModelInfo);
                    break;
                case DeviceModel.OctProcess2000:
                    device = new OctProcess2000(ModelInfo);
                    break;
                case DeviceModel.CurrentX4:
                    device = new CurrentX4(ModelInfo);
                    CommandSet.ConfigurationLength = 1024;
                    break;
                case DeviceModel.CurrentX8:
                    device = new CurrentX8(ModelInfo);
                    CommandSet.ConfigurationLength = 1024;
                    break;
                case DeviceModel.CurrentX12:
                    device = new CurrentX12(ModelInfo);
                    CommandSet.ConfigurationLength = 1024;
                    break;
                case DeviceModel.CurrentX16:
                    device = new CurrentX16(ModelInfo);
                    CommandSet.ConfigurationLength = 1024;
                    break;
                case DeviceModel.RTDTemp101A:					
					// The 101A cases branch on Revision.Major, not the letter, with a strict
					// greater-than. Example: Major 4 is above 3, so the A22 class is built and the
					// command set length is left as passed; Major 3 builds RTDTemp101A and sets
					// 256.
					if (ModelInfo.Revision.Major > 3)
					{
						device = new RTDTemp101A22(ModelInfo);
					}
					else
					{
						device = new RTDTemp101A(ModelInfo);
						CommandSet.ConfigurationLength = 256; // Hardware limitation
					}
					break;
                case DeviceModel.TC101A:
                    if (ModelInfo.Revision.Major > 3)
                    {
                        device = new TC101A22(ModelInfo);
                    }
                    else
                    {
                        device = new TC101A(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.SgTempV7:
					// SgTempV7 always gets 256. It has no revision branch.
					device = new SgTempV7(ModelInfo);
					CommandSet.ConfigurationLength = 256; // Hardware limitation
					break;
				case DeviceModel.Temp101A:
                    if (ModelInfo.Revision.Major > 3)
                    {
                        device = new Temp101A22(ModelInfo);
                    }
                    else
                    {
                        device = new Temp101A(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.RHTemp101A:
                    // There are three tiers. Major 5 or above builds RHTemp101A22, and the inner
                    // break leaves the switch before the shared length line, so this class keeps
                    // the passed length. Example: Major 5 goes to A22; Major 4 fails the first
                    // test (4 > 4 is false), passes 4 > 3, and builds RHTemp101A_r4; Major 3 or
                    // lower builds RHTemp101A.
                    if (ModelInfo.Revision.Major > 4)
                    {
                        device = new RHTemp101A22(ModelInfo);
                        break;
                    }
                    else if (ModelInfo.Revision.Major > 3)
                    {
                        device = new RHTemp101A_r4(ModelInfo);
                    }
                    else
                    {
                        device = new RHTemp101A(ModelInfo);
                    }
                    // Only the _r4 and base branches reach this line, so both get 256 while the
                    // A22 branch does not.
                    CommandSet.ConfigurationLength = 256; // Hardware limitation
                    break;
                case DeviceModel.Volt101A:
                    if (ModelInfo.Revision.Major > 3)
                    {
                        device = new Volt101A22(ModelInfo);
                    }
                    else
                    {
                        device = new Volt101A(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.Process101A:
                    if (ModelInfo.Revision.Major > 3)
                    {
                        device = new Process101A22(ModelInfo);
                    }
                    else
                    {
                        device = new Process101A(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.Bridge101A:
                    if (ModelInfo.Revision.Major > 3)
                    {
                        device = new Bridge101A22(ModelInfo);
                    }
                    else
                    {
                        device = new Bridge101A(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.Pulse101A:
                    if (ModelInfo.Revision.Major > 3)
                    {
                        device = new Pulse101A22(ModelInfo);
                    }
                    else
                    {
                        // Subtype matters only for Major 3 or below. Bit 0 of its low byte chooses
                        // Wind101A or Pulse101A, and both get 256. The Pulse101A22 branch ignores
                        // Subtype.
                        if (((byte)ModelInfo.Subtype).BitTest(0))
                        {
                            device = new Wind101A(ModelInfo);
                        }
                        else
                        {
                            device = new Pulse101A(ModelInfo);
                        }
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.Event101A:
                    if (ModelInfo.Revision.Major > 3)
                    {
                        device = new Event101A22(ModelInfo);
                    }
                    else
                    {
                        device = new Event101A(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.State101A:
                    if (ModelInfo.Revision.Major > 3)
                    {
                        device = new State101A22(ModelInfo);
                    }
                    else
                    {
                        device = new State101A(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.HiTemp140:
                    // HiTemp140 uses a threshold of 8. Example: Major 9 builds HiTemp140R2 with
                    // the length left as passed; Major 8 builds HT140 and sets 256.
                    if (ModelInfo.Revision.Major > 8)
                    {
                        device = new HiTemp140R2(ModelInfo);
                    }
                    else
                    {
                        device = new HT140(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.PR140:
                    // PR140 switches at a threshold of 5: Major 6 or above builds the R2 class.
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new PR140R2(ModelInfo);
                    }
                    else
                    {
                        device = new PR140(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
				case DeviceModel.OT1000R2:
					// OT1000R2 always gets 256, whatever its revision.
					device = new OT1000_R2(ModelInfo);
					CommandSet.ConfigurationLength = 256; // Hardware limitation
					break;
				case DeviceModel.PRHTemp101A:
                    // PRHTemp101A switches above 4, not above 3 as most 101A models do. Example:
                    // Major 4 still builds PRHTemp101A with 256, and Major 5 builds the A22 class.
                    if (ModelInfo.Revision.Major > 4)
                    {
                        device = new PRHTemp101A22(ModelInfo);
                    }
                    else
                    {
                        device = new PRHTemp101A(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.Temp1001:
                    // The Temp1001 pair switches above 4. Example: Major 5 builds Temp1001R2, and
                    // Major 4 builds Temp1001 with 256.
                    if (ModelInfo.Revision.Major > 4)
                    {
                        device = new Temp1001R2(ModelInfo);
                    }
                    else
                    {
                        device = new Temp1001(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.Temp1001IS:
                    if (ModelInfo.Revision.Major > 4)
                    {
                        device = new Temp1001ISR2(ModelInfo);
                    }
                    else
                    {
                        device = new Temp1001IS(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.Temp1000Ex:
                    // Temp1000Ex reuses the Temp1001IS classes with the same threshold of 4. The
                    // rename after the if/else applies to both branches.
                    if (ModelInfo.Revision.Major > 4)
                    {
                        device = new Temp1001ISR2(ModelInfo);
                    }
                    else
                    {
                        device = new Temp1001IS(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    // The plain assignment replaces the constructor's name. This happens for the
                    // R2 class and the older class alike.
                    device.Name = "Temp1001iS";
                    break;
                case DeviceModel.RHTemp1001:
                    // The RHTemp1001 family, including RHTemp1000Ex, switches above 5. Example:
                    // Major 6 builds the R2 class, and Major 5 builds the older class with 256.
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new RHTemp1001R2(ModelInfo);
                    }
                    else
                    {
                        device = new RHTemp1001(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.RHTemp1001IS:
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new RHTemp1001ISR2(ModelInfo);
                    }
                    else
                    {
                        device = new RHTemp1001IS(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.RHTemp1000Ex:
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new RHTemp1001ISR2(ModelInfo);
                    }
                    else
                    {
                        device = new RHTemp1001IS(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    // As with Temp1000Ex, the rename runs after either branch. It overrides the
                    // name set by the shared RHTemp1001IS classes.
                    device.Name = "RHTemp1001iS";
                    break;
                case DeviceModel.LCS140:
                    // LCS140 uses a threshold of 5, like RHTemp1001.
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new LCS140R2(ModelInfo);
                    }
                    else
                    {
                        device = new LCS140(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.PRTemp1001:
                    // The PRTemp1001 models have no revision branch and no length change.
                    device = new PRTemp1001(ModelInfo);
                    break;
                case DeviceModel.PRTemp1001IS:
                    device = new PRTemp1001IS(ModelInfo);
                    break;
                case DeviceModel.PRTemp1001Ex:
                    device = new PRTemp1001(ModelInfo);
                    // PRTemp1001Ex is a PRTemp1001 whose Name gets "iS" appended with no
                    // separating space.
                    device.Name += "iS";
                    break;
                case DeviceModel.MicroRHTempR3:
                    device = new MicroRHTempR3(ModelInfo);
                    break;
                case DeviceModel.MicroTempR4:
                    device = new MicroTempR4(ModelInfo);
                    break;
                case DeviceModel.HiTemp140_FP:
                    // HiTemp140_FP, ThermoVault excepted, and the HiTemp140X2, FR and PRTemp140
                    // cases below all switch above Major 5. In each, only the older class gets
                    // 256.
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new HiTemp140FPR2(ModelInfo);
                    }
                    else
                    {
                        device = new HiTemp140_FP(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.ThermoVault140PT1:
					// ThermoVault140PT1 always gets 256 and has no R2 class.
					device = new ThermoVault140PT1(ModelInfo);
					CommandSet.ConfigurationLength = 256; // Hardware limitation
					break;
				case DeviceModel.HiTemp140X2_TD_PT:
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new HiTemp140X2_TD_PTR2(ModelInfo);
                    }
                    else
                    {
                        device = new HiTemp140X2_TD_PT(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.HiTemp140X2_TD_FP:
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new HiTemp140X2_TD_FPR2(ModelInfo);
                    }
                    else
                    {
                        device = new HiTemp140X2_TD_FP(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.HiTemp140X2_FP_PT:
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new HiTemp140X2_FP_PTR2(ModelInfo);
                    }
                    else
                    {
                        device = new HiTemp140X2_FP_PT(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.HiTemp140X2_FP:
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new HiTemp140X2_FPR2(ModelInfo);
                    }
                    else
                    {
                        device = new HiTemp140X2_FP(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.HiTemp140FR:
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new HiTemp140FRR2(ModelInfo);
                    }
                    else
                    {
                        device = new HiTemp140FR(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.PRTemp140:
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new PRTemp140R2(ModelInfo);
                    }
                    else
                    {
                        device = new PRTemp140(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.HiTemp140M12:
                    // HiTemp140M12 uses a threshold of 6. Example: Major 7 builds HiTemp140M12R2,
                    // and Major 6 builds HiTemp140M12 with 256.
                    if (ModelInfo.Revision.Major > 6)
                    {
                        device = new HiTemp140M12R2(ModelInfo);
                    }
                    else
                    {
                        device = new HiTemp140M12(ModelInfo);
                        CommandSet.ConfigurationLength = 256; // Hardware limitation
                    }
                    break;
                case DeviceModel.Shock300:
                    device = new Shock300(ModelInfo);
                    // This replaces the local CommandSet with a new CommandUltrashock, and the new
                    // instance is the one attached after the switch. The command set passed in is
                    // set aside for this model. ConfigurationLength is not set here, so the new
                    // object keeps its own starting value.
                    CommandSet = new CommandUltrashock();
                    break;
                case DeviceModel.UltraShockR3:
                    device = new UltraShockR3(ModelInfo);
                    // UltraShockR3 gets the same CommandUltrashock replacement as Shock300. The
                    // older UltraShock keeps the passed command set and sets it to 128.
                    CommandSet = new CommandUltrashock();
                    break;
                case DeviceModel.RFC1000:
					// RFC1000 and LoRaModule only construct their classes and leave the command
					// set untouched.
					device = new RFC1000(ModelInfo);
					break;
				case DeviceModel.LoRaModule:
					device = new LoRaModule(ModelInfo);
					break;
				case DeviceModel.RFOTMiWi:
                    // This compares exact runtime types. A null provider, any other provider type,
                    // and even a subclass of MiWiManager all get the offline class; only a
                    // provider whose type is MiWiManager itself gets the online class. The ||
                    // short-circuits, so GetType is never called on null.
                    if (provider == null || provider.GetType() != typeof(MiWiManager))
                    {
                        device = new RFOTOffline(ModelInfo);
                    }
                    else
                    {
                        device = new RFOTMiWi(ModelInfo);
                    }

                    // This sits after the if/else, so both the online and the offline class get
                    // 256.
                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.RFOTR2:
                    // RFOTR2 follows the same exact-type provider rule. So do Therm_A_Lert and the
                    // W-prefixed wireless cases below, and each sets 256 for both variants.
                    if (provider == null || provider.GetType() != typeof(MiWiManager))
                    {
                        device = new RFOTR2Offline(ModelInfo);
                    }
                    else
                    {
                        device = new RFOTR2(ModelInfo);
                    }

                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.Therm_A_Lert:
                    if (provider == null || provider.GetType() != typeof(MiWiManager))
                    {
                        device = new ThermALertOffline(ModelInfo);
                    }
                    else
                    {
                        device = new Therm_A_Lert(ModelInfo);
                    }

                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.Therm_A_LertRH:
                    if (provider == null || provider.GetType() != typeof(MiWiManager))
                    {
                        device = new ThermALertRHOffline(ModelInfo);
                    }
                    else
                    {
                        device = new Therm_A_LertRH(ModelInfo);
                    }

                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.WTemp:
                    // WTemp, WTC, WRHTemp, WRTDTemp, WVolt, WPulse, WProcess and WPRH each pair an
                    // online class with an Offline class. They differ only in which pair they
                    // build.
                    if (provider == null || provider.GetType() != typeof(MiWiManager))
                    {
                        device = new WTempOffline(ModelInfo);
                    }
                    else
                    {
                        device = new WTemp(ModelInfo);
                    }
                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.WTC:
                    if (provider == null || provider.GetType() != typeof(MiWiManager))
                    {
                        device = new WTCOffline(ModelInfo);
                    }
                    else
                    {
                        device = new WTC(ModelInfo);
                    }
                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.WRHTemp:
                    if (provider == null || provider.GetType() != typeof(MiWiManager))
                    {
                        device = new WRHTempOffline(ModelInfo);
                    }
                    else
                    {
                        device = new WRHTemp(ModelInfo);
                    }
                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.WRTDTemp:
                    if (provider == null || provider.GetType() != typeof(MiWiManager))
                    {
                        device = new WRTDTempOffline(ModelInfo);
                    }
                    else
                    {
                        device = new WRTDTemp(ModelInfo);
                    }
                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.WVolt:
                    if (provider == null || provider.GetType() != typeof(MiWiManager))
                    {
                        device = new WVoltOffline(ModelInfo);
                    }
                    else
                    {
                        device = new WVolt(ModelInfo);
                    }
                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.WPulse:
                    if (provider == null || provider.GetType() != typeof(MiWiManager))
                    {
                        device = new WPulseOffline(ModelInfo);
                    }
                    else
                    {
                        device = new WPulse(ModelInfo);
                    }
                    CommandSet.ConfigurationLength = 256;
                    break;
                case DeviceModel.WProcess:
                    if (provider == null || provider.GetType() != typeof(MiWiManager))
                    {
                        device = new WProcessOffline(ModelInfo);
                    }
                    else
                    {
                        device = new WProcess(ModelInfo);
                    }
                    CommandSet.ConfigurationLength = 256;
                    break;
                case DeviceModel.WPRH:
                    if (provider == null || provider.GetType() != typeof(MiWiManager))
                    {
                        device = new WPRHTempOffline(ModelInfo);
                    }
                    else
                    {
                        device = new WPRHTemp(ModelInfo);
                    }
                    CommandSet.ConfigurationLength = 256;
                    break;
                case DeviceModel.WCO2:
                    if (provider == null || provider.GetType() != typeof(MiWiManager))
                    {
                        // The WCO2 model maps to the WCO2RHTemp pair of classes.
                        device = new WCO2RHTempOffline(ModelInfo);
                    }
                    else
                    {
                        device = new WCO2RHTemp(ModelInfo);
                    }
                    CommandSet.ConfigurationLength = 256;
                    break;
                case DeviceModel.VFC2000:
                    device = new VFC2000(ModelInfo);
                    // VFC2000 gets 256 unconditionally and does not depend on the provider.
                    CommandSet.ConfigurationLength = 256; // Hardware limitation
                    break;
                case DeviceModel.BTemp:
                    device = new BTemp(ModelInfo);
                    // The BTemp family, including the LCD variants further down, replaces the
                    // passed command set with a new CommandNoDelay and sets no length on it.
                    CommandSet = new CommandNoDelay();
                    break;
                case DeviceModel.BTempRH:
                    device = new BTempRH(ModelInfo);
                    CommandSet = new CommandNoDelay();
                    break;
                case DeviceModel.BTempRTD:
                    device = new BTempRTD(ModelInfo);
                    CommandSet = new CommandNoDelay();
                    break;

                case DeviceModel.CryoTempR3:
					// Unlike CryoTemp, CryoTempR3 has no revision check and leaves the command set
					// length as passed.
					device = new CryoTempR3(ModelInfo);
					break;

                case DeviceModel.LyoTempR3:
                    // LyoTempR3 keeps the passed length, unlike LyoTemp, which sets 128.
                    device = new LyoTempR3(ModelInfo);
                    break;

                case DeviceModel.HiTemp140M12TC:
                    // The TC model maps straight to the M12 R2 TC class. It does not check the
                    // revision number as HiTemp140M12 does.
                    device = new HiTemp140M12R2TC(ModelInfo);
                    break;

                case DeviceModel.BTTempLCD:
                    // The three LCD models use the same CommandNoDelay replacement as BTemp,
                    // BTempRH and BTempRTD.
                    device = new BTTempLcd(ModelInfo);
                    CommandSet = new CommandNoDelay();
                    break;
                case DeviceModel.BTTempRHLCD:
                    device = new BTTempRHLcd(ModelInfo);
                    CommandSet = new CommandNoDelay();
                    break;
                case DeviceModel.BTTempRTDLCD:
                    device = new BTTempRTDLcd(ModelInfo);
                    CommandSet = new CommandNoDelay();
                    break;

                case DeviceModel.HiTemp140TC:
                    device = new HiTemp140TC(ModelInfo);
                    break;

                case DeviceModel.HiTemp140Mini:
                    device = new HiTemp140Mini(ModelInfo);
                    break;

                case DeviceModel.Light101A:
                    // Light101A has no Revision.Major branch and no length change, unlike the
                    // other 101A cases.
                    device = new Light101A(ModelInfo);
                    break;
                case DeviceModel.RF140:
                    device = new RF140(ModelInfo);
                    break;
                case DeviceModel.OctProAnalog:
                    // The provider rule is inverted here: OctProAnalog is built only when provider
                    // is null. Any provider, a MiWiManager included, causes a
                    // DeviceNotSupportedException, which is the same exception the default case
                    // throws, not the revision one.
                    if (provider != null)
                    {
                        throw new DeviceNotSupportedException(ModelInfo);
                    }
                    device = new OctProAnalog(ModelInfo);
                    break;
                case DeviceModel.DAQXP8:
                    if (provider != null)
                    {
                        throw new DeviceNotSupportedException(ModelInfo);
                    }
                    // Both DAQXP models share one class. The second constructor argument, 8 or 16,
                    // is the only difference between them, and both require a null provider.
                    device = new DAQXP(ModelInfo, 8);
                    break;
                case DeviceModel.DAQXP16:
                    if (provider != null)
                    {
                        throw new DeviceNotSupportedException(ModelInfo);
                    }
                    device = new DAQXP(ModelInfo, 16);
                    break;
                case DeviceModel.WRHTempGrow:
                    // WRHTempGrow reuses the WRHTemp online and offline pair with the usual
                    // exact-type rule. Both variants are then renamed to "WGrow" and get 256.
                    if (provider == null || provider.GetType() != typeof(MiWiManager))
                    {
                        device = new WRHTempOffline(ModelInfo);
                    }
                    else
                    {
                        device = new WRHTemp(ModelInfo);
                    }
                    device.Name = "WGrow";
                    CommandSet.ConfigurationLength = 256;
                    break;
                case DeviceModel.WCO2Grow:
                    // WCO2Grow reuses the WCO2RHTemp pair the same way, with its own replacement
                    // name and a length of 256.
                    if (provider == null || provider.GetType() != typeof(MiWiManager))
                    {
                        device = new WCO2RHTempOffline(ModelInfo);
                    }
                    else
                    {
                        device = new WCO2RHTemp(ModelInfo);
                    }
                    device.Name = "WCO2Grow";
                    CommandSet.ConfigurationLength = 256;
                    break;
                default:
                    // Any model value not listed above reaches this line. In that case no device
                    // is created, nothing is attached, and DeviceConnectedBlinkLEDs is not called.
                    throw new DeviceNotSupportedException(ModelInfo);
            }
            // This runs once for every device the switch creates, whether online, offline or
            // renamed. The provider can be null at this point, for the offline classes,
            // OctProAnalog and DAQXP.
            device.StreamProvider = provider;
            // This is either the caller's command set, possibly with its ConfigurationLength
            // changed above, or the CommandUltrashock or CommandNoDelay instance created in a
            // case.
            device.CommandSet = CommandSet;

            // This runs only after the device has been constructed and given its provider and
            // command set, because any throw in the switch skips it. It receives the provider even
            // when that is null, and it is not passed the device.
            DeviceConnectedBlinkLEDs(provider);

            // If DeviceConnectedBlinkLEDs throws, the exception propagates and the device built
            // above is never returned to the caller.
            return device;
        }
    }
}
