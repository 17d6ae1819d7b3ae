using System;
using System.Xml.Serialization;

using SpinFire.Graphics.Factories;
using SpinFire.IO.Options.Visualization;


namespace SpinFire.Graphics.Models.Views.Serialization
{
    /// <summary>
    /// XML record of one user view: the view data plus who made it and when, whether it opens at
    /// startup, and the id under which its geometry state is saved beside the XML.
    /// </summary>
    [XmlType("UserView")]
    public class UserViewData : ViewData
    {
        /// <summary>The item model made from this data by the last CreateUserViewItemModel call.</summary>
        protected UserViewItemModel _userViewItemModel;

        /// <summary>The id that names this view's geometry file and the startup view.</summary>
        [XmlAttribute("ID")]
        public Guid ViewId { get; set; } = Guid.NewGuid();

        [XmlAttribute("Created")]
        public DateTime Created { get; set; }

        [XmlAttribute("UserName")]
        public string UserName { get; set; }

        [XmlAttribute("IsStartup")]
        public bool IsStartup { get; set; }

        /// <summary>The geometry state is saved in its own file under <see cref="ViewId"/>, not in this XML.</summary>
        [XmlIgnore]
        public GeometryData Geometry { get; set; }

        /// <summary>The kind of geometry the view holds; the derived view kinds name theirs.</summary>
        [XmlIgnore]
        public virtual GeometryData.GeometryDataType GeometryDataType => GeometryData.GeometryDataType.Default;

        public UserViewData() { }

        public UserViewData(string viewName, Graphics3DView.CameraDirection cameraDirection, GeometryData geometryData,
            HPS.CameraKit cameraKit, DateTime created, string userName, bool isStartup)
            : base(viewName, cameraDirection, cameraKit)
        {
            Geometry = geometryData;
            Created = created;
            UserName = userName;
            IsStartup = isStartup;
        }

        /// <summary>
        /// Makes the item model of this view through the factory, which hands this data to it.
        /// </summary>
        public UserViewItemModel CreateUserViewItemModel(UserViewGroupModel userViewGroupModel, Graphics3DModel graphics3DModel)
        {
            return UserViewFactory.CreateUserViewItemModel(userViewGroupModel, graphics3DModel, this);
        }

        public virtual UserViewItemModel CreateUserViewItemModel(UserViewFactory userViewFactory)
        {
            _userViewItemModel = new UserViewItemModel(userViewFactory);
            ValidateName(ref _name);
            return _userViewItemModel;
        }

        /// <summary>
        /// A blank name takes the default of the view kind, the item model's type name without its
        /// "ItemModel" ending (e.g. "UserView", "SectionProfilesView").
        /// </summary>
        protected void ValidateName(ref string name)
        {
            if (string.IsNullOrWhiteSpace(name) && _userViewItemModel != null)
            {
                name = _userViewItemModel.GetType().Name.Replace("ItemModel", string.Empty);
            }
        }
    }

    /// <summary>
    /// XML record for one saved 3D view. Geometry is marked XmlIgnore, so the geometry data is not
    /// part of this XML.
    /// </summary>
    [XmlRoot("Graphics3DView")]
    public partial class Graphics3DViewData
    {
        //Identifier members

        /// <summary>
        /// This attribute contains the Graphics3DView data id of the view
        /// Used in the UI for displaying a default string for the views on open and close
        /// </summary>
        [XmlAttribute("Graphics3DViewDataId")]
        public string Graphics3DViewDataId { get; set; }

        /// <summary>
        /// This attribute represents the index of the view if and when it was added to the file
        /// Used in deciding the order of loaded views in the Graphics3DIndex or in the compare files list below SpinFire fleur3d
        /// </summary>
        [XmlAttribute("Graphics3DViewIndex")]
        public int Graphics3DViewIndex { get; set; }

        /// <summary>
        /// This attribute can be used to deduce the type of user view such as: Standard, Sectioning, Measurement, etc.
        /// </summary>
        [XmlAttribute("ViewItemModelType")]
        public ViewItemModel.ViewType ViewItemModelType { get; set; }

        /// <summary>
        /// In addition to deducing the type of user view, it is also used to deduce the type of geometry associated with it: File, ModelCompare, etc.
        /// </summary>
        [XmlAttribute("GeometryDataType")]
        public GeometryData.GeometryDataType GeometryDataType { get; set; }
        
        /// <summary>
        /// This is used to identify the associated analysis graphics model
        /// It is used to fetch the appropriate analysis graphics model upon opening an fleur3d file
        /// </summary>
        [XmlAttribute("ViewItemModelId")]
        public string ViewItemModelId { get; set; }
        

        /// <summary>
        /// View information
        /// </summary>
        [XmlAttribute("CameraDirection")]
        public Graphics3DView.CameraDirection CameraDirection { get; set; }

        /// <summary>
        /// Stored as an attribute next to CameraDirection.
        /// </summary>
        [XmlAttribute("CameraProjection")]
        public CameraProjection CameraProjection { get; set; }


        /// <summary>Attribute <c>Camera</c> is of the type <c>CameraData</c></summary>
        [XmlElement(ElementName = "Camera")]
        public CameraData Camera { get; set; }

        /// <summary>Attribute <c>Geometry</c> is of the type <c>GeometryData</c> which is of type <c>FileGeometryData</c>, <c>ModelCompareGeometryData</c>, <c>SectionProfilesGeometryData</c>, etc.</summary>
        [XmlIgnore]
        public GeometryData Geometry { get; set; }

        /// <summary>Attribute <c>Section</c> is of the type <c>SectionCutData</c></summary>
        [XmlElement(ElementName = "Section")]
        public SpinFire.IO.Data.Sectioning.SectionCutData SectionData { get; set; }
    }

    /// <summary>
    /// XML root holding the list of saved views. Each entry is serialised as a Graphics3DView
    /// element.
    /// </summary>
    [XmlRoot("Graphics3DViews")]
    public class Graphics3DViewsData
    {
        #region Data Members
        // Data members

        /// <summary>Attribute <c>Graphics3DData</c> is of the type <c><see cref="Graphics3DViewData"/>[]</c></summary>
        [XmlElement(Type = typeof(Graphics3DViewData), ElementName = "Graphics3DView")]
        public Graphics3DViewData[] Graphics3DViews { get; set; }

        /// <summary>
        /// Marked XmlIgnore, so this is not written to XML and is empty after deserialising until
        /// code sets it.
        /// </summary>
        [XmlIgnore]
        public GeometryData[] ImportedSubassembliesGeometryData { get; set; }
        #endregion // Data Members
    }
}
