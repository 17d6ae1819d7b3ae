/*
 * Group kind for drawings, with Drawing as its only value.
 */
namespace SpinFire.Graphics.Models.Drawing
{
    public enum GroupType
    {
        Drawing = 1,
    }
}
