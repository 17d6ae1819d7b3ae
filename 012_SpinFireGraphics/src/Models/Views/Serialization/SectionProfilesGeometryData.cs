/*
 * Marks a view's geometry state as the section-profiles kind and adds no data of its own.
 * CreateUserViewData wraps this instance in a SectionProfilesUserViewData, and Clone copies
 * through the single-argument base constructor.
 */
using System;


namespace SpinFire.Graphics.Models.Views.Serialization
{
    public class SectionProfilesGeometryData : GeometryData
    {
        #region GeometryData Members
        // GeometryData Members

        public override GeometryDataType Type => GeometryDataType.SectionProfiles;

        public override UserViewData CreateUserViewData(string viewName, Graphics3DView.CameraDirection cameraDirection, HPS.CameraKit cameraKit, DateTime created, string userName, bool isStartup)
        {
            return new SectionProfilesUserViewData(viewName, cameraDirection, this, cameraKit, created, userName, isStartup);
        }

        public override GeometryData Clone()
        {
            return new SectionProfilesGeometryData(this);
        }
        #endregion // GeometryData Members
       

        #region Constructors
        // Constructors

        public SectionProfilesGeometryData(GeometryData geometryData) : base(geometryData)
        {
        }

        public SectionProfilesGeometryData()
        { }
        #endregion // Constructors
    }
}
