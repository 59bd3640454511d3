/*
 * Supplies one fixed private-label profile: a single instance whose constructor fills the
 * inherited company, contact, identity and feature properties from numbered resource strings, plus
 * two overrides that fill dictionaries passed in by the base class. PopulateInterfaceLabels adds
 * pairs of resolved strings. PopulateDeviceLabeling maps each Device.DeviceModel value to a
 * DeviceLabelingInfo built from a resolved string and a callback that renames a connected device.
 * Most callbacks set a fixed name; the rest build it from a channel's sensor range and unit,
 * subtype bits, the revision, the runtime type or the display feature. Those callbacks share a few
 * captured locals and three local helper delegates, so each callback assigns every shared value it
 * reads before using it.
 */
using VelleNix;
using VelleNix.Units;
using MTCommon.Extensions;
using System;

namespace LORRIRIA.PrivateLabel
{
    /// <summary>
    /// Represents the PeldenorPrivateLabel's company information.
    /// </summary>
    public sealed class PeldenorPrivateLabelInfo : PrivateLabelInfo
    {
        /// <summary>
        /// Holds the one instance for the process. The static constructor assigns it and readonly
        /// prevents any later change, so Instance always returns the same object.
        /// </summary>
        static readonly PeldenorPrivateLabelInfo instance;

        /// <summary>Explicit default private label</summary>
        static PeldenorPrivateLabelInfo()
        {
            // The constructor is private, so this is the only place an instance is created. The
            // runtime runs the static constructor once, before the first access to Instance.
            instance = new PeldenorPrivateLabelInfo();
        }

        /// <summary>
        /// Private so that callers go through Instance. Every text value comes from StringResolver
        /// by numeric ID, so changing a displayed value means changing the resource behind that ID,
        /// not this code.
        /// </summary>
        private PeldenorPrivateLabelInfo()
        {
            CompanyName = StringResolver.GetString(1311496920);
            // The address is built from six separately resolved strings passed by position. The
            // order of the IDs therefore decides which Address parameter each string fills.
            CompanyAddress = new Address(StringResolver.GetString(1311496950), StringResolver.GetString(1311496467),
                StringResolver.GetString(1311496450), StringResolver.GetString(1311496496), StringResolver.GetString(1311496507),
                StringResolver.GetString(1311496487));
            Phone = StringResolver.GetString(1311496529);
            Fax = StringResolver.GetString(1311496518);
            WebsiteURL = StringResolver.GetString(1311496573);
            Email = StringResolver.GetString(1311496601);
            // Stored exactly as resolved; this class does not join or normalise it as a path.
            DirectoryRelativePath = StringResolver.GetString(1311496588);
            // VID resolves the same ID that ExeName returns, so the two always carry the same
            // text.
            VID = StringResolver.GetString(1311496608);
            PID = StringResolver.GetString(1311496620);
            SoftwareTitle = StringResolver.GetString(1311496664);
            SplashScreenResourcePath = StringResolver.GetString(1311496699);
            HelpFileName = StringResolver.GetString(1311496203);
            // Both flags are fixed for this label, with no lookup: SupportUnlabeledDevices is off
            // and CanImportMtb is on.
            SupportUnlabeledDevices = false;
            CanImportMtb = true;
        }

        /// <summary>Returns instance of this private label</summary>
        public static PeldenorPrivateLabelInfo Instance
        {
            // Returns the object created by the static constructor. No lock is needed, because the
            // runtime finishes that constructor before this getter can run.
            get { return instance;  }
        }

        /// <inheritdoc/>
        public override string ExeName
        {
            // Resolved on every read rather than stored. It uses the same ID as VID in the
            // constructor, so the two stay equal.
            get { return StringResolver.GetString(1311496608); }
        }

        /// <inheritdoc/>
        public override string CompanyCode
        {
            // Like ExeName, this is resolved on every read and is not cached.
            get { return StringResolver.GetString(1311496254); }
        }

        #region Label Lists

        /// <summary>
        /// Populate the interface labels.
        /// </summary>
        protected override void PopulateInterfaceLabels(System.Collections.IDictionary labels)
        {
            // Adds thirteen key/value pairs, with both sides resolved strings. IDictionary.Add
            // throws ArgumentException when a key is already present, so the resolved keys must
            // all differ from one another and from any key already in the dictionary passed in.
            labels.Add(StringResolver.GetString(1311496233), StringResolver.GetString(1311496276));
            labels.Add(StringResolver.GetString(1311496265), StringResolver.GetString(1311496308));
            labels.Add(StringResolver.GetString(1311496297), StringResolver.GetString(1311496343));
            labels.Add(StringResolver.GetString(1311496331), StringResolver.GetString(1311496374));
            labels.Add(StringResolver.GetString(1311496363), StringResolver.GetString(1311496406));
            labels.Add(StringResolver.GetString(1311496395), StringResolver.GetString(1311496438));
            labels.Add(StringResolver.GetString(1311496427), StringResolver.GetString(1311495960));

            // The second group goes into the same dictionary. The blank line above only separates
            // the groups visually, so the duplicate-key rule applies across both groups.
            labels.Add(StringResolver.GetString(1311495951), StringResolver.GetString(1311495996));
            labels.Add(StringResolver.GetString(1311496019), StringResolver.GetString(1311496000));
            labels.Add(StringResolver.GetString(1311496055), StringResolver.GetString(1311496036));
            labels.Add(StringResolver.GetString(1311496091), StringResolver.GetString(1311496072));
            labels.Add(StringResolver.GetString(1311496127), StringResolver.GetString(1311496108));
            labels.Add(StringResolver.GetString(1311442839), StringResolver.GetString(1311496131));
        }

