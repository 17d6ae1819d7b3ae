using SpinFire.UI.Graphics.Operators.Markups.Options;

namespace SpinFire.UI.Graphics.Interfaces
{
    /// <summary>
    /// Class that encapsulates all info related to an annotation/measurement.
    /// </summary>
    public interface IMarkupOperatorManager
    {
        /// <summary>
        /// Gets the display name resource key of the markup operator.
        /// </summary>
        string? MeasurementDisplayNameResourceKey { get; }

        /// <summary>
        /// The options for the specific markup 
        /// </summary>
        MarkupOperatorOptions Options { get; }

        /// <summary>
        /// Check whether options window will appear when OptionsButton is clicked.
        /// </summary>
        bool ShowOptions
        {
            // Read-only here; only the operator decides whether its options window appears.
            get;
        }

        /// <summary>
        /// Check whether markup lock toggle button is visible.
        /// </summary>
        bool IsLockToolVisible { get; }

        /// <summary>
        /// LockTool enabled state.
        /// </summary>
        bool? IsLockToolEnabled { get; set; }

        /// <summary>
        /// Check whether information panel hyperlink is visible.
        /// </summary>
        bool HyperlinkIsVisible { get; }

        /// <summary>
        /// Get DisplayName postfix for the specific markup.
        /// </summary>
        string? DisplayNamePostfixResourceKey { get; }

        /// <summary>
        /// Check whether markup connected to 3D model and update information panel only if this flag is true.
        /// </summary>
        bool IsConnectedTo3DModel { get; }

        /// <summary>
        /// Check whether information panel should be closed when markup measurement is done.
        /// </summary>
        bool LockInformationPanel { get; }

        /// <summary>
        /// Check whether markup is used for measurement.
        /// </summary>
        bool IsUsedForMeasurement { get; }

        /// <summary>
        /// Sets the information panel so that the measurement operator can update the information.
        /// </summary>
        void SetInformationPanel(IMeasurementInformationPanel? informationPanel);

        /// <summary>
        /// Refresh information panel HyperLink information.
        /// </summary>
        void NotifyOfHyperlinkChanged();

        /// <summary>
        /// Stop measurement operator by special clicking the right mouse button.
        /// Use this method when operator has no events to be handled.
        /// </summary>
        void Stop();
    }
}
