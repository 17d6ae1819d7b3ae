using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace SpinFire.Common.Models.TemplatesEditor
{
    public partial class PageModel
    {
        /// <summary>The page height in pixels (see ChangePageSize).</summary>
        [XmlIgnore]
        public float Height => PageSize.Height;

        /// <summary>The page width in pixels (see ChangePageSize).</summary>
        [XmlIgnore]
        public float Width => PageSize.Width;

        /// <summary>The elements from the top of the page down to the end of the main section, in page order (disabled sections left out).</summary>
        [XmlIgnore]
        public IEnumerable<object> Headers => Elements(Children?.TakeWhile(section => !IsFooter(section)));

        /// <summary>The elements of the page and report footers, in page order (disabled sections left out).</summary>
        [XmlIgnore]
        public IEnumerable<object> Footers => Elements(Children?.Where(IsFooter));

        private static bool IsFooter(object section) =>
            section is SectionModel sectionModel && (sectionModel.SectionPlacement == SectionModel.Placement.PageFooter ||
                                                     sectionModel.SectionPlacement == SectionModel.Placement.ReportFooter);

        private static IEnumerable<object> Elements(IEnumerable<object> sections) =>
            (sections ?? Enumerable.Empty<object>())
            .OfType<BaseSectionModel>()
            .Where(section => !(section is SectionModel sectionModel) || sectionModel.IsEnabled)
            .SelectMany(section => section.Children ?? new List<object>())
            .ToList();
    }
}
