/*
 * Empty message class whose type alone is the signal; it carries no data.
 */
namespace SpinFire.Common.Messages
{
    public class OpenLoginMessage
    {

    }
}
