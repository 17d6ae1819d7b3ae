// Stand-in for the HOOPS Exchange reader (HPS.Exchange): the CAM placement entity (a coordinate
// system a CAD file defines) and the typed look-up of the data the reader holds for an entity.
using System;

namespace HPS
{
    public static partial class Exchange
    {
        /// <summary>A CAM placement: the frame (origin and X and Y axes) of a coordinate system of the file.</summary>
        public partial class CAMPlacement
        {
            public Point Origin;
            public Vector XAxis;
            public Vector YAxis;
        }
    }

    public static partial class ExchangeEntityExtensions
    {
        /// <summary>Whether the reader holds data of the type for the entity; false with the reason when not.</summary>
        public static bool Is<T>(this IntPtr in_entity, out T out_data, out string out_message) where T : class
        {
            out_data = Exchange.Entity.GetData(in_entity) as T;
            out_message = out_data == null ? "The entity is no " + typeof(T).Name + "." : null;
            return out_data != null;
        }
    }
}
