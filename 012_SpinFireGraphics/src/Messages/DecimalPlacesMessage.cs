/*
 * An empty class whose type alone carries its meaning.
 */
namespace SpinFire.Graphics.Messages
{
    public class DecimalPlacesMessage
    {
    }
}
