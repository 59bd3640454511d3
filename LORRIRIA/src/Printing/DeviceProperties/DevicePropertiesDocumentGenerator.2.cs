/*
 * Chooses which sections make up a device's properties document, based on the device's type and
 * feature flags. The general section always comes first. Calibration, alarm, trigger, engineering
 * unit and wireless sections follow in that order when the device supports them.
 */
using System.Collections.Generic;
using VelleNix;
using LORRIRIA.Printing.DeviceProperties;

namespace LORRIRIA.Printing.DeviceProperties
{
    public class DevicePropertiesDocumentGenerator : GridListDocumentGenerator<VelleNix.Device>
    {
        protected override IEnumerable<IGridListSection<VelleNix.Device>> GetSections(VelleNix.Device source)
        {
            List<IGridListSection<VelleNix.Device>> sections = new List<IGridListSection<VelleNix.Device>>();

            sections.Add(new GeneralDeviceGridListSection());

            // Calibration
            if (source.Features.RequiresCalibration) { sections.Add(new CalibrationDeviceGridListSection()); }

            // Alarm
            if (source.Features.AlarmFeatures.HasAlarm)
            {
                // The two BoardWMiWi device types and VFC2000 use
                // BoardWAlarmDeviceGridListSection. Every other alarm-capable device uses the
                // standard alarm section.
                if (source is VelleNix.Definitions.BoardWMiWiDevice || source is VelleNix.Definitions.BoardWMiWiDeviceOffline
                    || source is VelleNix.Definitions.VFC2000) { sections.Add(new BoardWAlarmDeviceGridListSection()); }
                else { sections.Add(new StandardAlarmDeviceGridListSection()); }
            }

            // Trigger
            if (source.Features.TriggerFeatures.HasTrigger)
            {
                // Shock trigger types get their own section, and all other trigger types share the
                // standard one.
                if (source.Features.TriggerFeatures.TriggerType.IsShock()) { sections.Add(new ShockTriggerDeviceGridListSection()); }
                else { sections.Add(new StandardTriggerDeviceGridListSection()); }
            }

            // Engineering unit
            if (source.Features.HasEngineeringUnits) { sections.Add(new EngineeringUnitDeviceGridListSection()); }

            // Wireless
            if (source is VelleNix.Definitions.BoardWMiWiDevice || source is VelleNix.Definitions.BoardWMiWiDeviceOffline) { sections.Add(new WirelessDeviceGridListSection()); }

            return sections;
        }
    }
}
