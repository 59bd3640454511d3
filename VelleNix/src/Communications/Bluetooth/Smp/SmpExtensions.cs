using VelleNix.Communications.Bluetooth.Smp;
using MTCommon;
using System;

namespace VelleNix.Communications.Bluetooth.Smp
{
    internal static class SmpExtensions
    {
        #region Methods

        /// <summary>
        /// Determines if there was an error with this request.
        /// </summary>
        /// <typeparam name="T">The <see cref="ErrorCode"/> type.</typeparam>
        /// <param name="response">The <see cref="SmpResponse{T}"/> to check.</param>
        /// <returns>False if an error occurred; true otherwise.</returns>
        internal static bool HasError<T>(this SmpResponse<T> response)
            where T : Enum
        {
            // Rc is checked first, so when it is nonzero any group error in Err is not logged.
            if (response.Rc != 0)
            {
                var errorStr = $"Error Code: {response.Rc}";
                // The reason is appended only when the device sent one that is not blank.
                if (!string.IsNullOrWhiteSpace(response.Rsn))
                    errorStr += $", Reason: {response.Rsn}";

                DebugOut.WriteLine(DebugLvl.Error, errorStr);
                return false;
            }
            else if (response.Err != null)
            {
                DebugOut.WriteLine(DebugLvl.Error, $"Error Code: {response.Err.Rc}, Group: {response.Err.Group}");
                return false;
            }

            return true;
        }

        #endregion // Methods
    }
}
