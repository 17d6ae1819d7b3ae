/*
 * Root of a template page, serialized as a Page element with Section and MainSection children and
 * orientation, page type and version attributes. PageSize is not persisted. ChangePageSize derives
 * it from Type and Orientation, so it has to be called after either of those is set before
 * PageSize reflects them. HasCADModel and GetHashCode both walk the section list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;
using SpinFire.Common.Utilities;
using static SpinFire.Common.Utilities.TemplatesEditorUtilities;

namespace SpinFire.Common.Models.TemplatesEditor
{
    [XmlRoot(ElementName = "Page")]
    public partial class PageModel
    {
        private SizeF pageSize;
        private PageOrientation orientation;
        private TemplatesEditorUtilities.PageType type;
        private List<object> children;
        private string version;

        #region Properties

        [XmlAttribute(AttributeName = "Orientation")]
        public PageOrientation Orientation
        {
            get => orientation;
            set => orientation = value;
        }

        [XmlAttribute(AttributeName = "Type")]
        public TemplatesEditorUtilities.PageType Type
        {
            get => type;
            set => type = value;
        }

        [XmlElement(ElementName = "Section", Type = typeof(SectionModel))]
        [XmlElement(ElementName = "MainSection", Type = typeof(MainSectionModel))]
        public List<object> Children
        {
            get => children;
            set => children = value;
        }

        [XmlIgnore]
        public SizeF PageSize
        {
            get => pageSize;
            set => pageSize = value;
        }

        /// <summary>
        /// True when any child that is a BaseSectionModel lists a CADModel among its elements;
        /// children of other types are skipped.
        /// </summary>
        [XmlIgnore]
        public bool HasCADModel
        {
            get
            {
                return Children.Any(section => section is BaseSectionModel bSection &&
                                               bSection.Children.Any(model => model is CADModel));
            }
        }

        [XmlAttribute(AttributeName = "Version")]
        public string Version
        {
            get => version;
            set => version = value;
        }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Section hashes are folded in list order first, so reordering sections changes the hash;
        /// a null Children list adds nothing.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 31;

            for (var i = 0; i < Children?.Count; i++)
            {
                hashCode = hashCode * 23 + Children[i].GetHashCode();
            }

            hashCode = hashCode * 23 + Orientation.GetHashCode();
            hashCode = hashCode * 23 + Type.GetHashCode();
            hashCode = hashCode * 23 + PageSize.GetHashCode();
            hashCode = hashCode * 23 + (Version?.GetHashCode() ?? 0);

            return hashCode;
        }

        /// <summary>
        /// Looks up the base size for Type and scales each side by the matching DPI; landscape
        /// swaps the sides. With a hypothetical lookup of 8.5 by 11 and both DPI values at 96,
        /// portrait gives 816 by 1056 and landscape gives 1056 by 816. Any other orientation value
        /// leaves the size unchanged.
        /// </summary>
        public void ChangePageSize()
        {
            switch (Orientation)
            {
                case PageOrientation.Portrait:
                    {
                        // Writes go to the pageSize field because the members of the SizeF struct
                        // returned by the PageSize property cannot be assigned.
                        pageSize.Width = PageSizeByPageType[Type].Width * DpiX;
                        pageSize.Height = PageSizeByPageType[Type].Height * DpiY;
                        break;
                    }

                case PageOrientation.Landscape:
                    {
                        pageSize.Width = PageSizeByPageType[Type].Height * DpiX;
                        pageSize.Height = PageSizeByPageType[Type].Width * DpiY;
                        break;
                    }
            }
        }
        #endregion //Methods
    }
}
