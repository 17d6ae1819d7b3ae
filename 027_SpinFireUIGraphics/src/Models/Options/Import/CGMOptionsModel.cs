/*
 * Adds black-and-white and line-thickness switches, both in DrawingsGroupName, to the general
 * import options for the "CGM" import. Both properties read and write the Value of these models,
 * so InitializeOptions must create them before either property or GetOptions is used. GetOptions
 * appends the two models to the base list once, passes the list through SortOptions and caches the
 * result in OptionModels for later calls.
 */
using SpinFire.Common.Interfaces;
using SpinFire.UI.Graphics.Models.Import;
using System.Collections.Generic;
using System.Drawing;
using Colors = System.Windows.Media.Colors;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class CGMOptionsModel : ImportOptionsModel
    {
        private SpinFire.Graphics.Models.Options.BoolOptionModel _blackAndWhite;
        private SpinFire.Graphics.Models.Options.BoolOptionModel _lineThickness;

        public bool BlackAndWhite
        {
            get => _blackAndWhite.Value;
            set => _blackAndWhite.Value = value;
        }

        public bool LineThickness
        {
            get => _lineThickness.Value;
            set => _lineThickness.Value = value;
        }

        /// <summary>
        /// The build happens only while OptionModels is null. For example, the first call returns
        /// the base options plus these 2, sorted, and every later call returns that same cached
        /// list.
        /// </summary>
        public override List<SpinFire.Graphics.Models.Options.OptionModel> GetOptions()
        {
            if (OptionModels == null)
            {
                List<SpinFire.Graphics.Models.Options.OptionModel> options = base.GetOptions();
                options.Add(_blackAndWhite);
                options.Add(_lineThickness);
                this.OptionModels = SortOptions(options);
            }

            return OptionModels;
        }

        /// <summary>
        /// This does nothing once AreOptionsInitialized is set. Otherwise it creates both drawing
        /// switches first and then runs the base initializer.
        /// </summary>
        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                _blackAndWhite = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                    BlackAndWhiteOptionName,
                                    true,
                                    null,
                                    groupNumber: 0,
                                    orderNumberInsideGroup: 0,
                                    groupName: DrawingsGroupName);
                _lineThickness = new SpinFire.Graphics.Models.Options.BoolOptionModel(ImportExportModel,
                                    LineThicknessOptionName,
                                    true,
                                    null,
                                    groupNumber: 0,
                                    orderNumberInsideGroup: 0,
                                    groupName: DrawingsGroupName);
                base.InitializeOptions();
            }
        }

        /// <summary>
        /// The body is empty. The model, the fixed name "CGM" and the settings go unchanged to
        /// ImportOptionsModel.
        /// </summary>
        public CGMOptionsModel(CGMImportModel cgmImportModel, ISettingsWrapper settings) : base(cgmImportModel, "CGM", settings)
        {
        }
    }
}
