namespace LORRIRIA.SessionTracking
{
    /// <summary>
    /// The sign-in session that a cloud device's supporting keys come from. This build has no
    /// session service (a sign-in service is not rebuilt here), so no session is ever enabled and
    /// no keys are handed to a cloud device.
    /// </summary>
    public static class Session
    {
        public static bool IsSessionEnabled { get; private set; }

        public static SessionConnection Connection { get; private set; }
    }

    /// <summary>
    /// The keys of an open session: the computer's and the signed-in user's.
    /// </summary>
    public class SessionConnection
    {
        public string DeviceKey { get; set; }

        public string UserKey { get; set; }
    }

    /// <summary>
    /// A logger that the cloud reaches through supporting devices (the computer and the user of a
    /// session) that vouch for it.
    /// </summary>
    public interface CloudDevice
    {
        void AddSupportingDevice(string key);
    }
}
