/*
 * An empty class with no members, so an instance carries no data.
 */
namespace SpinFire.UI.Options.Messages
{
    public class ExtensionAssociationMessage
    {
    }
}
