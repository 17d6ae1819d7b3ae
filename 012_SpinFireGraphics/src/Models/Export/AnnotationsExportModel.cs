/*
 * Describes the annotations table export: three editable flags shown under a localized category,
 * plus the folder, XML root element and data source that the constructor writes into inherited
 * fields. Display strings come from application resources, so Application.Current must exist when
 * an instance is built or its title is read.
 */
using SpinFire.Common.Attributes;
using SpinFire.Common.Interfaces;
using static SpinFire.Common.Models.TemplatesEditor.TableModel;
using System.ComponentModel;
using System.Windows;

namespace SpinFire.Graphics.Models.Export
{
    [LocalizedCategory("Annotations")]
    public class AnnotationsExportModel : ExportDataTableBaseModel
    {
        private bool _onlyVisible;
        /// <summary>
        /// Plain stored flag with no change notification.
        /// </summary>
        [LocalizedDisplayName("OnlyVisible")]
        [LocalizedDescription("OnlyVisibleAnnotationsDescription")]
        public bool OnlyVisible
        {
            get => _onlyVisible;
            set => _onlyVisible = value;
        }

        private bool _content;
        [LocalizedDisplayName("Content")]
        [LocalizedDescription("ContentAnnotationsDescription")]
        public bool Content
        {
            get => _content;
            set => _content = value;
        }

        private bool _screenshot;
        [LocalizedDisplayName("Screenshot")]
        [LocalizedDescription("ScreenshotAnnotationsDescription")]
        public bool Screenshot
        {
            get => _screenshot;
            set => _screenshot = value;
        }

        /// <summary>
        /// Hidden from property grids, and looked up in resources again on every read instead of
        /// being cached.
        /// </summary>
        [Browsable(false)]
        public override string DisplayTitle => AnnotationsExportOptionName();

        private static string AnnotationsExportOptionName() => Application.Current.TryFindResource("AnnotationsExportOptions") as string;

        public AnnotationsExportModel()
        {
            DisplayName = AnnotationsExportOptionName();

            DataFolderName = "AnnotationsData";

            // This lookup is converted with ToString rather than "as string", so the resource must
            // exist; its text is a format string whose {0} receives a fixed name.
            InformationHeader = string.Format(Application.Current.TryFindResource("ExportAnnotationsInformationHeader").ToString(), "RaldaVo Insight");

            XmlStartElement = "Annotations";

            ExportDataSource = DataSource.Annotations;
        }
    }
}
