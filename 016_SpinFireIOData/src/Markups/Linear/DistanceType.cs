/*
 * Lists how a linear distance is measured: direct, along an axis, or other methods.
 */
using System.Xml.Serialization;

namespace SpinFire.IO.Data.Markups.Linear
{
    public enum DistanceType
    {
        Direct, AlongX, AlongY, AlongZ, CenterLine, All, Circle, CoplanarDistance
    }
}
