/*
 * Reuses the PRHTemp101 channels and calibration layout, enables wraparound, sets a 1024 minimum
 * packet size, and gives the device its own name and icon.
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
	internal class PRHTemp110 : PRHTemp101
	{
		internal PRHTemp110(ModelInformation m_mid) : base(m_mid)
		{
			Features.HasWraparound = true;
			MinPacketSize = 1024;
		}

		/// <summary>
		/// Calling the base first keeps PRHTemp101's Description while Name is replaced.
		/// </summary>
		protected override void InitializeName() { base.InitializeName(); Name = "PRHTemp110"; DefaultID = "RHTEMPXXXXXXXX"; }

		protected override void InitializeIcon() => Icon = Resources._110;
	}
}
