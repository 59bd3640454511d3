/*
 * Holds three flags describing an engineering unit. The public Enabled and Prompt flags raise a
 * change notification only when their value actually changes, while the internal SoftwareMapped
 * flag is written silently.
 */
namespace VelleNix.Configuration
{
    using MTCommon;

    public class EngineeringUnitStatus : NotifyPropertyChangedBase
    {
        #region Fields

        private bool _enabled;
        private bool _prompt;
        private bool _softwareMapped;

        #endregion Fields

        #region Properties

        public bool Enabled
        {
            get { return this._enabled; }
            set
            {
                if (this._enabled != value)
                {
                    this._enabled = value;
                    OnPropertyChanged("Enabled");
                }
            }
        }

        public bool Prompt
        {
            get { return this._prompt; }
            set
            {
                if (this._prompt != value)
                {
                    this._prompt = value;
                    OnPropertyChanged("Prompt");
                }
            }
        }

        /// <summary>
        /// The setter raises no PropertyChanged, so anything bound to this object sees no update
        /// when this flag is written.
        /// </summary>
        internal bool SoftwareMapped
        {
            get { return this._softwareMapped; }
            set { this._softwareMapped = value; }
        }

        #endregion Properties
    }
}
