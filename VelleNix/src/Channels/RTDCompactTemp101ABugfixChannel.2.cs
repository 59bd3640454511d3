/*
 * Adds an ApplyFix switch to the RTD channel. Each assignment overwrites ReferenceRange and
 * ReferenceValue: true gives 64 and 80.4646, false gives 65 and 80. Until it is first set, the
 * constructor's values stand.
 */
namespace VelleNix.Channels
{
    internal class RTDCompactTemp101ABugfixChannel : RTDTemp2000Type3RTDChannel
    {
        private bool _applyFix;

        internal bool ApplyFix
        {
            get => _applyFix;
            set
            {
                _applyFix = value;
                if (_applyFix)
                {
                    ReferenceRange = 64;
                    ReferenceValue = 80.4646;
                }
                else
                {
                    ReferenceRange = 65;
                    ReferenceValue = 80;
                }
            }
        }
    }
}
