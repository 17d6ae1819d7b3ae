/*
 * Group kinds for assembly models, each a distinct single bit.
 */
namespace SpinFire.Graphics.Models.Assembly
{
    public enum GroupType
    {
        Assembly = 1,
        Surface = 1 << 1,
        RepresentationItem = 1 << 2,
        FeatureTreeItem = 1 << 3
    }
}
