using System;
using VelleNix.Configuration;

namespace VelleNix
{
    /// <summary>
    /// Represents a 1000 series recorder, which inherits Device_BoardR
    /// </summary>
    internal abstract partial class Device_1000R : Device_BoardR
    {
        // The factory picks a 1000 series class by the logger's revision (a PR140 up to major 5 or
        // above it, a HiTemp140 up to 8 or above it and so on), so the revision it hands on is the
        // one supported.
        internal Device_1000R(ModelInformation modelInformation)
            : this(modelInformation, new ModelInformation.SupportedRevisions(modelInformation.Revision.Major, modelInformation.Revision.Minor, modelInformation.Revision.Minor))
        {
        }

        internal Device_1000R(ModelInformation modelInformation, ModelInformation.SupportedRevisions supportedRevisions)
            : base(modelInformation, supportedRevisions, false, true)
        {
        }

        #region Protected Methods

        /// <summary>
        /// Loads the ConfigParameters Dictionary with corresponding ConfigParameter based on the
        /// ConfigType
        /// </summary>
        protected override void LoadConfigParameters()
        {
            // The base runs first, so these entries replace any the base set for the same keys.
            base.LoadConfigParameters();

            ConfigParameters[ConfigTypes.LifeTimeReadings] = new TotalMeasurementsConfigParameter(34);
            ConfigParameters[ConfigTypes.BootCounts] = new BootCountConfigParameter(50);
            ConfigParameters[ConfigTypes.AwakeTime] = new AwakeTimeConfigParameter(52);
            ConfigParameters[ConfigTypes.UpTime] = new UpTimeConfigParameter(30);
        }

        /// <summary>
        /// Returns true if the device supports trigger settings
        /// </summary>
        protected override bool HasTriggerSettings
        {
            get { return false; }
        }

        #endregion

        /// <summary>
        /// Status shown while the passivation timer is started.
        /// </summary>
        private const string MSG_BGWORKER_WAKEUP = "Passivating";

        /// <summary>
        /// Command that starts the passivation timer for <paramref name="minutes"/> minutes; the
        /// logger answers with one byte per minute.
        /// </summary>
        private static Command.CommandStruct StartPassivationTimerTimerCommand(int minutes)
        {
            return new Command.CommandStruct(new byte[] { 62, (byte)minutes }, minutes, 10, 1100, 3, true, true);
        }

        /// <summary>
        /// Send command to tell recorder to start passification timer
        /// </summary>
        internal void PassivationTest()
        {
            DebugOut.WriteLine(nameof(Device_1000R), "starting passivation test for {0} for {1} min", SerialNumber, 30);

            try
            {
                IsBusy = true;

                int timerData = 0;
                // The 30 in the opening log line must stay equal to this value.
                int inputSize = 30;

                OnStatusChanged(MSG_BGWORKER_WAKEUP);
                StreamProvider.Stream.Wake();
                StreamProvider.Stream.Wake();
                ToggleConfiguration(true);
                if (!StreamProvider.Stream.SendCommandCollectResponse(StartPassivationTimerTimerCommand(inputSize), out byte[] response))
                {
                    DebugOut.WriteLine(nameof(Device_1000R), "passivation test for {0} failed, no response", SerialNumber);
                    return;
                }

                int recBufSize = response.Length;
                // Timer data is the reply length minus 3, and only for replies of at least 5
                // bytes. A 33-byte reply gives 30, which matches inputSize and counts as started.
                // Shorter replies leave 0 and are logged as failed.
                if (recBufSize >= 5)
                    timerData = recBufSize - 3;

                if (timerData == inputSize)
                    DebugOut.WriteLine(nameof(Device_1000R), "passivation test for {0} is started", SerialNumber);
                else
                    DebugOut.WriteLine(nameof(Device_1000R), "passivation test for {0} failed, timer data : {1}", SerialNumber, timerData);
            }
            catch (Exception ex)
            {
                // Errors are only logged, not rethrown, so callers cannot tell success from
                // failure.
                DebugOut.WriteLine(nameof(Device_1000R), "passivation test for {0} failed: {1}", SerialNumber, ex.GetBaseException().Message);
            }
            finally
            {
                // This also runs on the early return, so IsBusy is always cleared.
                OnStatusChanged();
                IsBusy = false;
            }
        }
    }
}
