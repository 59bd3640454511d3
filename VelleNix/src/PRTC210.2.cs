/*
 * Takes everything from PRTC110 except the name, the icon and the pressure channel. The pressure
 * channel is built here as a big-endian PR2000 type 4 channel.
 */
using System;
using VelleNix.Configuration;
using System.Drawing;
using VelleNix.Channels;
using MTCommon;
using VelleNix.Properties;

using sint16 = System.Int16;
using uint8 = System.Byte;
using uint16 = System.UInt16;

namespace VelleNix
{
	internal class PRTC210 : PRTC110
	{
		internal PRTC210(ModelInformation modelInformation)
			: base(modelInformation)
		{
		}

		/// <summary>
		/// The base name setup runs first, so every field it sets other than Name is kept.
		/// </summary>
		protected override void InitializeName() { base.InitializeName(); Name = "PRTC210"; }

		protected override void InitializeIcon() => Icon = Resources.PRTC210;

		protected override Channel InitializePressureChannel(int gainCode)
		{
			// The gain code is passed on as the pressure channel type.
			return new PR2000Type4PressureChannel(gainCode, Endianness.BigEndian);
		}

	}
}
