namespace LORRIRIA.Security
{
    /// <summary>
    /// The outcome of checking a username and password against the stored accounts.
    /// </summary>
    public enum LoginValidationResult
    {
        Valid,
        InvalidUsername,
        InvalidPassword,
        Deactivated,
    }
}
