/*
 * Builds a display heading for a channel by putting an index and a composed name into a resource
 * format string.
 */
using VelleNix;
using VelleNix.Channels;
using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace LORRIRIA
{
    internal static class Extensions
    {
        /// <summary>
        /// Gets supported format of <see cref="VelleNix.Channels.Channel"/> as a string
        /// </summary>
        /// <returns>format</returns>
        internal static string ToHeadingFormat(this Channel channel, int index)
        {
            string channelTitle = Properties.Resources.ChannelTitleFormat;
            // The name is the description alone, or the description followed by " (name)" when the
            // channel name is not blank.
            string name = channel.Description + (String.IsNullOrWhiteSpace(channel.Name) ? string.Empty : String.Format(" ({0})", channel.Name));
            return String.Format(channelTitle, index, name);
        }

    }
}
