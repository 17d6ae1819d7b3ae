using System;

namespace SpinFire.Models
{
    /// <summary>
    /// An open-source component listed in the About dialog. LicenseFileName names its licence text
    /// in the program's Licenses folder (opened by AboutViewModel.NavigateToLicense).
    /// </summary>
    public class OpenSourceComponentModel
    {
        public OpenSourceComponentModel(string name, Uri projectUri, string copyright, string licenseFileName, OpenSourceLicenseType licenseType)
        {
            Name = name;
            ProjectUri = projectUri;
            Copyright = copyright;
            LicenseFileName = licenseFileName;
            LicenseType = licenseType;
        }

        public string Name { get; }

        public Uri ProjectUri { get; }

        public string Copyright { get; }

        public string LicenseFileName { get; }

        public OpenSourceLicenseType LicenseType { get; }
    }
}
