/*
 * Defines the permission choices for a PDF 3D export as an enum shown in a checkbox list, with
 * resource key patterns for each item's label and description.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using System.ComponentModel;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    /// <summary>
    /// This option model represents the possible permissions in the Export PDF 3D panel.
    /// </summary>
    public class PDF3DPermissionsOptionModel : CheckboxListOptionModel<PDF3DPermissionsOptionModel.PermissionsType>
    {
        /// <summary>
        /// PDF 3D permissions type
        /// </summary>
        public enum PermissionsType : uint
        {
            /// <summary>
            /// Each Category string names another member: All has an empty category, Open, Secure
            /// and User name All, and the remaining rights name User, giving a two-level grouping.
            /// </summary>
            [Category("")]
            All = 0xF,
            [Category("All")]
            Open = 0,
            [Category("All")]
            Secure = 1,
            [Category("All")]
            User = 0xE,
            [Category("User")]
            Print = 2,
            [Category("User")]
            Edit = 3,
            [Category("User")]
            Copy = 4,
            [Category("User")]
            EditNotes = 5,
            [Category("User")]
            SaveAs = 6,
            [Category("User")]
            FillAndSign = 7,
            [Category("User")]
            Accessible = 8,
            [Category("User")]
            Assembly = 9,
            [Category("User")]
            HighQualityPrint = 10,
            [Category("User")]
            Owner = 11,
            [Category("User")]
            FormSubmit = 12,
            [Category("User")]
            SpawnTemplate = 13,
        }

        /// <summary>
        /// Filling {0} with a member name, for example Print, gives the resource keys
        /// PrintPermissionDescription and PrintPermission.
        /// </summary>
        protected override string EnumItemDescriptionResourceKeyPattern => "{0}PermissionDescription";
        protected override string EnumItemNameResourceKeyPattern => "{0}Permission";

        /// <summary>
        /// Constructor of PDF3DPermissionsModel
        /// </summary>
        /// <param name="importExportModel"><see cref="IImportExportModel"/> associated with the <see cref="PDF3DPermissionsOptionModel"/></param>
        public PDF3DPermissionsOptionModel(IImportExportModel importExportModel)
            : base(importExportModel, "Permissions")
        {
        }
    }
}
