using ActiproSoftware.Windows.Controls.Docking;
using VelleNix;
using MTCommon;
using LORRIRIA.PrivateLabel;
using LORRIRIA.Properties;
using System.Runtime.Versioning;
using System.Windows;

namespace LORRIRIA.PrivateLabel
{
    /// <summary>
    /// A static class for private labeling support. This class has a static instance 
    /// of a <see cref="PrivateLabelInfo"/> type specific to a given private labeling
    /// configuration.
    /// </summary>
    public static class PrivateLabel
    {
        /// <summary>
        /// Holds the label chosen once in the static constructor; the class offers no way to
        /// replace it, so every caller shares this one instance.
        /// </summary>
        private static PrivateLabelInfo info;

        static PrivateLabel()
        {
            // Touching any member of this class first runs this line, which in turn runs the
            // chosen label's static constructor and base constructor.
            info = VelleNixPrivateLabelInfo.Instance;
        }

        /// <summary>
        /// Gets the private labeling information for this application.
        /// </summary>
        public static PrivateLabelInfo LabelingInformation
        {
            get
            {
                return info;
            }
        }
    }
}
