using System;
using VelleNix;

namespace LORRIRIA.PrivateLabel
{
	/// <summary>
	/// Device labeling info.
	/// </summary>
	public sealed class DeviceLabelingInfo
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceLabelingInfo"/> class.
		/// </summary>
		/// <param name="defaultName">Default name.</param>
		/// <param name="labelFunc">Label function.</param>
		internal DeviceLabelingInfo(string defaultName, Func<Device, bool> labelFunc)
		{
			// The constructor is internal, so only this assembly creates these. Both values are
			// stored as given without checks, and Label decides for each device.
			this.DefaultName = defaultName;
			this.Label = labelFunc;
		}

		/// <summary>
		/// Gets the devices default name.
		/// </summary>
		public string DefaultName { get; private set; }

		/// <summary>
		/// Gets a predicate to determine if the device should be labeled.
		/// </summary>
		public Func<Device, bool> Label { get; private set; }
	}
}
