/*
 * Builds a channel heading from a resource title format, the session run number and the
 * description, appending a formatted name only when one is non-blank.
 */
using VelleNix.Channels;

internal static class ChannelExtensions
{
    internal static string ToHeadingFormat(this Channel channel, int sessionRunNumber)
    {
        return string.Format(LORRIRIA.Properties.Resources.ChannelTitleFormat, sessionRunNumber, channel.Description + (string.IsNullOrWhiteSpace(channel.Name) ? string.Empty : string.Format(StringResolver.GetString(1311466426), channel.Name)));
    }
}
