using SpinFire.IO.Data.Scripting;

namespace SpinFire.IO.Models.Scripting
{
    /// <summary>
    /// Wrapper class around the <see cref="ScriptData"/>, to hold additional runtime information.
    /// </summary>
    public class ScriptModel
    {
        /// <summary>
        /// Holds the record by reference, so edits made through ScriptData are what Save later
        /// writes out.
        /// </summary>
        readonly ScriptData _scriptData;

        /// <summary>
        /// The saved data for the current <see cref="ScriptModel" />.
        /// </summary>
        public ScriptData ScriptData => this._scriptData;

        /// <summary>
        /// Gets a value indicating whether this script has not been saved.
        /// </summary>
        public bool IsNew => this.ScriptData != null && string.IsNullOrWhiteSpace(ScriptData.FilePath);

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptModel"/> class.
        /// </summary>
        /// <param name="scriptData">The saved data for the new script.</param>
        public ScriptModel(ScriptData scriptData)
        {
            this._scriptData = scriptData;
        }
    }
}
