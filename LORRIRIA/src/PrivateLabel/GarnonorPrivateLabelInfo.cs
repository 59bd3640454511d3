/*
 * Supplies the renaming rules this private label applies to devices and interface text, as a
 * singleton subclass of PrivateLabelInfo. PopulateInterfaceLabels adds fixed caption and
 * description strings keyed by dotted names. PopulateDeviceLabeling maps each DeviceModel to a
 * DeviceLabelingInfo whose lambda renames a device object, sets its description and returns
 * whether it labeled it. Most lambdas label unconditionally. The two pressure models pick a name
 * from a channel's sensor range and unit, and two other models branch on a subtype bit or on the
 * revision. The two pressure lambdas share four local variables captured from
 * PopulateDeviceLabeling.
 */
using System.Collections;
using System.Collections.Generic;
using VelleNix;
using MTCommon.Extensions;
using DeviceModel = VelleNix.Device.DeviceModel;

namespace LORRIRIA.PrivateLabel
{
    /// <summary>
    /// Private Labeling information for Garnonor
    /// </summary>
    public sealed class GarnonorPrivateLabelInfo : PrivateLabelInfo
    {
        /// <summary>
        /// The single instance is created by the static constructor, which the runtime runs once
        /// before Instance is first read. The private constructor stops any other instance from
        /// being made.
        /// </summary>
        private static readonly GarnonorPrivateLabelInfo instance;
        static GarnonorPrivateLabelInfo() { instance = new GarnonorPrivateLabelInfo(); }
        private GarnonorPrivateLabelInfo() { }
        /// <summary>
        /// Gets an instance of this class.
        /// </summary>
        public static GarnonorPrivateLabelInfo Instance
        {
            get { return instance; }
        }

        /// <inheritdoc />
        public override string ExeName
        {
            // ExeName and CompanyCode are fixed strings for this label and do not depend on any
            // device or setting.
            get { return "Intellicheck Setup"; }
        }

        /// <inheritdoc />
        public override string CompanyCode
        {
            get { return "Garnonor"; }
        }

        /// <inheritdoc />
        protected override void PopulateInterfaceLabels(IDictionary labels)
        {
            // IDictionary.Add throws ArgumentException when the key is already present, so each
            // key may appear only once in the dictionary passed in. The same caption text is
            // reused under two different keys below.
            labels.Add("Tool.ExternalSensor.Caption", "IntelliCheck Sensor");
            labels.Add("TemperatureSensor.IsThermistor.Caption", "Intellicheck Setup");
            labels.Add("Tool.InternalSensor.Caption", "Intellicheck Setup");
            labels.Add("LORRIRIA.Caption", "Intellicheck");
            labels.Add("TemperatureSensor.IsThermistor.Description", "Garnonor Thermistor");
        }

