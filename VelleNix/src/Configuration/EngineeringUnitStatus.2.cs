using MTCommon;
using MTCommon.Extensions;
using VelleNix.Helpers;

namespace VelleNix.Configuration
{
    /// <summary>
    /// Status for engineering units
    /// </summary>
    public class EngineeringUnitStatus : NotifyPropertyChangedBase
    {
        private bool _enabled;
        private bool _prompt;
        private bool _softwareMapped;

        #region Parameter Properties

        /// <summary>
        /// Gets or sets a value indicating if the engineering units channel is enabled. Requires a restart to set the configuration
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }

            set
            {
                // Listeners are notified only on a real change.
                if (_enabled != value)
                {
                    _enabled = value;
                    OnPropertyChanged("Enabled");
                }
            }
        }

        /// <summary>
        /// Getsor sets a value indicating if the on demand prompt should be shown
        /// </summary>
        public bool Prompt
        {
            get
            {
                return _prompt;
            }

            set
            {
                if (_prompt != value)
                {
                    _prompt = value;
                    OnPropertyChanged("Prompt");
                }
            }
        }

        /// <summary>
        /// Unlike the other two properties, this raises no change notification. It is filled from
        /// device bytes and cleared whenever the status is handed to a parameter.
        /// </summary>
        internal bool SoftwareMapped
        {
            get { return _softwareMapped; }
            set { _softwareMapped = value; }
        }

        #endregion
    }
}
