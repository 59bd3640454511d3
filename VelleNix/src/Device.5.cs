/*
 * Builds the Device subclass that matches a reported model, in one static factory method of the
 * partial Device class. The method switches on ModelInfo.Model and may branch further on the
 * firmware revision letter, the revision major number, Subtype bits or the stream provider's type;
 * it throws for unknown models and rejected revisions. Along the way it either changes
 * ConfigurationLength on the Command object it was given or swaps in a new command object. It then
 * attaches the provider and the chosen command object to the new device and calls
 * DeviceConnectedBlinkLEDs with the provider before returning. The derived constructors get only
 * ModelInfo, so anything they need from the provider or command set is only set after the switch.
 */
using System;
using System.Timers;
using VelleNix.Communications;
using VelleNix.Definitions;
using MTCommon;
using VelleNix.Properties;
using System.Xml.Serialization;
using MTCommon.Extensions;
using static VelleNix.Device;
using System.Xml.Schema;

namespace VelleNix
{
    /// <summary>
    /// Class object to communicate with any VelleNix device.
    /// </summary>
    public abstract partial class Device : NotifyPropertyChangedBase, IDisposable, IEquatable<Device>
    {
        /// <summary>
        /// Returns a new device for ModelInfo, or throws DeviceNotSupportedException or
        /// DeviceRevisionNotSupportedException. Command must be a class, because CommandUltrashock
        /// and CommandNoDelay instances are assigned to it. So setting
        /// CommandSet.ConfigurationLength changes the caller's own object. Assigning a new command
        /// object only rebinds this parameter and leaves the caller's object as it was. Since the
        /// method throws before the assignments after the switch, a failed call never sets
        /// StreamProvider or CommandSet on any device and never reaches the LED call.
        /// </summary>
        internal static Device GetNewLogger(ModelInformation ModelInfo, ICOMStreamProvider provider, Command CommandSet)
        {
            // Every case below either assigns device or throws, and the default case throws. So
            // device is never null by the time StreamProvider is set after the switch.
            Device device = null;
            // Most cases construct one class directly. The others add revision or Subtype guards,
            // alter Name, or change the command set. Cases that do not touch CommandSet leave the
            // caller's ConfigurationLength as it was passed in.
            switch (ModelInfo.Model)
            {
                #region 100 series devices
                // The plain 100-series cases construct the matching class with no revision check
                // and no change to CommandSet.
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
                    // Only revision letter A is rejected here; any other letter goes ahead. The
                    // exception message is built from the model's description and the revision
                    // string, and the exception carries ModelInfo itself.
                    if (ModelInfo.Revision.Letter == RevisionLetter.A)
                        throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    device = new PRHTemp101(ModelInfo);
                    break;
                case DeviceModel.pHTemp101:
                    device = new pHTemp101(ModelInfo);
                    break;
                case DeviceModel.RTDTemp101:
                    device = new RTDTemp101(ModelInfo);
                    break;
                case DeviceModel.Event101:
                    // Same guard as PRHTemp101: revision A throws and every other letter is
                    // accepted.
                    if (ModelInfo.Revision.Letter == RevisionLetter.A)
                        throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    device = new Event101(ModelInfo);
                    break;
                case DeviceModel.State101:
                    // Same revision-A rejection as the Event101 case above.
                    if (ModelInfo.Revision.Letter == RevisionLetter.A)
                        throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    device = new State101(ModelInfo);
                    break;
                case DeviceModel.CryoTemp:
                    // CryoTemp rejects revision A and is the only case in this region that also
                    // changes the command set's configuration length.
                    if (ModelInfo.Revision.Letter == RevisionLetter.A)
                        throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    device = new CryoTemp(ModelInfo);
                    // This writes 128 into the caller's Command object, not a copy. It stays that
                    // way after the method returns.
                    CommandSet.ConfigurationLength = 128;
                    break;

                // The 1000-series cases start here. Several of them use a whitelist, accepting one
                // revision letter, rather than rejecting only A.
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
                    // Only revision C is accepted. A device reporting A, B or any later letter
                    // throws.
                    if (ModelInfo.Revision.Letter != RevisionLetter.C)
                        throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    device = new PRTemp1000(ModelInfo);
                    break;
                case DeviceModel.PRTemp1000IS:
                    // The IS variant has the same only-C rule as PRTemp1000.
                    if (ModelInfo.Revision.Letter != RevisionLetter.C)
                        throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    device = new PRTemp1000IS(ModelInfo);
                    break;
                case DeviceModel.SergeantTemp:
                    // The device is rejected if the revision is A or if any of Subtype bits 5 to 7
                    // is set. For example, Subtype 0x25 & 0xE0 gives 0x20, which is non-zero, so
                    // it throws. Subtype 0x1F & 0xE0 gives 0, so a B revision goes ahead.
                    if ((ModelInfo.Revision.Letter == RevisionLetter.A) || ((ModelInfo.Subtype & 0xE0) != 0))
                        throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    // This model shares the TempRetriever class; only its Name differs.
                    device = new TempRetriever(ModelInfo);
                    // Name is replaced after construction, so whatever name the TempRetriever
                    // constructor set is discarded.
                    device.Name = "Sergeant Temp";
                    break;
                case DeviceModel.TempRetriever:
                    // Unlike SergeantTemp, this case checks only the revision letter and not the
                    // Subtype bits.
                    if (ModelInfo.Revision.Letter == RevisionLetter.A)
                        throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    device = new TempRetriever(ModelInfo);
                    break;
                case DeviceModel.Level1000:
                    // Subtype bit 0 picks the class. For example, Subtype 0x02 & 0x1 is 0, which
                    // gives Level1000, and Subtype 0x03 gives Level2000.
                    if ((ModelInfo.Subtype & 0x1) == 0)
                    {
                        // Both branches accept only revision B.
                        if (ModelInfo.Revision.Letter != RevisionLetter.B)
                            throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                        device = new Level1000(ModelInfo);
                    }
                    else
                    {
                        // Same only-B rule as the Level1000 branch above, so the check does not
                        // depend on bit 0.
                        if (ModelInfo.Revision.Letter != RevisionLetter.B)
                            throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                        device = new Level2000(ModelInfo);
                    }
                    break;
                // TCTemp1000 has no revision guard.
                case DeviceModel.TCTemp1000:
                    device = new TCTemp1000(ModelInfo);
                    break;
                case DeviceModel.Temp1000P:
                    // Temp1000P accepts only revision B; PRTemp1000P just below has no guard.
                    if (ModelInfo.Revision.Letter != RevisionLetter.B)
                        throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    device = new Temp1000P(ModelInfo);
                    break;
                case DeviceModel.PRTemp1000P:
                    device = new PRTemp1000P(ModelInfo);
                    break;
                case DeviceModel.Temp1000S:
                    device = new Temp1000S(ModelInfo);
                    break;
                case DeviceModel.Temp1000FP:
                    // Temp1000FP reuses the Temp1000S class and then overwrites its Name.
                    device = new Temp1000S(ModelInfo);
                    device.Name = "Temp 1000FP";
                    break;
                #endregion
                #region 110 series devices
                // The 110-series cases start here. Most have no guards; the PR variants reject
                // revision A.
                case DeviceModel.Temp110:
                    device = new Temp110(ModelInfo);
                    break;
                case DeviceModel.RHTemp110:
                    device = new RHTemp110(ModelInfo);
                    break;
                case DeviceModel.PRTemp110:
                    // Revision A throws; every other letter is accepted.
                    if (ModelInfo.Revision.Letter == RevisionLetter.A)
                        throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    device = new PRTemp110(ModelInfo);
                    break;
                case DeviceModel.PRHTemp110:
                    // Same revision-A rejection as PRTemp110.
                    if (ModelInfo.Revision.Letter == RevisionLetter.A)
                        throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    device = new PRHTemp110(ModelInfo);
                    break;
                // The TC, RTD, Volt, Process, Bridge, Pulse, Event and State 110 cases construct
                // directly with nothing else changed.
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
                    // The PRTC models set the caller's configuration length to 128.
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.PRTC210:
                    device = new PRTC210(ModelInfo);
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.Shock101:
                    // Shock101 accepts only revision B and sets the configuration length to 128.
                    if (ModelInfo.Revision.Letter != RevisionLetter.B)
                        throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    device = new Shock101(ModelInfo);
                    CommandSet.ConfigurationLength = 128;
                    break;
                // The EB model shares the Shock101 class and the same only-B rule.
                case DeviceModel.Shock101EB:
                    if (ModelInfo.Revision.Letter != RevisionLetter.B)
                        throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    device = new Shock101(ModelInfo);
                    // The suffix is appended to whatever Name the Shock101 constructor set, rather
                    // than replacing it.
                    device.Name += " - Explosion Proof";
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.UltraShock:
                    // UltraShock rejects only revision A, unlike Shock101, which accepts only B.
                    if (ModelInfo.Revision.Letter == RevisionLetter.A)
                        throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);

                    device = new UltraShock(ModelInfo);
                    CommandSet.ConfigurationLength = 128;
                    break;
                case DeviceModel.UltraShockEB:
                    if (ModelInfo.Revision.Letter == RevisionLetter.A)
                        throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);

