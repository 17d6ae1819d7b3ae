/*
 * Has no members, so only its type signals anything.
 */
namespace SpinFire.Graphics.Messages
{
    public class CalibrationFactorChangedMessage
    {
    }
}
