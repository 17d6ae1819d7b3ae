// Stand-in for the MahApps.Metro.Controls.Dialogs enums that the callers in this repository name.
namespace MahApps.Metro.Controls.Dialogs
{
    /// <summary>Which buttons a message dialog shows.</summary>
    public enum MessageDialogStyle
    {
        Affirmative = 0,
        AffirmativeAndNegative = 1,
        AffirmativeAndNegativeAndSingleAuxiliary = 2,
        AffirmativeAndNegativeAndDoubleAuxiliary = 3
    }

    /// <summary>The button a message dialog was closed with.</summary>
    public enum MessageDialogResult
    {
        Canceled = -1,
        Negative = 0,
        Affirmative = 1,
        FirstAuxiliary,
        SecondAuxiliary
    }
}
