namespace SpinFire
{
    /// <summary>
    /// Resource keys of the texts the save to Centro shows.
    /// </summary>
    public static class Constants
    {
        public const string SuccessTextKey = "Success";
        public const string ErrorTextKey = "Error";
        public const string HomeScreenSaveCentroErrorTextKey = "FailedToSaveToCloud";
        public const string HomeScreenUploadPermissionsCentroErrorTextKey = "FailedFindCentroPart";
        public const string BusyMessageAccessCentro = "SavingToCloud";
    }
}
