/*
 * XML-mapped record of a resource's checkout state, with the root element "Checkout" and each
 * value as an attribute. Every stored value is a plain field behind a get/set property. The one
 * derived value, IsCheckedOut, is computed from Username, so the checkout state follows whatever
 * username was read or assigned.
 */
using System;
using System.Xml.Serialization;

namespace SpinFire.Centro.Models.Catalog
{
    [XmlRoot("Checkout")]
    public sealed class CheckOutInfoModel
    {
        #region Private Members
        
        private Boolean m_NoResourceExists;
        private String m_Username;
        private String m_UserDisplayName;
        private String m_UserId;
        private String m_ResourceKey;
        private Boolean m_IsCurrentUserOwned;
        private Boolean m_CanOverwriteCheckOut;
        private Boolean m_IsShapeSearchIndexed;
        private String m_Filename;

        #endregion

        #region Public Properties

        /// <summary>
        /// Mapped to the XML attribute "noResourceExists"; for a Boolean the XmlSerializer expects
        /// "true" or "false" as the text.
        /// </summary>
        [XmlAttribute("noResourceExists")]
        public Boolean NoResourceExists
        {
            get { return m_NoResourceExists; }
            set { m_NoResourceExists = value; }
        }

        [XmlAttribute("username")]
        public String Username
        {
            get { return m_Username; }
            set { m_Username = value; }
        }

        [XmlAttribute("userDisplayName")]
        public String UserDisplayName
        {
            get { return m_UserDisplayName; }
            set { m_UserDisplayName = value; }
        }

        [XmlAttribute("userId")]
        public String UserId
        {
            get { return m_UserId; }
            set { m_UserId = value; }
        }

        [XmlAttribute("resourceKey")]
        public String ResourceKey
        {
            get { return m_ResourceKey; }
            set { m_ResourceKey = value; }
        }

        /// <summary>
        /// Left out of XML because it has no setter and is only computed.
        /// </summary>
        [XmlIgnore]
        public Boolean IsCheckedOut
        {
            // Any non-null Username counts as checked out, including an empty string; only a null
            // Username gives false.
            get { return Username != null; }
        }

        [XmlAttribute("isCurrentUserOwned")]
        public Boolean IsCurrentUserOwned
        {
            get { return m_IsCurrentUserOwned; }
            set { m_IsCurrentUserOwned = value; }
        }

        /// <summary>
        /// The XML attribute is spelled "canOverWriteCheckout", and that exact spelling is what
        /// gets written and matched on read, not the property name.
        /// </summary>
        [XmlAttribute("canOverWriteCheckout")]
        public Boolean CanOverwriteCheckOut
        {
            get { return m_CanOverwriteCheckOut; }
            set { m_CanOverwriteCheckOut = value; }
        }

        [XmlAttribute("isShapeSearchIndexed")]
        public Boolean IsShapeSearchIndexed
        {
            get { return m_IsShapeSearchIndexed; }
            set { m_IsShapeSearchIndexed = value; }
        }

        [XmlAttribute("filename")]
        public String Filename
        {
            get { return m_Filename; }
            set { m_Filename = value; }
        }

        #endregion
    }
}
