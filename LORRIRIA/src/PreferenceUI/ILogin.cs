namespace LORRIRIA.PreferenceUI
{
    /// <summary>
    /// The view that holds the cloud log-in password (a PasswordBox can't be bound): CloudVM reads
    /// and clears it through this.
    /// </summary>
    public interface ILogin
    {
        string GetPassword();

        void ClearPassword();
    }
}
