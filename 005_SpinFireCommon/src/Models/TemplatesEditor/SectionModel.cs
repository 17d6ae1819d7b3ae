/*
 * A page section that can be switched on or off, with a height and a placement among the report
 * and page headers and footers; its elements are held by the base class. The factory returns a
 * ready-to-use section, and the hash covers the elements plus these three settings.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using SpinFire.Common.Attributes;
using SpinFire.Common.Converters;

namespace SpinFire.Common.Models.TemplatesEditor
{
    [XmlType(TypeName = "Section")]
    public class SectionModel : BaseSectionModel
    {
        /// <summary>
        /// Height given to sections built by CreateDefaultSectionModel.
        /// </summary>
        protected const double DefaultHeight = 30;
        private bool isEnabled;
        private double height;
        private Placement sectionPlacement;

        public enum Placement
        {
            [LocalizedDescription("ReportHeader")]
            ReportHeader,

            [LocalizedDescription("PageHeader")]
            PageHeader,

            [LocalizedDescription("PageFooter")]
            PageFooter,

            [LocalizedDescription("ReportFooter")]
            ReportFooter
        }

        #region Properties

        [XmlAttribute(AttributeName = "IsEnabled")]
        public bool IsEnabled
        {
            get => isEnabled;
            set => isEnabled = value;
        }

        [XmlAttribute(AttributeName = "Height")]
        public double Height
        {
            get => height;
            set => height = value;
        }

        [XmlAttribute(AttributeName = "SectionPlacement")]
        public Placement SectionPlacement
        {
            get => sectionPlacement;
            set => sectionPlacement = value;
        }

        #endregion //Properties

        #region Methods

        /// <summary>
        /// Builds an enabled section at the requested placement, with height 30 and an empty
        /// element list.
        /// </summary>
        public static SectionModel CreateDefaultSectionModel(Placement placement)
        {
            var sectionModel = new SectionModel()
            {
                SectionPlacement = placement,
                IsEnabled = true,
                Height = DefaultHeight,
                Children = new List<object>()
            };

            return sectionModel;
        }

        /// <summary>
        /// Element hashes are folded in order, as in the base class, then IsEnabled, Height and
        /// SectionPlacement. A null Children list contributes nothing.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 31;
            for (var i = 0; i < Children?.Count; i++)
            {
                hashCode = hashCode * 23 + Children[i].GetHashCode();
            }
            hashCode = hashCode * 23 + IsEnabled.GetHashCode();
            hashCode = hashCode * 23 + Height.GetHashCode();
            hashCode = hashCode * 23 + SectionPlacement.GetHashCode();

            return hashCode;
        }

        #endregion //Methods
    }
}
