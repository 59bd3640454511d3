namespace PRIRONOR.Cloud.Common
{
    /// <summary>
    /// Outcome of a cloud call. Unknown is 0, so default(CloudResult) is never taken for Success;
    /// the number is shown to the user beside the message (AddCloudResultCode).
    /// </summary>
    public enum CloudResult
    {
        Unknown = 0,
        Success,
        Exception,
        ConnectionError,
        NotConfigured,
        InvalidToken,
        SoftwareOutdated,
        IncompatibleClientVersion,
        OperationAborted,
        BadUserAuth,
        AuthenticationFailed,
        EntityNotFound,
        EntityInactive,
        AccountInactive,
        AccountAlreadyExists,
        AddNoChange,
        DeviceLimitReached,
        DeviceLimitExceeded,
        ExceededCloudCapacity,
        UserAlreadyExists,
        UserAlreadyExistsDifferentAccount,
        UserAlreadyExistsUnverified,
        UserAlreadyExistsUnverifiedDifferentAccount,
        UserPasswordResetInProcess,
        UserPasswordResetInProcessDifferentAccount,
        UserPasswordResetRequiredButNotInitiated,
        UserPasswordResetRequiredButNotInitiatedDifferentAccount,
    }
}