                    // The EB model reuses the UltraShock class with an appended name suffix and
                    // the same 128 length.
                    device = new UltraShock(ModelInfo);
                    device.Name += " - Explosion Proof";
                    CommandSet.ConfigurationLength = 128;
                    break;
                #endregion
                #region 124 series devices
                // 124-series models construct directly with no guards.
                case DeviceModel.MicroTemp:
                    device = new MicroTemp(ModelInfo);
                    break;
                case DeviceModel.MicroRHTemp:
                    device = new MicroRHTemp(ModelInfo);
                    break;
                #endregion
                #region 2000 series devices
                // The Quad and Oct 2000-series models construct directly and leave the
                // configuration length alone.
                case DeviceModel.QuadRTD:
                    device = new QuadRTD(ModelInfo);
                    break;
                case DeviceModel.OctRTD:
                    device = new OctRTD(ModelInfo);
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
                case DeviceModel.QuadState:
                    device = new QuadState(ModelInfo);
                    break;
                case DeviceModel.OctState:
                    device = new OctState(ModelInfo);
                    break;
                #endregion
                #region T1000S single-channel
                // LyoTemp sets a 128 configuration length; the PRTrans and TransiTempEC cases
                // after it do not.
                case DeviceModel.LyoTemp:
                    device = new LyoTemp(ModelInfo);
                    CommandSet.ConfigurationLength = 128;
                    break;

