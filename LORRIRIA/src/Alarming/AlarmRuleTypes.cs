/*
 * Enumerations for alarm rules: the comparison a rule makes, the unit of its interval, the action
 * it triggers and how often that action fires. Threshold values carry resource-based descriptions,
 * while action values carry fixed English descriptions.
 */
namespace LORRIRIA.Alarming
{
    using MTCommon;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    public enum AlarmRuleThreshold
    {
        [LocalizableDescription(nameof(Properties.Resources.AboveLowercase), typeof(Properties.Resources))]
        Above,
        [LocalizableDescription(nameof(Properties.Resources.BelowLowercase), typeof(Properties.Resources))]
        Below,
        [LocalizableDescription(nameof(Properties.Resources.ChangesByLowercase), typeof(Properties.Resources))]
        ChangesBy
    }

    public enum AlarmRuleThresholdInterval
    {
        Hours,
        Minutes,
        Seconds,
        Readings
    }

    public enum AlarmRuleAction
    {
        /// <summary>
        /// No action chosen yet; the alarm part list makes such a new action an e-mail action.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Real actions are numbered explicitly from zero, so Unknown at -1 sorts before each of
        /// them and never collides with a stored action code.
        /// </summary>
        [Description("Show on-screen notification")]
        Popup = 0,
        [Description("Send email or text")]
        EmailText = 1,
        [Description("Run program")]
        Execute = 2,
        [Description("Ignore further alarm rules")]
        IgnoreFurtherRules = 3,
    }

    public enum AlarmActionFrequency
    {
        FirstTime,
        Custom
    }
}
