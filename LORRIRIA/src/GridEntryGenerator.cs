/*
 * Builds a named grid list entry whose value text is the gain and unit, a comma, then an enabled
 * or disabled label taken from the pulse-adjusted flag.
 */
using LORRIRIA.Printing;
using VelleNix.Units;

internal sealed class GridEntryGenerator : IGridListEntryFactory3<double, string, bool>
{
	public GridListEntry GenerateEntry(string name, double gain, string unit, bool pulseAdjusted)
	{
		GridListEntry entry = new GridListEntry();
		entry.Name = name;
		entry.Value = $"{gain} {unit}, {(pulseAdjusted ? LORRIRIA.Properties.Resources.Enabled : LORRIRIA.Properties.WorkflowsRes.Disabled)}";
		return entry;
	}
}
