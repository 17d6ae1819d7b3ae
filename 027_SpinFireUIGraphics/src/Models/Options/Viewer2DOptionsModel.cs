/*
 * Gathers the 2D viewer's adjustable settings into option models that an options page can list,
 * edit, import and export. The constructor first creates one ImportExportModel over this instance,
 * then builds every option against it. Most defaults come from Viewer2DSettings.Default; the scale
 * bar location instead comes from the Visualization2DOptions passed in. GetOptions hands the
 * options out in display order, and UserColorsList reads the palette currently selected in the
 * settings.
 */
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Data.Utilities;
using SpinFire.IO.Options.Visualization;
using SpinFire.UI.Graphics.Models.Options.Visualization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ColorUtilities = SpinFire.Common.Utilities.ColorUtilities;

namespace SpinFire.UI.Graphics.Models.Options
{
   public class Viewer2DOptionsModel : OptionsModel
   {
      /// <summary>
      /// Both postfixes are empty, so this page adds no suffix to its display name or description.
      /// </summary>
      public override string DisplayNamePostfix => string.Empty;
      public override string DescriptionPostfix => string.Empty;

      private readonly ColorOptionModel m_HighlightedEdgeColor;
      public ColorOptionModel HighlightedEdgeColor => m_HighlightedEdgeColor;

      private readonly TextFontAndColorOptionModel m_LabelsTextFontAndColor;
      public TextFontAndColorOptionModel LabelsTextFontAndColor => m_LabelsTextFontAndColor;

      private readonly ColorOptionModel m_GridLineColor;
      public ColorOptionModel GridLineColor => m_GridLineColor;

      private readonly ColorOptionModel m_MarkupLineColor;
      public ColorOptionModel MarkupLineColor => m_MarkupLineColor;

      private readonly ColorOptionModel m_MarkupArrowColor;
      public ColorOptionModel MarkupArrowColor => m_MarkupArrowColor;

      private readonly ColorOptionModel m_HighlightColor;
      public ColorOptionModel HighlightColor => m_HighlightColor;

      private readonly ColorOptionModel m_SelectedEdgeColor;
      public ColorOptionModel SelectedEdgeColor => m_SelectedEdgeColor;

      private readonly ColorOptionModel m_ShapeBackgroundColor;
      public ColorOptionModel ShapeBackgroundColor => m_ShapeBackgroundColor;

      private readonly ColorOptionModel m_RulerBackgroundColor;
      public ColorOptionModel RulerBackgroundColor => m_RulerBackgroundColor;

      private readonly ColorOptionModel m_RulerTextColor;
      public ColorOptionModel RulerTextColor => m_RulerTextColor;

      private readonly BoolOptionModel m_ShowMeasurementInformationPanel;
      public BoolOptionModel ShowMeasurementInformationPanel => m_ShowMeasurementInformationPanel;

      private readonly BoolOptionModel m_ShowNoteInformationPanel;
      public BoolOptionModel ShowNoteInformationPanel => m_ShowNoteInformationPanel;

      private readonly BoolOptionModel m_IsLockToolEnabled;
      public BoolOptionModel IsLockToolEnabled => m_IsLockToolEnabled;

      private readonly BoolOptionModel m_PreventThumbnailCreation;
      public BoolOptionModel PreventThumbnailCreation => m_PreventThumbnailCreation;

      /// <summary>
      /// Built anew on every get from the palette named by
      /// Viewer2DSettings.Default.SelectedColorPalette, looked up among the predefined palettes.
      /// ToList returns a fresh list each time, so edits to the returned list are not kept.
      /// </summary>
      public override List<Color> UserColorsList
      {
         get
         {
            return ColorUtilities.GetSelectedColorPalette(Viewer2DSettings.Default.SelectedColorPalette, ColorUtilities.ColorPaletteType.Predefined).Colors.ToList();
         }
      }


      private readonly WidgetLocationOptionModel m_ScaleBarLocation;
      public WidgetLocationOptionModel ScaleBarLocation => m_ScaleBarLocation;

      private readonly GridRulerUnitOptionModel m_GridRulerUnit;
      public GridRulerUnitOptionModel GridRulerUnit => m_GridRulerUnit;

      private readonly SizeFOptionModel m_GridCellSize;
      public SizeFOptionModel GridCellSize => m_GridCellSize;

      /// <summary>
      /// Shared by every option below; each option receives it as its first constructor argument.
      /// </summary>
      private readonly ImportExportModel m_ImportExportModel;
      public ImportExportModel ImportExportModel => m_ImportExportModel;

      /// <summary>
      /// Returns a new list on each call, grouped as edge and markup colors, ruler colors, label
      /// font, then layout and behaviour options. The list holds neither ImportExportModel nor
      /// UserColorsList.
      /// </summary>
      public override List<OptionModel> GetOptions()
      {
         return new List<OptionModel>()
            {
               HighlightedEdgeColor,
               GridLineColor,
               MarkupLineColor,
               MarkupArrowColor,
               HighlightColor,
               SelectedEdgeColor,
               ShapeBackgroundColor,

               RulerBackgroundColor,
               RulerTextColor,

               LabelsTextFontAndColor,

               ScaleBarLocation,
               GridRulerUnit,
               GridCellSize,
               ShowMeasurementInformationPanel,
               ShowNoteInformationPanel,
               IsLockToolEnabled,
               PreventThumbnailCreation,
            };
      }