                case DeviceModel.PRTrans1000:
                    device = new PRTrans1000(ModelInfo);
                    break;
                case DeviceModel.PRTrans1000IS:
                    // This and other Definitions-qualified constructors resolve the class through
                    // the VelleNix.Definitions namespace explicitly.
                    device = new Definitions.PRTrans1000IS(ModelInfo);
                    break;
                case DeviceModel.TransiTempEC:
                    device = new TransiTempEC(ModelInfo);
                    break;
                case DeviceModel.RHSergeantTemp:
                    // The same checks as SergeantTemp apply: revision A or any of Subtype bits 5
                    // to 7 throws. For example, Subtype 0x40 & 0xE0 is 0x40, so it throws.
                    if ((ModelInfo.Revision.Letter == RevisionLetter.A) || ((ModelInfo.Subtype & 0xE0) != 0))
                        throw new DeviceRevisionNotSupportedException(String.Format(ExceptionsRes.FirmwareRevisionNotSupportedFormat, ModelInfo.Model.GetDescription(), ModelInfo.Revision.ToString()), ModelInfo);
                    // This model shares TempRetrieverRH with the next case; only the replaced Name
                    // tells them apart.
                    device = new TempRetrieverRH(ModelInfo);
                    device.Name = "Sergeant Temp RH";
                    break;
                case DeviceModel.TempRetrieverRH:
                    // TempRetrieverRH has no revision check, although the non-RH TempRetriever
                    // rejects revision A.
                    device = new TempRetrieverRH(ModelInfo);
                    break;
                case DeviceModel.HiTemp150:
                    device = new HiTemp150(ModelInfo);
                    break;
                case DeviceModel.HiTemp150FP:
                    device = new HiTemp150(ModelInfo);
                    // HiTemp150FP reuses HiTemp150 and appends a suffix to the constructor's Name.
                    device.Name += " - 150C F.P.";
                    break;
                case DeviceModel.EVVIRIO:
                    device = new EVVIRIO(ModelInfo);
                    // The EVVIRIO and TransiTempII models, with and without RH, all set a 128
                    // configuration length.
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
                // Bridge120 leaves the configuration length unchanged, while TC110XM and TSR101
                // below set it to 128.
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
                    // TSR101EB shares the TSR101 class and appends a name suffix.
                    device = new TSR101(ModelInfo);
                    device.Name += " - Explosion Proof";
                    CommandSet.ConfigurationLength = 128;
                    break;
                // The 2000-series single-sensor models construct directly with no length change.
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
                    // The V2 model value maps to the QuadTemp2000V2 class.
                    device = new QuadTemp2000V2(ModelInfo);
                    break;

