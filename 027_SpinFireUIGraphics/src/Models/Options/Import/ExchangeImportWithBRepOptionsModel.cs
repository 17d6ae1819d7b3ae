/*
 * Exposes B-rep mode, sewing and tessellation import settings as typed properties, each reading
 * and writing the Value of a private option model. InitializeOptions builds those option models
 * once and nests the eight tessellation options under a single tessellation-level option. It also
 * wires which options depend on which and sets their starting enabled states. GetOptions appends
 * the models to the list produced by the base class, sorts it and caches it. UpdateDependencies
 * then keeps enabled states, and two values, consistent whenever one of the controlling options
 * changes.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options;
using System.Collections.Generic;

using SpinFire.Common.Interfaces;
using SpinFire.IO.Options.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class ExchangeImportWithBRepOptionsModel : ExchangeImportOptionsModel
    {
        /// <summary>
        /// Every option field stays null until InitializeOptions runs, and the properties
        /// dereference them directly, so reading or writing a property before then throws
        /// NullReferenceException.
        /// </summary>
        private BRepModeOptionModel brepmode;
        private BoolOptionModel accurateTessellation;
        private DoubleOptionModel tessellationMaximumStitchLength;
        private BoolOptionModel tessellationGridAligned;
        private TessellationAdvancedOptionModel tessellationLevel;
        private TessellationChordLimitTypeOptionModel tessellationChordLimitType;
        private DoubleOptionModel tessellationAngleTolerance;
        private DoubleOptionModel tessellationChordHeightRatio;
        private DoubleOptionModel tessellationChordHeightLimit;
        private DoubleOptionModel sewingTolerance;
        private BoolOptionModel sew;
        private BoolOptionModel tessellationUseCurvature;

        /// <summary>
        /// Properties expose Value, whereas the enabling rules in InitializeOptions and
        /// UpdateDependencies read NewValue instead.
        /// </summary>
        public BRepMode BRepMode
        {
            get { return brepmode.Value; }
            set { brepmode.Value = value; }
        }

        public bool AccurateTessellation
        {
            get { return accurateTessellation.Value; }
            set { accurateTessellation.Value = value; }
        }

        public double TessellationMaximumStitchLength
        {
            get { return tessellationMaximumStitchLength.Value; }
            set { tessellationMaximumStitchLength.Value = value; }
        }

        public bool TessellationGridAligned
        {
            get { return tessellationGridAligned.Value; }
            set { tessellationGridAligned.Value = value; }
        }

        /// <summary>
        /// Backed by the TessellationAdvancedOptionModel that InitializeOptions builds around the
        /// eight tessellation options and makes their ParentOption.
        /// </summary>
        public TessellationLevel TessellationLevel
        {
            get { return tessellationLevel.Value; }
            set { tessellationLevel.Value = value; }
        }


        public TessellationChordLimit TessellationChordLimitType
        {
            get { return tessellationChordLimitType.Value; }
            set { tessellationChordLimitType.Value = value; }
        }

        public double TessellationAngleTolerance
        {
            get { return tessellationAngleTolerance.Value; }
            set { tessellationAngleTolerance.Value = value; }
        }

        public double TessellationChordHeightRatio
        {
            get { return tessellationChordHeightRatio.Value; }
            set { tessellationChordHeightRatio.Value = value; }
        }

        public double TessellationChordHeightLimit
        {
            get { return tessellationChordHeightLimit.Value; }
            set { tessellationChordHeightLimit.Value = value; }
        }

        public double SewingTolerance
        {
            get { return sewingTolerance.Value; }
            set { sewingTolerance.Value = value; }
        }

        public bool Sew
        {
            get { return sew.Value; }
            set { sew.Value = value; }
        }

        public bool TessellationUseCurvature
        {
            get { return tessellationUseCurvature.Value; }
            set { tessellationUseCurvature.Value = value; }
        }

        public override void InitializeOptions()
        {
            // Skipped when AreOptionsInitialized is already true, so the fields and their
            // dependency wiring are built at most once while that flag holds.
            if (!AreOptionsInitialized)
            {
                // The B-rep mode option passes GeneralGroupName for both of its group arguments.
                brepmode = new BRepModeOptionModel(ImportExportModel, GeneralGroupName, GeneralGroupName);

                // The sew flag and its tolerance go to the General group, with MiscGroupName as a
                // further argument.
                sew = new BoolOptionModel(ImportExportModel, "Sew", true, null, 0, 0, GeneralGroupName, MiscGroupName);
                // "F2" is the standard .NET numeric format for two decimal places.
                sewingTolerance = new DoubleOptionModel(ImportExportModel, "SewingTolerance", true, "F2", 0.000001, 1, 0.1, true, false, true, System.Windows.TextAlignment.Right, true, null, 0, 0, GeneralGroupName, MiscGroupName);

                // Each of the eight tessellation options receives its own number pair, 2,1 through
                // 2,8, with the chord limit type taking 2,5.
                accurateTessellation = new BoolOptionModel(ImportExportModel, "AccurateTessellation", true, null, 2, 1, TessellationGroupName);
                tessellationUseCurvature = new BoolOptionModel(ImportExportModel, "TessellationUseCurvature", true, null, 2, 2, TessellationGroupName);
                tessellationGridAligned = new BoolOptionModel(ImportExportModel, "TessellationGridAligned", true, null, 2, 3, TessellationGroupName);
                tessellationMaximumStitchLength = new DoubleOptionModel(ImportExportModel, "TessellationMaximumStitchLength", true, "F2", 0, 1000, 0.1, true, false, true, System.Windows.TextAlignment.Right, true, null, 2, 4, TessellationGroupName);
                // The cast needs ImportExportModel to be an ExchangeImportModel; otherwise it
                // throws InvalidCastException. The same applies to the tessellation-level option
                // below.
                tessellationChordLimitType = new TessellationChordLimitTypeOptionModel((ExchangeImportModel)ImportExportModel, 2, 5, TessellationGroupName);
                tessellationChordHeightRatio = new DoubleOptionModel(ImportExportModel, "TessellationChordHeightRatio", true, "F2", 50.0, 10000.0, 0.01, true, false, true, System.Windows.TextAlignment.Right, true, null, 2, 6, TessellationGroupName);
                tessellationAngleTolerance = new DoubleOptionModel(ImportExportModel, "TessellationAngleTolerance", true, "F2", 10.0, 40.0, 0.1, true, false, true, System.Windows.TextAlignment.Right, true, null, 2, 7, TessellationGroupName);
                tessellationChordHeightLimit = new DoubleOptionModel(ImportExportModel, "TessellationChordHeightLimit", true, "F2", 1, 1000.0, 0.1, true, false, true, System.Windows.TextAlignment.Right, true, null, 2, 8, TessellationGroupName);

                // The same array is passed to the tessellation-level option's constructor and then
                // reused to point each member back at that option.
                var allOptions = new OptionModel[] { tessellationChordLimitType, tessellationChordHeightRatio, tessellationChordHeightLimit, tessellationAngleTolerance, accurateTessellation, tessellationUseCurvature, tessellationGridAligned, tessellationMaximumStitchLength };
                tessellationLevel = new TessellationAdvancedOptionModel((ExchangeImportModel)ImportExportModel, allOptions, 2, 1, GeneralGroupName, GeneralGroupName);

                // Caliburn.Micro's Apply runs the lambda for every element. It has to come after
                // tessellationLevel exists, because the options in the array were created before
                // it.
                allOptions.Apply(option => option.ParentOption = tessellationLevel);

                // The level's dependents are the same eight options, listed in a different order.
                // The lists below give the narrower links: chord type to ratio and limit, accurate
                // tessellation to curvature, stitch length and grid, grid to stitch length, and
                // sew to tolerance.
                tessellationLevel.Dependencies = new List<OptionModel> { tessellationAngleTolerance, tessellationChordLimitType, tessellationChordHeightRatio, tessellationChordHeightLimit, accurateTessellation, tessellationUseCurvature, tessellationGridAligned, tessellationMaximumStitchLength };
                tessellationChordLimitType.Dependencies = new List<OptionModel> { tessellationChordHeightRatio, tessellationChordHeightLimit };
                accurateTessellation.Dependencies = new List<OptionModel> { tessellationUseCurvature, tessellationMaximumStitchLength, tessellationGridAligned };
                tessellationGridAligned.Dependencies = new List<OptionModel> { tessellationMaximumStitchLength };
                sew.Dependencies = new List<OptionModel> { sewingTolerance };

                // Starting enabled states match the rules in UpdateDependencies. With chord type
                // Ratio, the ratio field is enabled and the height limit disabled; with Height it
                // is the reverse; any other value disables both.
                tessellationChordHeightRatio.IsEnabled = tessellationChordLimitType.NewValue == TessellationChordLimit.Ratio;
                tessellationChordHeightLimit.IsEnabled = tessellationChordLimitType.NewValue == TessellationChordLimit.Height;
                tessellationUseCurvature.IsEnabled = accurateTessellation.NewValue;
                tessellationGridAligned.IsEnabled = accurateTessellation.NewValue;
                tessellationMaximumStitchLength.IsEnabled = tessellationGridAligned.NewValue;
                sewingTolerance.IsEnabled = sew.NewValue;

                // Called only after every field has been assigned.
                base.InitializeOptions();
            }
        }

        public override List<OptionModel> GetOptions()
        {
            // The list is built on the first call only; later calls return the cached
            // OptionModels.
            if (OptionModels == null)
            {
                // Must precede the Adds, because the fields are null until InitializeOptions has
                // run.
                OptionModels = base.GetOptions();
                OptionModels.Add(brepmode);
                OptionModels.Add(accurateTessellation);
                OptionModels.Add(tessellationMaximumStitchLength);
                OptionModels.Add(tessellationUseCurvature);
                OptionModels.Add(tessellationLevel);
                OptionModels.Add(tessellationAngleTolerance);
                OptionModels.Add(tessellationChordLimitType);
                OptionModels.Add(tessellationChordHeightRatio);
                OptionModels.Add(tessellationChordHeightLimit);
                OptionModels.Add(sewingTolerance);
                OptionModels.Add(sew);
                OptionModels.Add(tessellationGridAligned);
                // The list in Add order is handed to SortOptions, and its result becomes the
                // cached list.
                OptionModels = SortOptions(OptionModels);
            }
            return OptionModels;
        }

        public override void UpdateDependencies(OptionModel changedOptionModel)
        {
            // Inherited rules run before the checks below.
            base.UpdateDependencies(changedOptionModel);
            // On a level change, curvature, stitch length and grid all follow accurate
            // tessellation's NewValue. At initialization, by contrast, stitch length follows the
            // grid flag.
            if (changedOptionModel == tessellationLevel)
            {
                bool beEnabled = accurateTessellation.NewValue;

                tessellationUseCurvature.IsEnabled = beEnabled;
                tessellationMaximumStitchLength.IsEnabled = beEnabled;
                tessellationGridAligned.IsEnabled = beEnabled;

                tessellationChordHeightRatio.IsEnabled = tessellationChordLimitType.NewValue == TessellationChordLimit.Ratio;
                tessellationChordHeightLimit.IsEnabled = tessellationChordLimitType.NewValue == TessellationChordLimit.Height;
            }
            // Switching the chord type from Ratio to Height disables the ratio field and enables
            // the height limit.
            if (changedOptionModel == tessellationChordLimitType)
            {
                tessellationChordHeightRatio.IsEnabled = tessellationChordLimitType.NewValue == TessellationChordLimit.Ratio;
                tessellationChordHeightLimit.IsEnabled = tessellationChordLimitType.NewValue == TessellationChordLimit.Height;
            }
            if (changedOptionModel == sew)
            {
                sewingTolerance.IsEnabled = sew.NewValue;
            }
            // Turning accurate tessellation off with grid on and curvature off disables both, then
            // sets grid to false and curvature to true. Turning it on only re-enables them and
            // leaves their values as they are.
            if (changedOptionModel == accurateTessellation)
            {
                tessellationUseCurvature.IsEnabled = accurateTessellation.NewValue;
                tessellationGridAligned.IsEnabled = accurateTessellation.NewValue;
                tessellationMaximumStitchLength.IsEnabled = tessellationGridAligned.NewValue;
                if (!accurateTessellation.NewValue)
                {
                    if (tessellationGridAligned.NewValue)
                    {
                        tessellationGridAligned.NewValue = false;
                    }
                    if (!tessellationUseCurvature.NewValue)
                    {
                        tessellationUseCurvature.NewValue = true;
                    }
                }
            }
            // Stitch length is editable only while grid alignment is on.
            if (changedOptionModel == tessellationGridAligned)
            {
                tessellationMaximumStitchLength.IsEnabled = tessellationGridAligned.NewValue;
            }
        }

        /// <summary>
        /// Nothing is built here; the option models come into being only through InitializeOptions.
        /// </summary>
        public ExchangeImportWithBRepOptionsModel(ExchangeImportWithBRepModel exchangeImportWithBRepModel, string name, ISettingsWrapper settings) : base(exchangeImportWithBRepModel, name, settings)
        { }
    }
}
