/*
 * Gives the multichannel voltage loggers one base name, used as both Name and DefaultID.
 * Complete2000Name then appends the channel count and a display suffix when the device has a
 * display.
 */
namespace VelleNix
{
    abstract class VoltMultichannelXDevice : QuadVolt2000
    {
        protected override void InitializeName()
        {
            string runningName;
            runningName = this.DefaultID = "HwVolt";

            this.Name = runningName;
        }

        protected override void Complete2000Name()
        {
            // TotalChannels must already be set; 8 channels with a display gives "HwVolt 8 with
            // display".
            this.Name = this.Name + " " + TotalChannels.ToString();
            if(Features.HasDisplay)
            {
                this.Name += " with display";

                this.Description = "Voltage Data Logger with Display";
            }
            else
            {
                this.Description = "Voltage Data Logger";
            }
        }
    }
}
