/*
 * Lets a formatter serialize a Device as two byte arrays, its configuration and its model
 * information bytes, and on deserialization builds a virtual device from those same arrays.
 */
using VelleNix;
using LORRIRIA.Database;
using System.Data.Common;
using System.Runtime.Serialization;
using System.Security.Permissions;

internal sealed class DeviceSerializationSurrogate : ISerializationSurrogate
{
	public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
	{
		info.AddValue("Configuration", ((Device)obj).Configuration);
		info.AddValue("ModelInformation", ((Device)obj).ModelInformation.Bytes);
	}

	public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
	{
		byte[] modelInformation = (byte[])info.GetValue("ModelInformation", typeof(byte[]));
		byte[] configuration = (byte[])info.GetValue("Configuration", typeof(byte[]));
		// The returned device takes the place of obj, which is left unused.
		return Device.CreateVirtualDevice(modelInformation, configuration);
	}
}
