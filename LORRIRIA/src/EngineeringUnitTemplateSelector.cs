/*
 * Chooses the WPF data template for a device's engineering-unit display from the device's
 * features. Items that are not devices, and devices without engineering units, get an empty
 * template. Devices whose units vary per channel get MultiChannelTemplate, and the rest get
 * SingleChannelTemplate. Both templates are assigned from outside through the properties.
 */
using System.Windows;
using System.Windows.Controls;

namespace LORRIRIA
{
    public class EngineeringUnitTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _singleChannelTemplate;
        public DataTemplate SingleChannelTemplate
        {
            get => _singleChannelTemplate;
            set => _singleChannelTemplate = value;
        }

        private DataTemplate _multiChannelTemplate;
        public DataTemplate MultiChannelTemplate
        {
            get => _multiChannelTemplate;
            set => _multiChannelTemplate = value;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            VelleNix.Device device = item as VelleNix.Device;
            if (device == null)
                return new DataTemplate();

            if (!device.Features.HasEngineeringUnits)
                return new DataTemplate();

            // This check runs after HasEngineeringUnits, so a device only gets either channel
            // template when it has engineering units.
            if (device.Features.HasChannelIndependentEngineeringUnits)
                return MultiChannelTemplate;

            return SingleChannelTemplate;
        }
    }
}