                case DeviceModel.OctTemp2000:
                    // Shifting Subtype right by 24 and casting to byte keeps only bits 24 to 31.
                    // That byte goes to BitTest(6), and a true result builds CTL2000 instead of
                    // OctTemp2000. For example, Subtype 0x40000000 gives the byte 0x40.
                    if (((byte)(ModelInfo.Subtype >> 24)).BitTest(6))
                        device = new CTL2000(ModelInfo);
                    else
                        device = new OctTemp2000(ModelInfo);
                    break;
                case DeviceModel.OctTCTemp2000V2:
                    // The Oct V2 model maps to the OctTemp2000V2 class with no Subtype test.
                    device = new OctTemp2000V2(ModelInfo);
                    break;
                case DeviceModel.TCTempX4:
                    device = new TCTempX4(ModelInfo);
                    // The TCTempX4, X8, X12 and X16 models all set a 1024 configuration length,
                    // the largest value used in this method.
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

                // The Quad and Oct Volt 2000 models keep the caller's length, while the VoltX4 to
                // X16 cases below set 1024.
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

                // The same split holds for the RTD models: Quad and Oct 2000 keep the length, and
                // X4 to X16 set 1024.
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

                // The same split holds for the process and current models: Quad and Oct 2000 keep
                // the length, and the current X4 to X16 cases set 1024.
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

