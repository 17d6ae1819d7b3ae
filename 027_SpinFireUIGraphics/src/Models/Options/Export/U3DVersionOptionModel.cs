/*
 * Defines the U3D version choice as an enum option over U3DVersion, bound to an export model.
 */
using System;
using SpinFire.IO.Options.Export;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    /// <summary>
    /// Model to set the U3D version.
    /// </summary>
    public class U3DVersionOptionModel : EnumOptionModel<U3DVersion>
    {
        /// <summary>
        /// Passes the option key "Version" and sets the base's sortDictionaryByValue to false.
        /// </summary>
        public U3DVersionOptionModel(ExportModel exportModel)
            : base(exportModel, "Version", sortDictionaryByValue: false)
        {
        }
    }
}
