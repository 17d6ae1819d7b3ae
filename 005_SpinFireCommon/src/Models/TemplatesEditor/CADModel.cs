/*
 * XML-serializable CAD element with a flag to keep the viewer's aspect ratio, which is stored as
 * the KeepViewerRatio attribute.
 */
using System.Xml.Serialization;

namespace SpinFire.Common.Models.TemplatesEditor
{
    [XmlType(TypeName = "CADModel")]
    public class CADModel : SizeAdjusterModel
    {
        public const string TypeName = "CADModel";
        private bool _keepViewerAspectRatio;

        [XmlAttribute(AttributeName = "KeepViewerRatio")]
        public bool KeepViewerAspectRatio
        {
            get { return _keepViewerAspectRatio; }
            set { _keepViewerAspectRatio = value; }
        }

		public override int GetHashCode()
		{
            // The hash starts at 31 and folds in angle, position and size. KeepViewerAspectRatio
            // is not included, so models that differ only in that flag share a hash.
            int hash = 31;
            hash = hash.CombineHashWith(this.Angle);
            hash = hash.CombineHashWith(this.X);
            hash = hash.CombineHashWith(this.Y);
            hash = hash.CombineHashWith(this.Width);
            return hash.CombineHashWith(this.Height);
		}
    }
}
