using System.Text.RegularExpressions;
using ZetaLongPaths;

namespace SpinFire.Graphics.Models.Import
{
    public abstract partial class ImportModel
    {
        /// <summary>Whether this model reads the file: its name matches the model's extension pattern.</summary>
        public bool IsFileSupported(string fileName) => !string.IsNullOrEmpty(ExtensionRegexPattern)
            && Regex.IsMatch(ZlpPathHelper.GetFileNameFromFilePath(fileName), ExtensionRegexPattern, RegexOptions.IgnoreCase);
    }
}
