/*
 * Keeps a device paired with a folder path; both values are set once in the constructor and are
 * only read afterwards through the two properties.
 */
namespace LORRIRIA {
    public class RealTimeDeviceSaveFolderPair {

        #region | Member Variables |

        private readonly VelleNix.Device _device;
        private readonly string _saveFolder;

        #endregion | Member Variables |

        /// <summary>
        /// Neither argument is checked, so a null device or folder is stored as given.
        /// </summary>
        public RealTimeDeviceSaveFolderPair(VelleNix.Device device, string folder) {
            _device = device;
            _saveFolder = folder;
        }

        public VelleNix.Device Device { get { return _device; } }
        public string SaveFolder { get { return _saveFolder; } }

    }
}
