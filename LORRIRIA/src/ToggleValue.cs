/*
 * Pairs an on/off flag with a numeric value in a mutable struct.
 */
using VelleNix.Channels;

struct ToggleValue
{
    public bool IsEnabled { get; set; }
    public double Value { get; set; }
}
