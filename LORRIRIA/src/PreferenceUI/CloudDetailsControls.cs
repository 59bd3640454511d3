using System.Windows.Controls;

namespace LORRIRIA.PreferenceUI
{
    /// <summary>
    /// The cloud account panel shown while logged in. The private label passes its type to
    /// CloudPrivateLabelInfo; nothing else of it is called.
    /// </summary>
    public class MTCloudAccountDetails : UserControl
    {
    }

    /// <summary>
    /// The cloud login panel shown while logged out. The private label passes its type to
    /// CloudPrivateLabelInfo; nothing else of it is called.
    /// </summary>
    public class MTCloudLoginDetails : UserControl
    {
    }
}
