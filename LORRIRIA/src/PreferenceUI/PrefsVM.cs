using VelleNix.Helpers;

namespace LORRIRIA.PreferenceUI
{
    /// <summary>
    /// A tab of the settings dialog: LoadSettings fills it from the settings when the dialog opens,
    /// SaveChanges writes it back when the dialog is accepted.
    /// </summary>
    public abstract class PrefsVM : NotifyPropertyChangedBase
    {
        public abstract void SaveChanges();

        public abstract void LoadSettings();
    }
}
