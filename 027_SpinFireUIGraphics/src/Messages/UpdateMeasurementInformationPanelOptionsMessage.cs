namespace SpinFire.UI.Graphics.Messages
{
    /// <summary>
    /// A message used to refresh the <see cref="MeasurementInformationPanelOptionViewModels"/> values based on the user changing the setting in the user-interface.
    /// </summary>
    public class UpdateMeasurementInformationPanelOptionsMessage
    {
    }
}
