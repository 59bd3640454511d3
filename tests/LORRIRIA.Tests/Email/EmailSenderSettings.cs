// Beside 005's EmailSender.cs, built into the tests from its own source: the two things it reads that
// can't load under Mono. LORRIRIA's Settings holds a WPF-typed property (WindowState), and
// ApplicationSettingsBase reflects over every property, which needs PresentationFramework, absent on
// Mono; PrivateLabelInfo holds a PresentationCore field (its logo). Only the members EmailSender and
// the cloud code built here (CloudManager) read.
namespace LORRIRIA.Properties
{
    internal sealed class Settings
    {
        public static Settings Default { get; } = new Settings();

        public string MailFrom { get; set; }
    }
}

namespace LORRIRIA.PrivateLabel
{
    internal sealed class PrivateLabelInfo
    {
        public string SoftwareTitle { get; set; }

        public string CompanyCode { get; set; }
    }

    internal static class PrivateLabel
    {
        public static PrivateLabelInfo LabelingInformation { get; } = new PrivateLabelInfo();
    }
}
