/*
 * Enum option for choosing the annotation format of a 3D PDF export: PRC, U3D or None, stored
 * under the key "AnnotationFormat" on the PDF3D export model.
 */
using SpinFire.Common;
using SpinFire.Common.Attributes;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    public class PDF3DAnnotationFormatOptionModel : EnumOptionModel<PDF3DAnnotationFormatOptionModel.AnnotationFormat>
    {
        #region Public interface

        /// <summary>
        /// FieldDisplayName gives each value its shown text, which here matches the member name.
        /// </summary>
        public enum AnnotationFormat
        {
            [FieldDisplayName("PRC")]
            PRC,

            [FieldDisplayName("U3D")]
            U3D,

            [FieldDisplayName("None")]
            None
        }

        #endregion

        #region Constructors

        public PDF3DAnnotationFormatOptionModel(PDF3DExportModel pdf3DExportModel)
            : base(pdf3DExportModel, "AnnotationFormat") { }

        #endregion
    }
}