                #endregion
                #region series r3
                // In this region the revision major number picks between a Series101AR class and
                // an older class. Only the older class sets a 256 length. For example, Major 4 is
                // greater than 3, so RTDTemp101A22 is built and the length is left as passed.
                // Major 3 builds RTDTemp101A with length 256.
                case DeviceModel.RTDTemp101A:
                    if (ModelInfo.Revision.Major > 3)
                    {
                        device = new Series101AR.RTDTemp101A22(ModelInfo);
                    }
                    else
                    {
                        device = new RTDTemp101A(ModelInfo);
                        // The 256 length is applied only on the Major 3 or lower path.
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                case DeviceModel.TC101A:
                    // The threshold here is the same Major > 3 split as RTDTemp101A.
                    if (ModelInfo.Revision.Major > 3)
                    {
                        device = new Series101AR.TC101A22(ModelInfo);
                    }
                    else
                    {
                        device = new TC101A(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                // SgTempV7 has no revision split and always sets 256.
                case DeviceModel.SgTempV7:
                    device = new SgTempV7(ModelInfo);
                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.Temp101A:
                    // Temp101A uses the same Major > 3 threshold; only the older class sets 256.
                    if (ModelInfo.Revision.Major > 3)
                    {
                        device = new Series101AR.Temp101A22(ModelInfo);
                    }
                    else
                    {
                        device = new Temp101A(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                case DeviceModel.RHTemp101A:
                    // This is a three-way split. Major 5 and up gives RHTemp101A22 with the length
                    // unchanged. Major 4 gives RHTemp101A_r4 with 256. Major 3 or lower gives
                    // RHTemp101A with 256.
                    if (ModelInfo.Revision.Major > 4)
                    {
                        device = new Series101AR.RHTemp101A22(ModelInfo);
                    }
                    else
                    {
                        if (ModelInfo.Revision.Major > 3)
                        {
                            device = new RHTemp101A_r4(ModelInfo);
                        }
                        else
                        {
                            device = new RHTemp101A(ModelInfo);
                        }
                        // This line is shared by both inner branches, so the r4 class and the
                        // older class both get 256.
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                case DeviceModel.Volt101A:
                    // Volt101A uses the same Major > 3 split.
                    if (ModelInfo.Revision.Major > 3)
                    {
                        device = new Series101AR.Volt101A22(ModelInfo);
                    }
                    else
                    {
                        device = new Volt101A(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                case DeviceModel.Process101A:
                    // Process101A uses the same Major > 3 split.
                    if (ModelInfo.Revision.Major > 3)
                    {
                        device = new Series101AR.Process101A22(ModelInfo);
                    }
                    else
                    {
                        device = new Process101A(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }

                    break;

                case DeviceModel.Bridge101A:
                    // Bridge101A uses the same Major > 3 split.
                    if (ModelInfo.Revision.Major > 3)
                    {
                        device = new Series101AR.Bridge101A22(ModelInfo);
                    }
                    else
                    {
                        device = new Bridge101A(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                case DeviceModel.Pulse101A:
                    // At Major 4 and up the Subtype is not checked at all, and Pulse101A22 is
                    // built.
                    if (ModelInfo.Revision.Major > 3)
                    {
                        device = new Series101AR.Pulse101A22(ModelInfo);
                    }
                    else
                    {
                        // Casting to byte keeps Subtype's low 8 bits, and BitTest(0) on them picks
                        // Wind101A when true and Pulse101A otherwise.
                        if (((byte)ModelInfo.Subtype).BitTest(0))
                            device = new Wind101A(ModelInfo);
                        else
                            device = new Pulse101A(ModelInfo);

                        // Both older Pulse101A branches set 256.
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                case DeviceModel.Event101A:
                    // Event101A uses the same Major > 3 split.
                    if (ModelInfo.Revision.Major > 3)
                    {
                        device = new Series101AR.Event101A22(ModelInfo);
                    }
                    else
                    {
                        device = new Event101A(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                case DeviceModel.State101A:
                    // State101A uses the same Major > 3 split.
                    if (ModelInfo.Revision.Major > 3)
                    {
                        device = new Series101AR.State101A22(ModelInfo);
                    }
                    else
                    {
                        device = new State101A(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                case DeviceModel.HiTemp140:
                    // The threshold for HiTemp140 is Major > 8, not 3. For example, Major 8 still
                    // builds HT140 with length 256, and Major 9 builds HiTemp140R2.
                    if (ModelInfo.Revision.Major > 8)
                    {
                        device = new Series1000.HiTemp140R2(ModelInfo);
                    }
                    else
                    {
                        device = new HT140(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                case DeviceModel.PR140:
                    // PR140 switches to PR140R2 at Major 6 and up.
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new Series1000.PR140R2(ModelInfo);
                    }
                    else
                    {
                        device = new PR140(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                // OT1000R2 has no revision split and always sets 256.
                case DeviceModel.OT1000R2:
                    device = new OT1000_R2(ModelInfo);
                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.PRHTemp101A:
                    // PRHTemp101A uses a Major > 4 threshold, like RHTemp101A's outer test.
                    if (ModelInfo.Revision.Major > 4)
                    {
                        device = new Series101AR.PRHTemp101A22(ModelInfo);
                    }
                    else
                    {
                        device = new PRHTemp101A(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;
                #endregion
                #region series R4
                // In the R4 region the newer R2 classes are chosen above a major-number threshold
                // of 4 or 5, and only the older classes set 256.
                case DeviceModel.Temp1001:
                    if (ModelInfo.Revision.Major > 4)
                    {
                        device = new Series1000.Temp1001R2(ModelInfo);
                    }
                    else
                    {
                        device = new Series1000.Temp1001(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;
                case DeviceModel.Temp1001IS:
                    // Major 5 and up gives Temp1001ISR2 with the length unchanged; otherwise
                    // Temp1001IS with 256.
                    if (ModelInfo.Revision.Major > 4)
                        device = new Series1000.Temp1001ISR2(ModelInfo);
                    else
                    {
                        device = new Series1000.Temp1001IS(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;
                // Temp1000Ex builds the same classes as Temp1001IS at the same Major > 4 threshold
                // and differs only in the Name set afterwards.
                case DeviceModel.Temp1000Ex:
                    if (ModelInfo.Revision.Major > 4)
                        device = new Series1000.Temp1001ISR2(ModelInfo);
                    else
                    {
                        device = new Series1000.Temp1001IS(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    // This assignment runs after either branch, so both classes get the same fixed
                    // display name in place of the constructor's.
                    device.Name = "HOBO UX120 - Temp Analog Data"; break;
                case DeviceModel.RHTemp1001:
                    // The RH models switch to their R2 classes at Major 6 and up, one higher than
                    // the temperature-only Temp1001 models.
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new Series1000.RHTemp1001R2(ModelInfo);
                    }
                    else
                    {
                        device = new Series1000.RHTemp1001(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;
                case DeviceModel.RHTemp1001IS:
                    // RHTemp1001IS uses the same Major > 5 threshold.
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new Series1000.RHTemp1001ISR2(ModelInfo);
                    }
                    else
                    {
                        device = new Series1000.RHTemp1001IS(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;
                case DeviceModel.RHTemp1000Ex:
                    // RHTemp1000Ex mirrors RHTemp1001IS's classes and threshold, then overwrites
                    // Name after either branch.
                    if (ModelInfo.Revision.Major > 5)
                        device = new Series1000.RHTemp1001ISR2(ModelInfo);
                    else
                    {
                        device = new Series1000.RHTemp1001IS(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    device.Name = "HOBO UX120 - RHTemp Analog Data"; break;
                case DeviceModel.LCS140:
                    // LCS140 switches to LCS140R2 at Major 6 and up.
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new Series1000.LCS140R2(ModelInfo);
                    }
                    else
                    {
                        device = new Series1000.LCS140(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;
                case DeviceModel.PRTemp1001:
                    // The PRTemp1001 models have no revision split and leave the configuration
                    // length unchanged.
                    device = new Series1000.PRTemp1001(ModelInfo);
                    break;
                case DeviceModel.PRTemp1001IS:
                    device = new Series1000.PRTemp1001IS(ModelInfo);
                    break;
                case DeviceModel.PRTemp1001Ex:
                    // The Ex model reuses PRTemp1001 and appends a suffix to its Name.
                    device = new Series1000.PRTemp1001(ModelInfo);
                    device.Name += " - Event";
                    break;

                // The MicroRHTempR3 and MicroTempR4 models construct directly with no guards.
                case DeviceModel.MicroRHTempR3:
                    device = new MicroRHTempR3(ModelInfo);
                    break;

                case DeviceModel.MicroTempR4:
                    device = new MicroTempR4(ModelInfo);
                    break;

                case DeviceModel.HiTemp140_FP:
                    // HiTemp140_FP switches to its R2 class at Major 6 and up, and only the older
                    // class sets 256.
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new Series1000.HiTemp140FPR2(ModelInfo);
                    }
                    else
                    {
                        device = new Series1000.HiTemp140_FP(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                // ThermoVault140PT1 has no revision split and always sets 256.
                case DeviceModel.ThermoVault140PT1:
                    device = new Series1000.ThermoVault140PT1(ModelInfo);
                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.HiTemp140X2_TD_PT:
                    // Each HiTemp140X2 model pairs an R2 class for Major 6 and up with an older
                    // class that sets 256.
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new Series1000.HiTemp140X2_TD_PTR2(ModelInfo);
                    }
                    else
                    {
                        device = new Series1000.HiTemp140X2_TD_PT(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                case DeviceModel.HiTemp140X2_TD_FP:
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new Series1000.HiTemp140X2_TD_FPR2(ModelInfo);
                    }
                    else
                    {
                        device = new Series1000.HiTemp140X2_TD_FP(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                case DeviceModel.HiTemp140X2_FP_PT:
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new Series1000.HiTemp140X2_FP_PTR2(ModelInfo);
                    }
                    else
                    {
                        device = new Series1000.HiTemp140X2_FP_PT(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                case DeviceModel.HiTemp140X2_FP:
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new Series1000.HiTemp140X2_FPR2(ModelInfo);
                    }
                    else
                    {
                        device = new Series1000.HiTemp140X2_FP(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                case DeviceModel.HiTemp140FR:
                    // HiTemp140FR follows the same Major > 5 pattern.
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new Series1000.HiTemp140FRR2(ModelInfo);
                    }
                    else
                    {
                        device = new Definitions.HiTemp140FR(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                case DeviceModel.PRTemp140:
                    // PRTemp140 follows the same Major > 5 pattern.
                    if (ModelInfo.Revision.Major > 5)
                    {
                        device = new Series1000.PRTemp140R2(ModelInfo);
                    }
                    else
                    {
                        device = new PRTemp140(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;

                case DeviceModel.HiTemp140M12:
                    // HiTemp140M12 uses a threshold of Major > 6, so Major 6 still gets the older
                    // class with 256.
                    if (ModelInfo.Revision.Major > 6)
                    {
                        device = new Series1000.HiTemp140M12R2(ModelInfo);
                    }
                    else
                    {
                        device = new Definitions.HiTemp140M12(ModelInfo);
                        CommandSet.ConfigurationLength = 256;
                    }
                    break;
                case DeviceModel.Shock300:
                    device = new Shock300(ModelInfo);
                    // This rebinds only the local parameter. The caller's Command object keeps its
                    // settings, and the device later gets this new CommandUltrashock, whose
                    // ConfigurationLength is not set here.
                    CommandSet = new CommandUltrashock();
                    break;
                case DeviceModel.UltraShockR3:
                    device = new UltraShockR3(ModelInfo);
                    // UltraShockR3 likewise gets its own CommandUltrashock instead of the caller's
                    // object.
                    CommandSet = new CommandUltrashock();
                    break;
                #endregion
                #region r4
                // RFC1000 and LoRaModule construct directly with the caller's command set
                // untouched.
                case DeviceModel.RFC1000:
                    device = new RFC1000(ModelInfo);
                    break;

                case DeviceModel.LoRaModule:
                    device = new LoRaModule(ModelInfo);
                    break;

                case DeviceModel.RFOTMiWi:
                    // The online class is built only when provider is non-null and its runtime
                    // type is exactly MiWiManager. A null provider gives the offline class. So
                    // does any other provider type, and because the test compares GetType for
                    // equality, so does a type derived from MiWiManager.
                    if ((provider == null) || (provider.GetType() != typeof(MiWiManager)))
                        device = new RFOTOffline(ModelInfo);
                    else
                        device = new RFOTMiWi(ModelInfo);

                    // The 256 length is set whichever of the two classes was built.
                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.RFOTR2:
                    if ((provider == null) || (provider.GetType() != typeof(MiWiManager)))
                        device = new RFOTR2Offline(ModelInfo);
                    else
                        device = new RFOTR2(ModelInfo);

                    // Like RFOTMiWi, RFOTR2 sets 256 in both the offline and the online branch.
                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.Therm_A_Lert:
                    // Therm_A_Lert uses the same exact-type MiWiManager test to choose between the
                    // offline and online classes.
                    if ((provider == null) || (provider.GetType() != typeof(MiWiManager)))
                        device = new ThermALertOffline(ModelInfo);
                    else
                        device = new Therm_A_Lert(ModelInfo);

                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.Therm_A_LertRH:
                    // The RH variant follows the same provider test and the same 256 length.
                    if ((provider == null) || (provider.GetType() != typeof(MiWiManager)))
                        device = new ThermALertRHOffline(ModelInfo);
                    else
                        device = new Therm_A_LertRH(ModelInfo);

                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.WTemp:
                    // Each of the W models from here through WCO2 repeats this pattern. An offline
                    // class is used unless the provider's type is exactly MiWiManager, and 256 is
                    // set in both cases.
                    if ((provider == null) || (provider.GetType() != typeof(MiWiManager)))
                        device = new Definitions.WTempOffline(ModelInfo);
                    else
                        device = new Definitions.WTemp(ModelInfo);

                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.WTC:
                    if ((provider == null) || (provider.GetType() != typeof(MiWiManager)))
                        device = new Definitions.WTCOffline(ModelInfo);
                    else
                        device = new Definitions.WTC(ModelInfo);

                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.WRHTemp:
                    if ((provider == null) || (provider.GetType() != typeof(MiWiManager)))
                        device = new Definitions.WRHTempOffline(ModelInfo);
                    else
                        device = new Definitions.WRHTemp(ModelInfo);

                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.WRTDTemp:
                    if ((provider == null) || (provider.GetType() != typeof(MiWiManager)))
                        device = new Definitions.WRTDTempOffline(ModelInfo);
                    else
                        device = new Definitions.WRTDTemp(ModelInfo);

                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.WVolt:
                    if ((provider == null) || (provider.GetType() != typeof(MiWiManager)))
                        device = new Definitions.WVoltOffline(ModelInfo);
                    else
                        device = new Definitions.WVolt(ModelInfo);

                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.WPulse:
                    if ((provider == null) || (provider.GetType() != typeof(MiWiManager)))
                        device = new Definitions.WPulseOffline(ModelInfo);
                    else
                        device = new Definitions.WPulse(ModelInfo);

                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.WProcess:
                    if ((provider == null) || (provider.GetType() != typeof(MiWiManager)))
                        device = new Definitions.WProcessOffline(ModelInfo);
                    else
                        device = new Definitions.WProcess(ModelInfo);

                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.WPRH:
                    if ((provider == null) || (provider.GetType() != typeof(MiWiManager)))
                        device = new Definitions.WPRHTempOffline(ModelInfo);
                    else
                        device = new Definitions.WPRHTemp(ModelInfo);

                    CommandSet.ConfigurationLength = 256;
                    break;

                case DeviceModel.WCO2:
                    // For WCO2, both choices are the CO2 RH-temperature classes.
                    if ((provider == null) || (provider.GetType() != typeof(MiWiManager)))
                        device = new Definitions.WCO2RHTempOffline(ModelInfo);
                    else
                        device = new Definitions.WCO2RHTemp(ModelInfo);

                    CommandSet.ConfigurationLength = 256;
                    break;

                // VFC2000 has no provider test and always sets 256.
                case DeviceModel.VFC2000:
                    device = new Definitions.VFC2000(ModelInfo);
                    CommandSet.ConfigurationLength = 256;
                    break;
                #endregion
                case DeviceModel.BTemp:
                    device = new SeriesBTemp.BTemp(ModelInfo);
                    // The BTemp models replace the command set with a new CommandNoDelay. As with
                    // CommandUltrashock, the caller's object is left as it was.
                    CommandSet = new CommandNoDelay();
                    break;
                case DeviceModel.BTempRH:
                    device = new SeriesBTemp.BTempRH(ModelInfo);
                    CommandSet = new CommandNoDelay();
                    break;
                case DeviceModel.BTempRTD:
                    device = new SeriesBTemp.BTempRTD(ModelInfo);
                    CommandSet = new CommandNoDelay();
                    break;
                // CryoTempR3, LyoTempR3 and the HiTemp140 M12 TC model construct directly. Unlike
                // the older CryoTemp and LyoTemp cases, they leave the caller's
                // ConfigurationLength as passed.
                case DeviceModel.CryoTempR3:
                    device = new Definitions.CryoTempR3(ModelInfo);
                    break;
                case DeviceModel.LyoTempR3:
                    device = new LyoTempR3(ModelInfo);
                    break;
                case DeviceModel.HiTemp140M12TC:
                    device = new Series1000.HiTemp140M12R2TC(ModelInfo);
                    break;
                // The LCD BTemp models also get a fresh CommandNoDelay each.
                case DeviceModel.BTTempLCD:
                    device = new SeriesBTemp.BTTempLcd(ModelInfo);
                    CommandSet = new CommandNoDelay();
                    break;
                case DeviceModel.BTTempRHLCD:
                    device = new SeriesBTemp.BTTempRHLcd(ModelInfo);
                    CommandSet = new CommandNoDelay();
                    break;
                case DeviceModel.BTTempRTDLCD:
                    device = new SeriesBTemp.BTTempRTDLcd(ModelInfo);
                    CommandSet = new CommandNoDelay();
                    break;
                // The HiTemp140TC, HiTemp140Mini and Light101A cases construct directly with no
                // guards and no command-set change.
                case DeviceModel.HiTemp140TC:
                    device = new Series1000.HiTemp140TC(ModelInfo);
                    break;
                case DeviceModel.HiTemp140Mini:
                    device = new Series1000.HiTemp140Mini(ModelInfo);
                    break;
                case DeviceModel.Light101A:
                    device = new Series101AR.Light101A(ModelInfo);
                    break;
                case DeviceModel.OctProAnalog:
                    // OctProAnalog can only be built when provider is null; any non-null provider
                    // throws DeviceNotSupportedException.
                    if (provider != null)
                        throw new DeviceNotSupportedException(ModelInfo);
                    else
                        device = new OctProAnalog(ModelInfo);
                    break;
                case DeviceModel.DAQXP8:
                    // DAQXP8 uses the same null-provider rule.
                    if (provider != null)
                        throw new DeviceNotSupportedException(ModelInfo);
                    else
                        device = new DAQXP(ModelInfo, 8);
                    break;
                case DeviceModel.DAQXP16:
                    if (provider != null)
                        throw new DeviceNotSupportedException(ModelInfo);
                    else
                        device = new DAQXP(ModelInfo, 16);
                    break;
                default:
                    // Any model value without a case above ends here, so no device is built for
                    // it.
                    throw new DeviceNotSupportedException(ModelInfo);
            }

            // The provider may be null here, since the wireless offline paths and the OctProAnalog
            // and DAQXP paths all accept a null provider.
            device.StreamProvider = provider;
            // The device gets either the caller's Command object, possibly with a new
            // ConfigurationLength, or the replacement created in its case.
            device.CommandSet = CommandSet;

            // Because this is a static method, DeviceConnectedBlinkLEDs is reached without any
            // instance and gets the provider, not the new device. It runs only after the device is
            // fully set up, and never after one of the throws above.
            DeviceConnectedBlinkLEDs(provider);

            // The caller gets back the configured device.
            return device;
        }
    }
}
