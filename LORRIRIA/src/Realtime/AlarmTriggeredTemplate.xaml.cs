/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
namespace LORRIRIA.Realtime
{
    public partial class AlarmTriggeredTemplate : UserControl
    {
       
      public AlarmTriggeredTemplate(){
            InitializeComponent();
        }
    }
}
