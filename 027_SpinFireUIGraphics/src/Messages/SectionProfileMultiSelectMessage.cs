using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.UI.Graphics.Messages
{
    /// <summary>
    /// Denotes a request to indentify and select sections and their profiles for a list of <see cref="AssemblyItemModel"/>s.
    /// </summary>
    /// <seealso cref="SectionProfileMultiSelectMessage"/>
    public class SectionProfileMultiSelectMessage
    {
    }
}
