/*
 * Chooses which sections make up a device's printed property sheet. The constructor hands the page
 * area and title selector to the base generator. The general section always comes first.
 * Calibration, alarm, trigger, engineering-unit and wireless sections are then appended in that
 * order when the device's features or type call for them.
 */
using VelleNix;
using LORRIRIA.Printing.DeviceProperties.Entries;
using System;
using System.Collections.Generic;
using System.Windows;

namespace LORRIRIA.Printing.DeviceProperties
{
    public class DevicePropertiesDocumentGenerator : GridListDocumentGenerator<Device>
    {
        public DevicePropertiesDocumentGenerator(Rect printablePageArea, Func<Device, string> titleSelector) : base(printablePageArea, titleSelector)
        {
        }

        protected override IEnumerable<IGridListSection<Device>> GetSections(VelleNix.Device source)
        {
            List<IGridListSection<Device>> sections = new List<IGridListSection<Device>>();

            sections.Add(new GeneralDeviceGridListSection());

            if (source.Features.RequiresCalibration)
            {
                sections.Add(new CalibrationDeviceGridListSection());
            }
		
            if (source.Features.AlarmFeatures.HasAlarm)
            {
                // Three device types get the board-style alarm section, and every other
                // alarm-capable device gets the standard one.
                if (source is VelleNix.BoardWMiWiDevice || source is VelleNix.BoardWMiWiDeviceOffline || source is VelleNix.Definitions.VFC2000)
                {
                    sections.Add(new BoardWAlarmDeviceGridListSection());
                }
                else
                {
                    sections.Add(new StandardAlarmDeviceGridListSection());
                }
            }

            if (source.Features.TriggerFeatures.HasTrigger)
            {
                // Shock triggers use their own section, and other trigger types use the standard
                // trigger section.
                if (source.Features.TriggerFeatures.TriggerType.IsShock())
                {
                    sections.Add(new TriggerGridListSection());
                }
                else
                {
                    sections.Add(new StandardTriggerDeviceGridListSection());
                }
            }

            if (source.Features.HasEngineeringUnits)
            {
                sections.Add(new EngineeringUnitDeviceGridListSection());
            }

            // Only the two board device types get the wireless section; VFC2000 is not among them
            // even though it shares the board alarm section.
            if (source is VelleNix.BoardWMiWiDevice || source is VelleNix.BoardWMiWiDeviceOffline)
            {
                sections.Add(new WirelessDeviceGridListSection());
            }

            return sections;
        }
    }
}