        /// <inheritdoc />
        protected override void PopulateDeviceLabeling(IDictionary labels)
        {
            // These four locals are captured by both the PX100 and the MX100 lambdas, so they form
            // one shared set of variables rather than per-call state. Each of those lambdas
            // assigns range, unit and description and resets labeled before reading them, so a
            // value left by an earlier call never decides the result.
            var range = 0;
            var unit = default(VelleNix.Units.UnitBase);
            var description = string.Empty;
            var labeled = false;

            labels.Add(DeviceModel.DLWLData16,
                new DeviceLabelingInfo("Pressure(PSI)", a =>
                {
                    // When bit 0 of the device's subtype is set, the device is named and described
                    // as the vented variant; otherwise it gets the other name and description.
                    // Both branches return true, so this model is always labeled.
                    if (a.ModelInformation.Subtype.BitTest(0))
                    {
                        a.SetName("Vented(ths.)");
                        a.SetDescription(LORRIRIA.Properties.PrivateLabelRes.VentedWaterLevelDataLogger);
                    }
                    else
                    {
                        a.SetName("Pressure(PSI)");
                        a.SetDescription(LORRIRIA.Properties.PrivateLabelRes.UnventedWaterLevelDataLogger);
                    }
                    return true;
                })
            );

            labels.Add(DeviceModel.DLWLData32,
                new DeviceLabelingInfo("SX-100", a =>
                {
                    a.SetName("SX-100");
                    a.SetDescription(LORRIRIA.Properties.PrivateLabelRes.SubmersibleTemperatureDataLogger);
                    return true;
                })
            );

            labels.Add(DeviceModel.DLWLData16Ext,
                new DeviceLabelingInfo("High Temp", a =>
                {
                    a.SetName("High Temp");
                    a.SetDescription(LORRIRIA.Properties.PrivateLabelRes.HighTemperatureDataLogger);
                    return true;
                })
            );

            labels.Add(DeviceModel.DLWLDataM16Ext,
                new DeviceLabelingInfo("Portable", a =>
                {
                    a.SetName("Portable");
                    a.SetDescription(LORRIRIA.Properties.PrivateLabelRes.PortableTemperatureDataLogger);
                    return true;
                })
            );

            // These three entries set a fixed name and description and always return true. None of
            // them calls SetFullName, so the device keeps whatever full name it already had.
            labels.Add(DeviceModel.XX170Series, new DeviceLabelingInfo("X8-170", a => { a.SetName("X8-170"); a.SetDescription("RH/Temp"); return true; }));
            labels.Add(DeviceModel.XX170RH, new DeviceLabelingInfo("X8-170", a => { a.SetName("X8-170"); a.SetDescription("RH/Temp"); return true; }));
            labels.Add(DeviceModel.XX171Series, new DeviceLabelingInfo("X8-171", a => { a.SetName("X8-171"); a.SetDescription(LORRIRIA.Properties.PrivateLabelRes.RHTempDescGarnonor); return true; }));

            labels.Add(DeviceModel.PX100, new DeviceLabelingInfo("Pressure(PSI)", a =>
            {
                labeled = false;
                // The maximum sensor range of the channel at index 1 decides the model name. The
                // cast to int truncates: a maximum of 100.0 gives 100 and matches a case, while
                // 99.9 gives 99, matches none and leaves labeled false.
                range = (int)a.Channels[1].SensorRange.Maximum;
                unit = a.Channels[1].SensorUnit.Base;
                // The description is formatted before the switch, so it is built even when no case
                // matches and is then not applied. For a 300 range it receives 300 and the text of
                // unit.ToString().
                description = string.Format(LORRIRIA.Properties.PrivateLabelRes.PressureTemperatureDataLoggerRangeFormat, range, unit.ToString());
                // For example, a 30 range with a PSIA unit gives PTM-030, and any other unit gives
                // STPTM-030. The chosen name is then copied into the full name, so SetName must
                // run before SetFullName reads a.Name.
                switch (range)
                {
                    case 30:
                        {
                            // A PSI (absolute) unit gets the PTM prefix; any other unit base gets
                            // the STPTM prefix.
                            if(unit == VelleNix.Units.UnitBase.PSIA)
                                a.SetName("PTM-030");
                            else
                                a.SetName("STPTM-030");

                            a.SetFullName(a.Name);
                            a.SetDescription(description);
                            labeled = true;
                        }
                        break;
                    case 100:
                        {
                            if(unit == VelleNix.Units.UnitBase.PSIA)
                                a.SetName("PTM-100");
                            else
                                a.SetName("STPTM-100");
                            a.SetFullName(a.Name);
                            a.SetDescription(description);
                            labeled = true;
                        }
                        break;
                    case 300:
                        {
                            if(unit == VelleNix.Units.UnitBase.PSIA)
                                a.SetName("PTM-300");
                            else
                                a.SetName("STPTM-300");

                            a.SetFullName(a.Name);
                            a.SetDescription(description);
                            labeled = true;
                        }
                        break;
                    case 500:
                        {
                            if(unit == VelleNix.Units.UnitBase.PSIA)
                                a.SetName("PTM-500");
                            else
                                a.SetName("STPTM-500");

                            a.SetFullName(a.Name);
                            a.SetDescription(description);
                            labeled = true;
                        }
                        break;
                    case 1000:
                        {
                            // At 1000 and 5000 only a PSI (absolute) unit is labeled; any other unit
                            // leaves labeled false.
                            if(unit == VelleNix.Units.UnitBase.PSIA)
                            {
                                a.SetName("PTM-1000");
                                a.SetFullName(a.Name);
                                a.SetDescription(description);
                                labeled = true;
                            }
                        }
                        break;
                    case 5000:
                        {
                            if(unit == VelleNix.Units.UnitBase.PSIA)
                            {
                                a.SetName("PTM-5000");
                                a.SetFullName(a.Name);
                                a.SetDescription(description);
                                labeled = true;
                            }
                        }
                        break;
                }
                // False is returned for a range not listed above or for a non-PSI unit at
                // 1000 or 5000, so the device keeps whatever labeling it already had.
                return labeled;
            }));

            // Fixed names and descriptions again, without touching the full name.
            labels.Add(DeviceModel.UX100SeriesT, new DeviceLabelingInfo("U8-001", a => { a.SetName("U8-001"); a.SetDescription("Temp/External Temp"); return true; }));
            labels.Add(DeviceModel.UX100002Series, new DeviceLabelingInfo("U8-000", a => { a.SetName("U8-000"); a.SetDescription("0-2.5V Input"); return true; }));
            labels.Add(DeviceModel.UX100SeriesRH, new DeviceLabelingInfo("U8-101", a => { a.SetName("U8-101"); a.SetDescription(LORRIRIA.Properties.PrivateLabelRes.RHTempDescGarnonor); return true; }));

            // Unlike the fixed entries above, this one also copies the new name into the full
            // name.
            labels.Add(DeviceModel.PR100Series, new DeviceLabelingInfo("PRU-110", a =>
            {
                a.SetName("PRU-110");
                a.SetFullName(a.Name);
                a.SetDescription(LORRIRIA.Properties.PrivateLabelRes.PRHTempDescGarnonor);
                return true;
            }));

            labels.Add(DeviceModel.MX100, new DeviceLabelingInfo("Pressure(PSI)", a =>
            {
                labeled = false;
                // This follows the same scheme as the PX100 entry, but it reads channel index 0
                // and uses the PM/SPM prefixes with the pressure-only description format. For
                // example, range 500 with a non-PSIA unit gives SPM-500, while range 1000 with a
                // non-PSIA unit returns false.
                range = (int)a.Channels[0].SensorRange.Maximum;
                unit = a.Channels[0].SensorUnit.Base;
                description = string.Format(LORRIRIA.Properties.PrivateLabelRes.PressureDataLoggerRangeFormat, range, unit.ToString());
                switch (range)
                {
                    case 30:
                        {
                            if(unit == VelleNix.Units.UnitBase.PSIA)
                                a.SetName("PM-030");
                            else
                                a.SetName("SPM-030");

                            a.SetFullName(a.Name);
                            a.SetDescription(description);
                            labeled = true;
                        }
                        break;
                    case 100:
                        {
                            if(unit == VelleNix.Units.UnitBase.PSIA)
                                a.SetName("PM-100");
                            else
                                a.SetName("SPM-100");
                            a.SetFullName(a.Name);
                            a.SetDescription(description);
                            labeled = true;
                        }
                        break;
                    case 300:
                        {
                            if(unit == VelleNix.Units.UnitBase.PSIA)
                                a.SetName("PM-300");
                            else
                                a.SetName("SPM-300");

                            a.SetFullName(a.Name);
                            a.SetDescription(description);
                            labeled = true;
                        }
                        break;
                    case 500:
                        {
                            if(unit == VelleNix.Units.UnitBase.PSIA)
                                a.SetName("PM-500");
                            else
                                a.SetName("SPM-500");

                            a.SetFullName(a.Name);
                            a.SetDescription(description);
                            labeled = true;
                        }
                        break;
                    case 1000:
                        {
                            if(unit == VelleNix.Units.UnitBase.PSIA)
                            {
                                a.SetName("PM-1000");
                                a.SetFullName(a.Name);
                                a.SetDescription(description);
                                labeled = true;
                            }
                        }
                        break;
                    case 5000:
                        {
                            if(unit == VelleNix.Units.UnitBase.PSIA)
                            {
                                a.SetName("PM-5000");
                                a.SetFullName(a.Name);
                                a.SetDescription(description);
                                labeled = true;
                            }
                        }
                        break;
                }
                return labeled;
            }));

            labels.Add(DeviceModel.XX173Series, new DeviceLabelingInfo("X8-173 Rev0", a =>
            {
                // Only the parity of the major revision is checked. Major 2 gives Rev 0 and major
                // 3 gives Rev 1, so every even revision, including 0, is named Rev 0 and every odd
                // one Rev 1.
                if (a.ModelInformation.Revision.Major % 2 == 0)
                    a.SetName("X8-173 Rev 0");
                else
                    a.SetName("X8-173 Rev 1");
                a.SetFullName(a.Name);
                a.SetDescription(LORRIRIA.Properties.PrivateLabelRes.HighTemperatureDataLogger);
                return true;
            }));

            labels.Add(DeviceModel.XX172Series, new DeviceLabelingInfo("X8-172", a =>
            {
                a.SetName("X8-172");
                a.SetFullName(a.Name);
                // These two descriptions come from the device library's DeviceRes resources rather
                // than from PrivateLabelRes.
                a.SetDescription(VelleNix.Properties.DeviceRes.TempDesc);
                return true;
            }));

            labels.Add(DeviceModel.DTX250R, new DeviceLabelingInfo("X8-250", a =>
            {
                a.SetName("X8-250");
                a.SetFullName(a.Name);
                a.SetDescription(VelleNix.Properties.DeviceRes.RHTempDesc);
                return true;
            }));

            // SX100Series gets the same name and description as the DLWLData32 entry above, and
            // neither entry sets the full name.
            labels.Add(DeviceModel.SX100Series, new DeviceLabelingInfo("SX-100", a =>
            {
                a.SetName("SX-100");
                a.SetDescription(LORRIRIA.Properties.PrivateLabelRes.SubmersibleTemperatureDataLogger);
                return true;
            }));
        }
    }
}
