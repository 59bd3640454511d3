/*
 * Runs a board device that turns off trigger settings, adds four lifetime counters to the config
 * map, and performs passivation. Passivation marks the device busy and wakes the stream twice. It
 * then enables configuration, sends one command and grades the result by how many response bytes
 * came back. The finally block resets the status and the busy flag.
 */
using VelleNix.Configuration;
using System;

namespace VelleNix
{
    internal abstract class Device_1000R : Device_BoardR
    {
        protected override bool HasTriggerSettings { get { return false; } }

        protected override void LoadConfigParameters()
        {
            base.LoadConfigParameters();
            // The base call runs first, so these assignments replace any base entries under the
            // same keys.
            ConfigParameters[ConfigTypes.LifeTimeReadings] = new TotalMeasurementsConfigParameter(34);
            ConfigParameters[ConfigTypes.BootCounts] = new BootCountConfigParameter(50);
            ConfigParameters[ConfigTypes.AwakeTime] = new AwakeTimeConfigParameter(52);
            ConfigParameters[ConfigTypes.UpTime] = new UpTimeConfigParameter(30);
        }

        internal void PassivationTest()
        {
            int totalMeas = 0;
            DebugOut.WriteLine("1k", "Starting 1k passivation for {0}", SerialNumber, 30);
            try
            {
                IsBusy = true;
                OnStatusChanged("Passivating");
                StreamProvider.Stream.Wake(); // first packed sent after a long period often will fail
                StreamProvider.Stream.Wake();
                ToggleConfiguration(true);
                byte[] request;
                // A true return fills request with the collected bytes.
                if (StreamProvider.Stream.SendCommandCollectResponse(new Command.CommandStruct(new byte[] { 62, (byte)30 }, 30, 10, 1100, 3, true, true), out request))
                {
                    int val = request.Length;
                    totalMeas = val;
                    // Exactly 30 bytes counts as full success; any other length still passes but
                    // is logged, so 12 bytes logs "measurments taken: 12".
                    if (totalMeas == 30)
                    {
                        DebugOut.WriteLine("1k", "Passivation Success for {0}", SerialNumber);
                    }
                    else
                    {
                        DebugOut.WriteLine("1k", "Passivation Passed for {0}, measurments taken: {1}", SerialNumber, totalMeas);
                    }
                }
                else
                {
                    // Reached when the send-and-collect call returns false.
                    DebugOut.WriteLine("1k", "Passivation Sent but no change seen {0}", SerialNumber);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged, not rethrown, so callers cannot tell a failure from a
                // pass.
                DebugOut.WriteLine("1k", "Error in passivation {0}, {1}", SerialNumber, ex.GetBaseException().Message);
            }
            finally
            {
                // This runs even after a caught exception, so the status is never left at
                // "Passivating".
                OnStatusChanged();
                IsBusy = false;
            }
        }
    }
}