        /// <summary>
        /// Fills the map from each Device.DeviceModel value to a DeviceLabelingInfo made of a
        /// resolved string and a callback that takes the device. Each callback writes the device's
        /// name, and sometimes its full name and description, then returns a bool. Only
        /// TCTempPressure, StrainGauge, StrainGaugeB and TCRange can return false; every other
        /// callback returns true unconditionally. Each model key may appear only once, because
        /// IDictionary.Add throws on a duplicate.
        /// </summary>
        protected override void PopulateDeviceLabeling(System.Collections.IDictionary labels)
        {
            // These locals are captured by the callbacks below. They therefore live as long as the
            // dictionary entries, and one set is shared by all callbacks rather than kept per
            // call. Each callback that reads one assigns it first. For example, labeled is reset
            // to false at the start of every range-checked callback, so a true left by an earlier
            // call cannot leak into a later result.
            var labeled = false;
            var nameFormat = string.Empty;
            var descFormat = string.Empty;
            var range = 0;
            // Left unassigned here. The two helpers that use it assign it before reading, which
            // satisfies definite assignment inside the lambdas.
            string unit;

            //Voltage range label
            var nameLegacyVoltDevice = new Func<Device, string, bool>((a, b) =>
            {
                // Takes the low four bits of the subtype. Values 0 to 7 use the first channel's
                // ReferenceRange, and 8 to 15 use its SensorRange.Maximum. For example, subtype
                // 0x1A masks to 10 and takes the sensor maximum, while 0x13 masks to 3 and takes
                // the reference range.
                var maxVoltage = (a.ModelInformation.Subtype & 15) < 8 ? 
                    a.Channels[0].ReferenceRange : a.Channels[0].SensorRange.Maximum;

                // Below 1, the value is multiplied by 1000 and truncated to an integer before one
                // suffix is appended, so 0.25 becomes 250. At 1 or above, it is printed unchanged
                // with a different suffix, so 2.5 stays 2.5. ToString follows the current culture,
                // so the decimal separator can vary.
                var rangeText = maxVoltage < 1 ?
                    ((int)(1000 * maxVoltage)).ToString() + StringResolver.GetString(1311499839) :
                    maxVoltage.ToString() + StringResolver.GetString(1311499814);

                // The base text b is concatenated, not used as a format, unlike in the other two
                // helpers. It is followed by a resolved separator and the range text. Name and
                // full name receive the same string, and the helper always reports success.
                string name = b + StringResolver.GetString(1311462677) + rangeText;
                a.SetName(name);
                a.SetFullName(name);

                return true;
            });

            var nameVoltDevice = new Func<Device, string, bool>((a, b) =>
            {
                // Writes the shared range and unit locals. The cast truncates toward zero, so a
                // maximum of 10.9 gives 10. The unit label is uppercased using the current
                // culture.
                range = (int)a.Channels[0].SensorRange.Maximum;
                unit = a.Channels[0].SensorUnit.Label.ToUpper();

                // Formats in two stages. The resolved pattern receives range and unit as arguments
                // 0 and 1, and its result becomes argument 0 of b. So b is itself read as a
                // composite format string, and a brace in it that does not form a valid
                // placeholder makes string.Format throw FormatException.
                string name = string.Format(b, string.Format(StringResolver.GetString(1311497339), range, unit));
                a.SetName(name);
                a.SetFullName(name);

                return true;
            });

            var nameCurrentDevice = new Func<Device, string, bool>((a, b) =>
            {
                // Only the first channel is read, so the device must expose at least one channel.
                var channel = a.Channels[0];
                range = (int)channel.SensorRange.Maximum;
                unit = channel.SensorUnit.Label.ToUpper();

                // When the unit's base is amperes, the maximum is converted to milliamps before
                // truncation: 0.02 becomes 20, and the unit text switches to the uppercased
                // Milliamperes label. Any other base keeps the truncated maximum and its own
                // uppercased label.
                if (channel.SensorUnit.Base == UnitBase.Amperes)
                {
                    range = (int)(1000 * channel.SensorRange.Maximum);
                    unit = Milliamperes.Instance.Label.ToUpper();
                }

                // Uses the same two-stage formatting as nameVoltDevice. Any string passed as b,
                // including the concatenated display variants further down, is therefore parsed as
                // a format string.
                string name = string.Format(b, string.Format(StringResolver.GetString(1311497339), range, unit));
                a.SetName(name);
                a.SetFullName(name);

                return true;
            });

            // Entries like this set a fixed name from the same ID they are registered with, and
            // always return true. They call only SetName, so full name and description stay as
            // they were.
            labels.Add(Device.DeviceModel.USB_CTL, new DeviceLabelingInfo(StringResolver.GetString(1311499822), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499822));
                return true;
            }));

            labels.Add(Device.DeviceModel.USB_CTL_485, new DeviceLabelingInfo(StringResolver.GetString(1311499842), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499842));
                return true;
            }));

            labels.Add(Device.DeviceModel.GPIO, new DeviceLabelingInfo(StringResolver.GetString(1311499894), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499894));
                return true;
            }));

            labels.Add(Device.DeviceModel.EnviroHandheld, new DeviceLabelingInfo(StringResolver.GetString(1311499884), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499884));
                return true;
            }));

            labels.Add(Device.DeviceModel.RHTSeries, new DeviceLabelingInfo(StringResolver.GetString(1311499905), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499905));
                return true;
            }));

            // This entry, like several below, also sets the full name to the same fixed string.
            // Entries without SetFullName leave the full name unchanged.
            labels.Add(Device.DeviceModel.EF_TC, new DeviceLabelingInfo(StringResolver.GetString(1311499958), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499958));
                a.SetFullName(StringResolver.GetString(1311499958));
                return true;
            }));

            labels.Add(Device.DeviceModel.CO2EL, new DeviceLabelingInfo(StringResolver.GetString(1311499951), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499951));
                return true;
            }));

            // Delegates to the legacy voltage helper with the registration string as base text.
            // The name becomes that text, then the separator, then the computed range.
            labels.Add(Device.DeviceModel.PressureVoltage, new DeviceLabelingInfo(StringResolver.GetString(1311497318), a =>
            {
                return nameLegacyVoltDevice(a, StringResolver.GetString(1311497318));
            }));

            labels.Add(Device.DeviceModel.UX120, new DeviceLabelingInfo(StringResolver.GetString(1311499969), (a) =>
            {
                // Sets name and full name to one fixed string. No channel data is read, so success
                // does not depend on the device's configuration.
                a.SetName(StringResolver.GetString(1311499969));
                a.SetFullName(StringResolver.GetString(1311499969));
                return true;
            }));

            labels.Add(Device.DeviceModel.MV, new DeviceLabelingInfo(StringResolver.GetString(1311500022), (a) =>
            {
                a.SetName(StringResolver.GetString(1311500022));
                return true;
            }));

            labels.Add(Device.DeviceModel.AV, new DeviceLabelingInfo(StringResolver.GetString(1311500013), (a) =>
            {
                a.SetName(StringResolver.GetString(1311500013));
                return true;
            }));

            labels.Add(Device.DeviceModel.PH3LS, new DeviceLabelingInfo(StringResolver.GetString(1311499520), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499520));
                return true;
            }));

            labels.Add(Device.DeviceModel.PH3VS, new DeviceLabelingInfo(StringResolver.GetString(1311499575), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499575));
                return true;
            }));

            labels.Add(Device.DeviceModel.PH3AS, new DeviceLabelingInfo(StringResolver.GetString(1311499563), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499563));
                return true;
            }));

            labels.Add(Device.DeviceModel.RHV, new DeviceLabelingInfo(StringResolver.GetString(1311499585), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499585));
                return true;
            }));

            labels.Add(Device.DeviceModel.RHA, new DeviceLabelingInfo(StringResolver.GetString(1311499635), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499635));
                return true;
            }));

            labels.Add(Device.DeviceModel.RHAX, new DeviceLabelingInfo(StringResolver.GetString(1311499624), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499624));
                a.SetFullName(StringResolver.GetString(1311499624));
                return true;
            }));

            labels.Add(Device.DeviceModel.RHVX, new DeviceLabelingInfo(StringResolver.GetString(1311499678), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499678));
                a.SetFullName(StringResolver.GetString(1311499678));
                return true;
            }));

            labels.Add(Device.DeviceModel.TCD, new DeviceLabelingInfo(StringResolver.GetString(1311499703), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499703));
                a.SetFullName(StringResolver.GetString(1311499703));
                return true;
            }));

            labels.Add(Device.DeviceModel.TCDL, new DeviceLabelingInfo(StringResolver.GetString(1311499691), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499691));
                return true;
            }));

            labels.Add(Device.DeviceModel.TCTempPressure, new DeviceLabelingInfo(StringResolver.GetString(1311496183), (a) =>
            {
                // Reads channel index 2, so the device needs at least three channels. The name
                // format receives the range as argument 0 and the unit text as argument 1. The
                // unit text is one resolved string when the unit base is PSIA and another for
                // every other base.
                nameFormat = StringResolver.GetString(1311497370);
                labeled = false;
                // The description pattern comes from the typed resource class rather than from
                // StringResolver, and it receives the same two arguments as the name.
                descFormat = LORRIRIA.Properties.PrivateLabelRes.TCTempPressRecorderRangeFormat;
                range = (int)a.Channels[2].SensorRange.Maximum;

                var unitLabel = a.Channels[2].SensorUnit.Base == UnitBase.PSIA ?
                    StringResolver.GetString(1311453503) : StringResolver.GetString(1311497399);

                // Only the six listed ranges produce a label. A maximum of 100.0 truncates to 100
                // and matches, so name, full name and description are all set. A maximum of 150,
                // or 99.9 truncated to 99, falls through: nothing is written and the callback
                // returns false.
                switch (range)
                {
                    case 30:
                    case 100:
                    case 300:
                    case 500:
                    case 1000:
                    case 5000:
                        a.SetName(string.Format(nameFormat, range, unitLabel));
                        a.SetFullName(string.Format(nameFormat, range, unitLabel));
                        a.SetDescription(string.Format(descFormat, range, unitLabel));
                        labeled = true;
                        break;
                }

                return labeled;
            }));

            labels.Add(Device.DeviceModel.StrainGauge, new DeviceLabelingInfo(StringResolver.GetString(1311496171), (a) =>
            {
                nameFormat = StringResolver.GetString(1311497407);
                labeled = false;
                descFormat = LORRIRIA.Properties.PrivateLabelRes.StrainGaugeRangeFormat;
                // The maximum is multiplied by 1000 before truncation, so 0.1 becomes 100 and 1.0
                // becomes 1000. Only 10, 25, 100 and 1000 are accepted. Any other scaled value
                // leaves the device untouched and returns false.
                range = (int)(1000 * a.Channels[0].SensorRange.Maximum);

                switch (range)
                {
                    case 10:
                    case 25:
                    case 100:
                    case 1000:
                        // Unlike TCTempPressure, these formats receive only the range, as argument
                        // 0.
                        a.SetName(string.Format(nameFormat, range));
                        a.SetFullName(string.Format(nameFormat, range));
                        a.SetDescription(string.Format(descFormat, range));
                        labeled = true;
                        break;
                }

                return labeled;
            }));

            labels.Add(Device.DeviceModel.Voltage, new DeviceLabelingInfo(StringResolver.GetString(1311497433), a =>
            {
                // Uses the legacy voltage helper with its own base text. VoltageB, VoltageC and
                // the four VoltDisplay entries go through the same helper.
                return nameLegacyVoltDevice(a, StringResolver.GetString(1311497433));
            }));

            labels.Add(Device.DeviceModel.CurrentCurrent, new DeviceLabelingInfo(StringResolver.GetString(1311497421), a =>
            {
                // Uses the current helper, so a sensor whose unit base is amperes is named in
                // milliamps.
                return nameCurrentDevice(a, StringResolver.GetString(1311497421));
            }));

            labels.Add(Device.DeviceModel.StrainGaugeB, new DeviceLabelingInfo(StringResolver.GetString(1311495681), (a) =>
            {
                // Applies the same scaling and the same four accepted values as StrainGauge, and
                // shares its description pattern, but uses a name format of its own.
                nameFormat = StringResolver.GetString(1311497442);
                labeled = false;
                descFormat = LORRIRIA.Properties.PrivateLabelRes.StrainGaugeRangeFormat;
                range = (int)(1000 * a.Channels[0].SensorRange.Maximum);

                switch (range)
                {
                    case 10:
                    case 25:
                    case 100:
                    case 1000:
                        a.SetName(string.Format(nameFormat, range));
                        a.SetFullName(string.Format(nameFormat, range));
                        a.SetDescription(string.Format(descFormat, range));
                        labeled = true;
                        break;
                }

                return labeled;
            }));

            // The entries from here through RTDProbe set fixed names. Each resolves its ID again
            // inside the callback, so the name comes from the resolver at labeling time rather
            // than at registration.
            labels.Add(Device.DeviceModel.TCDLRTD, new DeviceLabelingInfo(StringResolver.GetString(1311499743), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499743));
                return true;
            }));

            labels.Add(Device.DeviceModel.THD, new DeviceLabelingInfo(StringResolver.GetString(1311499762), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499762));
                return true;
            }));

            labels.Add(Device.DeviceModel.Pressure, new DeviceLabelingInfo(StringResolver.GetString(1311499753), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499753));
                return true;
            }));

            // Tilt's string ID is reused later by BASO, so both models receive the same name.
            labels.Add(Device.DeviceModel.Tilt, new DeviceLabelingInfo(StringResolver.GetString(1311499292), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499292));
                return true;
            }));

            labels.Add(Device.DeviceModel.SO2D, new DeviceLabelingInfo(StringResolver.GetString(1311499315), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499315));
                return true;
            }));

            // SOX shares this ID with BTI further down.
            labels.Add(Device.DeviceModel.SOX, new DeviceLabelingInfo(StringResolver.GetString(1311499305), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499305));
                return true;
            }));

            labels.Add(Device.DeviceModel.STAL, new DeviceLabelingInfo(StringResolver.GetString(1311499358), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499358));
                return true;
            }));

            labels.Add(Device.DeviceModel.STARH, new DeviceLabelingInfo(StringResolver.GetString(1311499382), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499382));
                return true;
            }));

            labels.Add(Device.DeviceModel.NX200, new DeviceLabelingInfo(StringResolver.GetString(1311499375), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499375));
                return true;
            }));

            labels.Add(Device.DeviceModel.NP300P, new DeviceLabelingInfo(StringResolver.GetString(1311499397), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499397));
                return true;
            }));

            labels.Add(Device.DeviceModel.CHT6B, new DeviceLabelingInfo(StringResolver.GetString(1311499451), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499451));
                return true;
            }));

            labels.Add(Device.DeviceModel.CHT8B, new DeviceLabelingInfo(StringResolver.GetString(1311499472), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499472));
                return true;
            }));

            labels.Add(Device.DeviceModel.TCProbe, new DeviceLabelingInfo(StringResolver.GetString(1311499462), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499462));
                return true;
            }));

            labels.Add(Device.DeviceModel.RTDProbe, new DeviceLabelingInfo(StringResolver.GetString(1311499518), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499518));
                a.SetFullName(StringResolver.GetString(1311499518));
                return true;
            }));

            // Sets both name and full name. The other fixed entries that call SetFullName pass the
            // same string to both calls.
            labels.Add(Device.DeviceModel.RLLED, new DeviceLabelingInfo(StringResolver.GetString(1311499031), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499031));
                a.SetFullName(StringResolver.GetString(1311499031));
                return true;
            }));

            labels.Add(Device.DeviceModel.RLLCD, new DeviceLabelingInfo(StringResolver.GetString(1311499023), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499023));
                return true;
            }));

            labels.Add(Device.DeviceModel.HOBOTemp, new DeviceLabelingInfo(StringResolver.GetString(1311495735), (a) =>
            {
                // Chooses between two fixed names based on the result of BitTest(0) on the
                // subtype. Neither name uses the ID this model is registered with.
                if (a.ModelInformation.Subtype.BitTest(0))
                {
                    a.SetName(StringResolver.GetString(1311499047));
                }
                else
                {
                    a.SetName(StringResolver.GetString(1311499101));
                }

                return true;
            }));

            labels.Add(Device.DeviceModel.LP200, new DeviceLabelingInfo(StringResolver.GetString(1311499120), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499120));
                return true;
            }));

            labels.Add(Device.DeviceModel.LP400, new DeviceLabelingInfo(StringResolver.GetString(1311499108), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499108));
                return true;
            }));

            labels.Add(Device.DeviceModel.CCBA, new DeviceLabelingInfo(StringResolver.GetString(1311499161), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499161));
                return true;
            }));

            labels.Add(Device.DeviceModel.LCBA420, new DeviceLabelingInfo(StringResolver.GetString(1311499151), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499151));
                return true;
            }));

            labels.Add(Device.DeviceModel.VoltageB, new DeviceLabelingInfo(StringResolver.GetString(1311496988), a =>
            {
                return nameLegacyVoltDevice(a, StringResolver.GetString(1311496988));
            }));

            labels.Add(Device.DeviceModel.VoltageC, new DeviceLabelingInfo(StringResolver.GetString(1311497011), a =>
            {
                return nameLegacyVoltDevice(a, StringResolver.GetString(1311497011));
            }));

            labels.Add(Device.DeviceModel.CurrentB, new DeviceLabelingInfo(StringResolver.GetString(1311496999), a =>
            {
                return nameCurrentDevice(a, StringResolver.GetString(1311496999));
            }));

            labels.Add(Device.DeviceModel.CurrentC, new DeviceLabelingInfo(StringResolver.GetString(1311497055), a =>
            {
                return nameCurrentDevice(a, StringResolver.GetString(1311497055));
            }));

            // LCBA1000's ID is reused later for CTEMP, so both models get the same name.
            labels.Add(Device.DeviceModel.LCBA1000, new DeviceLabelingInfo(StringResolver.GetString(1311499170), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499170));
                return true;
            }));

            // CCBV's ID is reused later for PX1.
            labels.Add(Device.DeviceModel.CCBV, new DeviceLabelingInfo(StringResolver.GetString(1311499224), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499224));
                return true;
            }));

            // Names the device from the first channel's truncated maximum, using a one-argument
            // format. Unlike the range-checked entries, any value is accepted and the callback
            // always returns true, so 12.7 gives a name built from 12.
            labels.Add(Device.DeviceModel.RangeA, new DeviceLabelingInfo(StringResolver.GetString(1311495722), (a) =>
            {
                nameFormat = StringResolver.GetString(1311497076);
                range = (int)a.Channels[0].SensorRange.Maximum;
                a.SetName(string.Format(nameFormat, range));
                a.SetFullName(string.Format(nameFormat, range));
                return true;
            }));

            labels.Add(Device.DeviceModel.RangeB, new DeviceLabelingInfo(StringResolver.GetString(1311495745), (a) =>
            {
                nameFormat = StringResolver.GetString(1311497071);
                range = (int)a.Channels[0].SensorRange.Maximum;
                a.SetName(string.Format(nameFormat, range));
                a.SetFullName(string.Format(nameFormat, range));
                return true;
            }));

            labels.Add(Device.DeviceModel.RangeC, new DeviceLabelingInfo(StringResolver.GetString(1311495805), (a) =>
            {
                nameFormat = StringResolver.GetString(1311497099);
                // RangeC and RangeD read channel index 3 instead, so those devices need at least
                // four channels.
                range = (int)a.Channels[3].SensorRange.Maximum;
                a.SetName(string.Format(nameFormat, range));
                a.SetFullName(string.Format(nameFormat, range));
                return true;
            }));

            labels.Add(Device.DeviceModel.RangeD, new DeviceLabelingInfo(StringResolver.GetString(1311495826), (a) =>
            {
                nameFormat = StringResolver.GetString(1311497124);
                range = (int)a.Channels[3].SensorRange.Maximum;
                a.SetName(string.Format(nameFormat, range));
                a.SetFullName(string.Format(nameFormat, range));
                return true;
            }));

            labels.Add(Device.DeviceModel.LCBV300, new DeviceLabelingInfo(StringResolver.GetString(1311499248), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499248));
                return true;
            }));

            labels.Add(Device.DeviceModel.TSTA, new DeviceLabelingInfo(StringResolver.GetString(1311499242), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499242));
                return true;
            }));

            // Back to fixed names. RHHUB below also sets the full name, and the other entries in
            // this run set only the name.
            labels.Add(Device.DeviceModel.RH500, new DeviceLabelingInfo(StringResolver.GetString(1311498758), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498758));
                return true;
            }));

            labels.Add(Device.DeviceModel.RHHUB, new DeviceLabelingInfo(StringResolver.GetString(1311498785), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498785));
                a.SetFullName(StringResolver.GetString(1311498785));
                return true;
            }));

            labels.Add(Device.DeviceModel.RH504, new DeviceLabelingInfo(StringResolver.GetString(1311498837), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498837));
                return true;
            }));

            // AV3330 shares its ID with RHChoiceA23 further down.
            labels.Add(Device.DeviceModel.AV3330, new DeviceLabelingInfo(StringResolver.GetString(1311498827), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498827));
                return true;
            }));

            labels.Add(Device.DeviceModel.RH5XXSERIES, new DeviceLabelingInfo(StringResolver.GetString(1311498849), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498849));
                return true;
            }));

            labels.Add(Device.DeviceModel.CTV, new DeviceLabelingInfo(StringResolver.GetString(1311498902), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498902));
                return true;
            }));

            labels.Add(Device.DeviceModel.HWU2000, new DeviceLabelingInfo(StringResolver.GetString(1311498895), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498895));
                return true;
            }));

            // Accepts the same six ranges and makes the same PSIA unit choice as TCTempPressure.
            // It differs by reading channel 0 and setting no description.
            labels.Add(Device.DeviceModel.TCRange, new DeviceLabelingInfo(StringResolver.GetString(1311495856), (a) =>
            {
                nameFormat = StringResolver.GetString(1311497154);
                labeled = false;
                range = (int)a.Channels[0].SensorRange.Maximum;

                var unitLabel = a.Channels[0].SensorUnit.Base == UnitBase.PSIA ?
                    StringResolver.GetString(1311453503) : StringResolver.GetString(1311497399);

                switch (range)
                {
                    case 30:
                    case 100:
                    case 300:
                    case 500:
                    case 1000:
                    case 5000:
                        // Name and full name use one format with range and unit text as arguments
                        // 0 and 1. A range outside the list leaves both untouched and returns
                        // false.
                        a.SetName(string.Format(nameFormat, range, unitLabel));
                        a.SetFullName(string.Format(nameFormat, range, unitLabel));
                        labeled = true;
                        break;
                }

                return labeled;
            }));

            labels.Add(Device.DeviceModel.HOBOU23, new DeviceLabelingInfo(StringResolver.GetString(1311498919), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498919));
                a.SetFullName(StringResolver.GetString(1311498919));
                return true;
            }));

            labels.Add(Device.DeviceModel.RangeE, new DeviceLabelingInfo(StringResolver.GetString(1311495845), (a) =>
            {
                nameFormat = StringResolver.GetString(1311497215);
                range = (int)a.Channels[0].SensorRange.Maximum;
                a.SetName(string.Format(nameFormat, range));
                a.SetFullName(string.Format(nameFormat, range));
                return true;
            }));

            // RangeF is registered with exactly the same strings and logic as RangeE, so the two
            // models are labeled identically.
            labels.Add(Device.DeviceModel.RangeF, new DeviceLabelingInfo(StringResolver.GetString(1311495845), (a) =>
            {
                nameFormat = StringResolver.GetString(1311497215);
                range = (int)a.Channels[0].SensorRange.Maximum;
                a.SetName(string.Format(nameFormat, range));
                a.SetFullName(string.Format(nameFormat, range));
                return true;
            }));

            labels.Add(Device.DeviceModel.HOBOU4, new DeviceLabelingInfo(StringResolver.GetString(1311498975), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498975));
                return true;
            }));

            labels.Add(Device.DeviceModel.CMBPRO, new DeviceLabelingInfo(StringResolver.GetString(1311498996), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498996));
                return true;
            }));

            labels.Add(Device.DeviceModel.HOBOExt, new DeviceLabelingInfo(StringResolver.GetString(1311498526), (a) =>
            {
                // A device whose features report a display gets the alternate name; otherwise the
                // name equals the registration string.
                var name = a.Features.HasDisplay ? StringResolver.GetString(1311498983) : StringResolver.GetString(1311498526);

                a.SetName(name);

                return true;
            }));

            labels.Add(Device.DeviceModel.PX21x, new DeviceLabelingInfo(StringResolver.GetString(1311498561), (a) =>
            {
                // The runtime type check runs first, so a CTL2000 gets its name whatever
                // HasDisplay reports. Only other devices reach the display test, and the final
                // fallback is the registration string.
                if (a is CTL2000)
                {
                    a.SetName(StringResolver.GetString(1311498549));
                }
                else if (a.Features.HasDisplay)
                {
                    a.SetName(StringResolver.GetString(1311498537));
                }
                else
                {
                    a.SetName(StringResolver.GetString(1311498561));
                }

                return true;
            }));

            labels.Add(Device.DeviceModel.CMBOO, new DeviceLabelingInfo(StringResolver.GetString(1311498613), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498613));
                return true;
            }));

            labels.Add(Device.DeviceModel.PUBE, new DeviceLabelingInfo(StringResolver.GetString(1311498600), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498600));
                return true;
            }));

            labels.Add(Device.DeviceModel.BX17, new DeviceLabelingInfo(StringResolver.GetString(1311498625), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498625));
                return true;
            }));

            labels.Add(Device.DeviceModel.HOBOPRO2, new DeviceLabelingInfo(StringResolver.GetString(1311498674), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498674));
                return true;
            }));

            // Uses the non-legacy voltage helper. The range always comes from the sensor maximum,
            // never from ReferenceRange, and the name is built by two-stage formatting with b as
            // the outer format.
            labels.Add(Device.DeviceModel.VoltDevice, new DeviceLabelingInfo(StringResolver.GetString(1311496724), a =>
            {
                return nameVoltDevice(a, StringResolver.GetString(1311496724));
            }));

            labels.Add(Device.DeviceModel.CFRFrID11, new DeviceLabelingInfo(StringResolver.GetString(1311498666), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498666));
                return true;
            }));

            labels.Add(Device.DeviceModel.CFRFrID18, new DeviceLabelingInfo(StringResolver.GetString(1311498688), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498688));
                return true;
            }));

            labels.Add(Device.DeviceModel.HRUBlu, new DeviceLabelingInfo(StringResolver.GetString(1311498742), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498742));
                return true;
            }));

            labels.Add(Device.DeviceModel.CTPuck, new DeviceLabelingInfo(StringResolver.GetString(1311498244), (a) =>
            {
                // An even major revision gets one name; an odd one gets the registration string.
                // Revision 2 gives the first name and revision 3 the second.
                if (a.ModelInformation.Revision.Major % 2 == 0)
                {
                    a.SetName(StringResolver.GetString(1311498732));
                }
                else
                {
                    a.SetName(StringResolver.GetString(1311498244));
                }

                return true;
            }));

            labels.Add(Device.DeviceModel.CurrentDevice, new DeviceLabelingInfo(StringResolver.GetString(1311496715), a =>
            {
                // The current helper receives the registration string itself as its format, so any
                // placeholder in that resource receives the formatted range and unit.
                return nameCurrentDevice(a, StringResolver.GetString(1311496715));
            }));

            labels.Add(Device.DeviceModel.CO2013, new DeviceLabelingInfo(StringResolver.GetString(1311498298), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498298));
                return true;
            }));

            labels.Add(Device.DeviceModel.NOIN, new DeviceLabelingInfo(StringResolver.GetString(1311498323), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498323));
                return true;
            }));

            labels.Add(Device.DeviceModel.NOUT, new DeviceLabelingInfo(StringResolver.GetString(1311498317), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498317));
                a.SetFullName(StringResolver.GetString(1311498317));
                return true;
            }));

            labels.Add(Device.DeviceModel.ECO, new DeviceLabelingInfo(StringResolver.GetString(1311498338), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498338));
                a.SetFullName(StringResolver.GetString(1311498338));
                return true;
            }));

            labels.Add(Device.DeviceModel.DOU, new DeviceLabelingInfo(StringResolver.GetString(1311498394), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498394));
                return true;
            }));

            labels.Add(Device.DeviceModel.DOUX, new DeviceLabelingInfo(StringResolver.GetString(1311498380), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498380));
                return true;
            }));

            labels.Add(Device.DeviceModel.THChoice, new DeviceLabelingInfo(StringResolver.GetString(1311498406), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498406));
                return true;
            }));

            labels.Add(Device.DeviceModel.HOBON23, new DeviceLabelingInfo(StringResolver.GetString(1311498462), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498462));
                return true;
            }));

            labels.Add(Device.DeviceModel.HOBON4, new DeviceLabelingInfo(StringResolver.GetString(1311498488), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498488));
                return true;
            }));

            // The second volt-device entry uses the same helper with its own base text, so it
            // follows the same format rules.
            labels.Add(Device.DeviceModel.VoltDeviceB, new DeviceLabelingInfo(StringResolver.GetString(1311496739), a =>
            {
                return nameVoltDevice(a, StringResolver.GetString(1311496739));
            }));

            labels.Add(Device.DeviceModel.RETUSB, new DeviceLabelingInfo(StringResolver.GetString(1311498005), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498005));
                return true;
            }));

            labels.Add(Device.DeviceModel.CurrentDeviceB, new DeviceLabelingInfo(StringResolver.GetString(1311496795), a =>
            {
                return nameCurrentDevice(a, StringResolver.GetString(1311496795));
            }));

            labels.Add(Device.DeviceModel.RETUSBN4, new DeviceLabelingInfo(StringResolver.GetString(1311497996), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497996));
                a.SetFullName(StringResolver.GetString(1311497996));
                return true;
            }));

            // RETUSBN23's ID is reused by TempMon further down.
            labels.Add(Device.DeviceModel.RETUSBN23, new DeviceLabelingInfo(StringResolver.GetString(1311498025), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498025));
                return true;
            }));

            labels.Add(Device.DeviceModel.UX90002, new DeviceLabelingInfo(StringResolver.GetString(1311498077), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498077));
                return true;
            }));

            labels.Add(Device.DeviceModel.UX100003, new DeviceLabelingInfo(StringResolver.GetString(1311498104), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498104));
                return true;
            }));

            labels.Add(Device.DeviceModel.UX100011, new DeviceLabelingInfo(StringResolver.GetString(1311498128), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498128));
                return true;
            }));

            labels.Add(Device.DeviceModel.UX120014, new DeviceLabelingInfo(StringResolver.GetString(1311498126), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498126));
                return true;
            }));

            labels.Add(Device.DeviceModel.UX120006, new DeviceLabelingInfo(StringResolver.GetString(1311498152), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498152));
                return true;
            }));

            labels.Add(Device.DeviceModel.UX90001M, new DeviceLabelingInfo(StringResolver.GetString(1311498180), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498180));
                return true;
            }));

            labels.Add(Device.DeviceModel.UX100001, new DeviceLabelingInfo(StringResolver.GetString(1311498208), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498208));
                return true;
            }));

            // BASO reuses Tilt's ID, and BTI below reuses SOX's ID, so changing either resource
            // renames two models.
            labels.Add(Device.DeviceModel.BASO, new DeviceLabelingInfo(StringResolver.GetString(1311499292), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499292));
                return true;
            }));

            labels.Add(Device.DeviceModel.UX375, new DeviceLabelingInfo(StringResolver.GetString(1311497756), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497756));
                return true;
            }));

            labels.Add(Device.DeviceModel.BTI, new DeviceLabelingInfo(StringResolver.GetString(1311499305), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499305));
                return true;
            }));

            labels.Add(Device.DeviceModel.THC, new DeviceLabelingInfo(StringResolver.GetString(1311497782), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497782));
                return true;
            }));

            labels.Add(Device.DeviceModel.RHT, new DeviceLabelingInfo(StringResolver.GetString(1311497810), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497810));
                return true;
            }));

            labels.Add(Device.DeviceModel.PX209, new DeviceLabelingInfo(StringResolver.GetString(1311497802), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497802));
                return true;
            }));

            labels.Add(Device.DeviceModel.RXW, new DeviceLabelingInfo(StringResolver.GetString(1311497824), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497824));
                return true;
            }));

            labels.Add(Device.DeviceModel.AFC, new DeviceLabelingInfo(StringResolver.GetString(1311497883), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497883));
                return true;
            }));

            labels.Add(Device.DeviceModel.PX2x, new DeviceLabelingInfo(StringResolver.GetString(1311497868), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497868));
                return true;
            }));

            labels.Add(Device.DeviceModel.BPS, new DeviceLabelingInfo(StringResolver.GetString(1311497895), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497895));
                return true;
            }));

            labels.Add(Device.DeviceModel.BPST, new DeviceLabelingInfo(StringResolver.GetString(1311497944), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497944));
                return true;
            }));

            labels.Add(Device.DeviceModel.CurrentDisplay, new DeviceLabelingInfo(StringResolver.GetString(1311495894), a =>
            {
                // The format text is built by concatenation: the ID also used for CurrentB, then
                // an extra resolved piece only when the device reports a display, then a shared
                // suffix. That combined text becomes b for nameCurrentDevice, so any placeholder
                // in it receives the formatted range and unit.
                return nameCurrentDevice(a, StringResolver.GetString(1311496999) +
                    (a.Features.HasDisplay ? StringResolver.GetString(1311497959) : string.Empty) +
                    StringResolver.GetString(1311496820));
            }));

            labels.Add(Device.DeviceModel.CurrentDisplayB, new DeviceLabelingInfo(StringResolver.GetString(1311495923), a =>
            {
                // Follows the same pattern, with CurrentC's ID as the prefix. The C and D variants
                // below use prefixes of their own.
                return nameCurrentDevice(a, StringResolver.GetString(1311497055) +
                    (a.Features.HasDisplay ? StringResolver.GetString(1311497959) : string.Empty) +
                    StringResolver.GetString(1311496820));
            }));

            labels.Add(Device.DeviceModel.CurrentDisplayC, new DeviceLabelingInfo(StringResolver.GetString(1311495917), a =>
            {
                return nameCurrentDevice(a, StringResolver.GetString(1311496802) +
                    (a.Features.HasDisplay ? StringResolver.GetString(1311497959) : string.Empty) +
                    StringResolver.GetString(1311496820));
            }));

            labels.Add(Device.DeviceModel.CurrentDisplayD, new DeviceLabelingInfo(StringResolver.GetString(1311495431), a =>
            {
                return nameCurrentDevice(a, StringResolver.GetString(1311496859) +
                    (a.Features.HasDisplay ? StringResolver.GetString(1311497959) : string.Empty) +
                    StringResolver.GetString(1311496820));
            }));

            labels.Add(Device.DeviceModel.DisplayA, new DeviceLabelingInfo(StringResolver.GetString(1311495457), (a) =>
            {
                // The display models build a fixed name from a per-model prefix, the optional
                // display piece and a shared suffix. No channel data is read and the full name is
                // not set, so these callbacks always succeed.
                a.SetName(StringResolver.GetString(1311497935) +
                    (a.Features.HasDisplay ? StringResolver.GetString(1311497959) : string.Empty) +
                    StringResolver.GetString(1311497488));
                return true;
            }));

            labels.Add(Device.DeviceModel.DisplayB, new DeviceLabelingInfo(StringResolver.GetString(1311495514), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497498) +
                    (a.Features.HasDisplay ? StringResolver.GetString(1311497959) : string.Empty) +
                    StringResolver.GetString(1311497488));
                return true;
            }));

            labels.Add(Device.DeviceModel.DisplayC, new DeviceLabelingInfo(StringResolver.GetString(1311495540), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497523) +
                    (a.Features.HasDisplay ? StringResolver.GetString(1311497959) : string.Empty) +
                    StringResolver.GetString(1311497488));
                return true;
            }));

            labels.Add(Device.DeviceModel.DisplayD, new DeviceLabelingInfo(StringResolver.GetString(1311495534), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497512) +
                    (a.Features.HasDisplay ? StringResolver.GetString(1311497959) : string.Empty) +
                    StringResolver.GetString(1311497488));
                return true;
            }));

            labels.Add(Device.DeviceModel.DisplayE, new DeviceLabelingInfo(StringResolver.GetString(1311495560), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497537) +
                    (a.Features.HasDisplay ? StringResolver.GetString(1311497959) : string.Empty) +
                    StringResolver.GetString(1311497488));
                return true;
            }));

            labels.Add(Device.DeviceModel.DisplayF, new DeviceLabelingInfo(StringResolver.GetString(1311495586), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497590) +
                    (a.Features.HasDisplay ? StringResolver.GetString(1311497959) : string.Empty) +
                    StringResolver.GetString(1311497488));
                return true;
            }));

            labels.Add(Device.DeviceModel.DisplayG, new DeviceLabelingInfo(StringResolver.GetString(1311495645), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497580) +
                    (a.Features.HasDisplay ? StringResolver.GetString(1311497959) : string.Empty) +
                    StringResolver.GetString(1311497488));
                return true;
            }));

            labels.Add(Device.DeviceModel.DisplayH, new DeviceLabelingInfo(StringResolver.GetString(1311495668), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497602) +
                    (a.Features.HasDisplay ? StringResolver.GetString(1311497959) : string.Empty) +
                    StringResolver.GetString(1311497488));
                return true;
            }));

            labels.Add(Device.DeviceModel.VoltDisplay, new DeviceLabelingInfo(StringResolver.GetString(1311495663), a =>
            {
                // The voltage display variants pass the concatenated text to the legacy helper,
                // which appends it unformatted before the separator and range text. VoltDisplay
                // and VoltDisplayB reuse the VoltageB and VoltageC IDs as their prefixes.
                return nameLegacyVoltDevice(a, StringResolver.GetString(1311496988) +
                    (a.Features.HasDisplay ? StringResolver.GetString(1311497959) : string.Empty) +
                    StringResolver.GetString(1311496820));
            }));

            labels.Add(Device.DeviceModel.VoltDisplayB, new DeviceLabelingInfo(StringResolver.GetString(1311495175), a =>
            {
                return nameLegacyVoltDevice(a, StringResolver.GetString(1311497011) +
                    (a.Features.HasDisplay ? StringResolver.GetString(1311497959) : string.Empty) +
                    StringResolver.GetString(1311496820));
            }));

            labels.Add(Device.DeviceModel.VoltDisplayC, new DeviceLabelingInfo(StringResolver.GetString(1311495228), a =>
            {
                return nameLegacyVoltDevice(a, StringResolver.GetString(1311496880) +
                    (a.Features.HasDisplay ? StringResolver.GetString(1311497959) : string.Empty) +
                    StringResolver.GetString(1311496820));
            }));

            labels.Add(Device.DeviceModel.VoltDisplayD, new DeviceLabelingInfo(StringResolver.GetString(1311495253), a =>
            {
                return nameLegacyVoltDevice(a, StringResolver.GetString(1311496868) +
                    (a.Features.HasDisplay ? StringResolver.GetString(1311497959) : string.Empty) +
                    StringResolver.GetString(1311496820));
            }));

            // Fixed-name entries resume here; each sets only the name and always returns true.
            labels.Add(Device.DeviceModel.BPS128, new DeviceLabelingInfo(StringResolver.GetString(1311497656), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497656));
                return true;
            }));

            labels.Add(Device.DeviceModel.BPS128T, new DeviceLabelingInfo(StringResolver.GetString(1311497681), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497681));
                return true;
            }));

            labels.Add(Device.DeviceModel.MVChoiceV23, new DeviceLabelingInfo(StringResolver.GetString(1311497672), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497672));
                return true;
            }));

            labels.Add(Device.DeviceModel.MVChoiceA23, new DeviceLabelingInfo(StringResolver.GetString(1311497727), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497727));
                return true;
            }));

            labels.Add(Device.DeviceModel.RHChoiceV23, new DeviceLabelingInfo(StringResolver.GetString(1311497236), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497236));
                return true;
            }));

            // RHChoiceA23 uses AV3330's ID, so both models share a name.
            labels.Add(Device.DeviceModel.RHChoiceA23, new DeviceLabelingInfo(StringResolver.GetString(1311498827), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498827));
                return true;
            }));

            // TempMon uses RETUSBN23's ID.
            labels.Add(Device.DeviceModel.TempMon, new DeviceLabelingInfo(StringResolver.GetString(1311498025), (a) =>
            {
                a.SetName(StringResolver.GetString(1311498025));
                return true;
            }));

            // CTEMP uses LCBA1000's ID.
            labels.Add(Device.DeviceModel.CTEMP, new DeviceLabelingInfo(StringResolver.GetString(1311499170), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499170));
                return true;
            }));

            // PX1 uses CCBV's ID.
            labels.Add(Device.DeviceModel.PX1, new DeviceLabelingInfo(StringResolver.GetString(1311499224), (a) =>
            {
                a.SetName(StringResolver.GetString(1311499224));
                return true;
            }));

            labels.Add(Device.DeviceModel.UX1001, new DeviceLabelingInfo(StringResolver.GetString(1311497229), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497229));
                return true;
            }));

            labels.Add(Device.DeviceModel.RXW420, new DeviceLabelingInfo(StringResolver.GetString(1311497256), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497256));
                return true;
            }));

            // Last entry. A model that is never added in this method gets no entry from this label
            // in the dictionary.
            labels.Add(Device.DeviceModel.RXWV, new DeviceLabelingInfo(StringResolver.GetString(1311497283), (a) =>
            {
                a.SetName(StringResolver.GetString(1311497283));
                return true;
            }));
        }

        #endregion
    }
}
