/*
 * Pairs a device with a folder path, both set once in the constructor and exposed read-only, so
 * the two travel together as one value.
 */
using VelleNix;

namespace LORRIRIA
{
    public class RealTimeDeviceSaveFolderPair
    {
        private readonly Device _device;
        private readonly string _saveFolder;

        public RealTimeDeviceSaveFolderPair(Device device, string folder)
        {
            _device = device;
            _saveFolder = folder;
        }

        public Device Device
        {
            get { return _device; }
        }

        public string SaveFolder
        {
            get { return _saveFolder; }
        }
    }
}