      public Viewer2DOptionsModel(Visualization2DOptions visualization2DOptions)
      {
         // Must run before any option is built, because the ImportExportModel property reads this
         // field. Until it is assigned, that readonly field is null, so every option would receive
         // null.
         m_ImportExportModel = new ImportExportModel(this);

         base.Name = "Viewer2D";

         m_HighlightedEdgeColor = new ColorOptionModel(ImportExportModel, nameof(HighlightedEdgeColor), false, Viewer2DSettings.Default.HighlightedEdgeColor);

         m_GridLineColor = new ColorOptionModel(ImportExportModel, nameof(GridLineColor), false, Viewer2DSettings.Default.GridLineColor);

         m_MarkupLineColor = new ColorOptionModel(ImportExportModel, nameof(MarkupLineColor), false, Viewer2DSettings.Default.MarkupLineColor);

         m_MarkupArrowColor = new ColorOptionModel(ImportExportModel, nameof(MarkupArrowColor), false, Viewer2DSettings.Default.MarkupArrowColor);

         // The name passed here is "HighlightColorOption", not nameof(HighlightColor), so renaming
         // the property does not change it. It matches the settings property that supplies the
         // default.
         m_HighlightColor = new ColorOptionModel(ImportExportModel, "HighlightColorOption", false, Viewer2DSettings.Default.HighlightColorOption);

         m_SelectedEdgeColor = new ColorOptionModel(ImportExportModel, nameof(SelectedEdgeColor), false, Viewer2DSettings.Default.SelectedEdgeColor);

         m_ShapeBackgroundColor = new ColorOptionModel(ImportExportModel, nameof(ShapeBackgroundColor), false, Viewer2DSettings.Default.ShapeBackgroundColor);

         m_RulerBackgroundColor = new ColorOptionModel(ImportExportModel, nameof(RulerBackgroundColor), false, Viewer2DSettings.Default.RulerBackgroundColor);

         m_RulerTextColor = new ColorOptionModel(ImportExportModel, nameof(RulerTextColor), false, Viewer2DSettings.Default.RulerTextColor);


         // One option holds a font and two colors under the group name "LabelFontsAndColors", with
         // a separate name for each part. Its default converts the stored LabelsTextFont setting
         // through FontUtilities.CreateFontData into a FontModel, then pairs it with the stored
         // text and background colors.
         m_LabelsTextFontAndColor = new TextFontAndColorOptionModel(ImportExportModel, $"LabelFontsAndColors", "LabelsTextFont",
             "LabelsTextColor", "LabelsBackgroundColor", isStored: false, defaultNotStoredOptionValue:
             new TextFontAndColor(new SpinFire.Common.Models.FontModel(FontUtilities.CreateFontData(
                Viewer2DSettings.Default.LabelsTextFont)), Viewer2DSettings.Default.LabelsTextColor, Viewer2DSettings.Default.LabelsBackgroundColor));

         // The only option whose default comes from the constructor argument rather than
         // Viewer2DSettings.
         m_ScaleBarLocation = new WidgetLocationOptionModel(ImportExportModel, nameof(ScaleBarLocation), false, visualization2DOptions.ScaleBarLocation);

         // Enum.Parse matches the stored string case-sensitively against LengthUnit member names.
         // If the string names no member, it throws ArgumentException; if it is null, it throws
         // ArgumentNullException. Either way, the whole model fails to construct.
         m_GridRulerUnit = new GridRulerUnitOptionModel(ImportExportModel, nameof(GridRulerUnit), false, (LengthUnit)Enum.Parse(typeof(LengthUnit), Viewer2DSettings.Default.GridRulerUnit));

         // Configures a spinner with a range of 1 to 100000 and a step of 1. The "G" format shows
         // values compactly, so 2.5 appears as "2.5" and 100000 as "100000". The mouse wheel works
         // while the box has focus, focusing does not select the text, and the text is
         // right-aligned.
         m_GridCellSize = new SizeFOptionModel(ImportExportModel, nameof(GridCellSize), allowSpin: true, formatString: "G",
            minimum: 1, maximum: 100000, increment: 1, mouseWheelActiveOnFocus: true, selectAllOnGotFocus: false, showButtonSpinner: true, textAlignment: TextAlignment.Right, isStored: false, defaultNotStoredOptionValue: Viewer2DSettings.Default.GridCellSize);
         // The four toggles below all take their defaults from the matching Viewer2DSettings
         // values.
         m_ShowMeasurementInformationPanel = new BoolOptionModel(ImportExportModel, nameof(ShowMeasurementInformationPanel), false, Viewer2DSettings.Default.ShowMeasurementInformationPanel);
         m_ShowNoteInformationPanel = new BoolOptionModel(ImportExportModel, nameof(ShowNoteInformationPanel), false, Viewer2DSettings.Default.ShowNoteInformationPanel);
         m_IsLockToolEnabled = new BoolOptionModel(ImportExportModel, nameof(IsLockToolEnabled), false, Viewer2DSettings.Default.IsLockToolEnabled);
         m_PreventThumbnailCreation = new BoolOptionModel(ImportExportModel, nameof(PreventThumbnailCreation), false, Viewer2DSettings.Default.PreventThumbnailCreation);
      }
   }
}
