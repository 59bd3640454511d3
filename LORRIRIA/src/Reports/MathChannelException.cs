using System;

namespace LORRIRIA.Reports.DSViewStates
{
    /// <summary>
    /// A math channel refused a change, e.g. a channel it cannot take as an input.
    /// </summary>
    [Serializable]
    public class MathChannelException : Exception
    {
        public MathChannelException(string message)
            : base(message)
        {
        }
    }
}
