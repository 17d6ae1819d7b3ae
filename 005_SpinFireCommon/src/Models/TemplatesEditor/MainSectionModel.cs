/*
 * Section serialized as a MainSection element; it adds no state to its base and only supplies a
 * factory.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using static SpinFire.Common.Utilities.TemplatesEditorUtilities;

namespace SpinFire.Common.Models.TemplatesEditor
{
    [XmlType(TypeName = "MainSection")]
    public class MainSectionModel : BaseSectionModel
    {
        #region Methods

        /// <summary>
        /// Returns a section with an empty, non-null Children list, ready for hashing and for
        /// adding elements.
        /// </summary>
        public static MainSectionModel CreateDefaultMainSectionModel()
        {
            var pageDefaultModel = new MainSectionModel()
            {
                Children = new List<object>()
            };

            return pageDefaultModel;
        }

        #endregion //Methods
    }
}
