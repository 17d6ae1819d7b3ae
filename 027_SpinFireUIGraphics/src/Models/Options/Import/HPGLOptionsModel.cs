/*
 * Holds the two drawing flags for the HPGL import, black-and-white and line thickness, both placed
 * in the Drawings group. InitializeOptions creates them once, and GetOptions appends them after
 * the base options, then sorts and caches the list.
 */
using System.Collections.Generic;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class HPGLOptionsModel : ImportOptionsModel
    {
        /// <summary>
        /// Null until InitializeOptions runs, so the properties below throw before that point.
        /// </summary>
        private BoolOptionModel blackAndWhite;
        private BoolOptionModel lineThickness; 
        public bool BlackAndWhite
        {
            get { return blackAndWhite.Value; }
            set { blackAndWhite.Value = value; }
        }
        public bool LineThickness
        {
            get { return lineThickness.Value; }
            set { lineThickness.Value = value; }
        }
        public override List<OptionModel> GetOptions()
        {
            if (OptionModels == null)
            {
                // ImportOptionsModel.GetOptions calls InitializeOptions while the list is null, so
                // both fields exist before they are added.
                OptionModels = base.GetOptions();
                OptionModels.Add(blackAndWhite);
                OptionModels.Add(lineThickness);
                OptionModels = SortOptions(OptionModels);
            }
            return OptionModels;
        }

        public override void InitializeOptions()
        {
            if (!AreOptionsInitialized)
            {
                // The option names come from constants shared with the IGES model.
                blackAndWhite = new BoolOptionModel(ImportExportModel, BlackAndWhiteOptionName, true, null, 0,0, DrawingsGroupName);
                lineThickness = new BoolOptionModel(ImportExportModel, LineThicknessOptionName, true, null, 0, 0, DrawingsGroupName);
                base.InitializeOptions();
            } 
        }


        /// <summary>
        /// "HPGL" is the name the base uses for resource lookups.
        /// </summary>
        public HPGLOptionsModel(HPGLImportModel hpglImportModel, ISettingsWrapper settings) : base(hpglImportModel, "HPGL", settings)
        {

        }
    }
}
