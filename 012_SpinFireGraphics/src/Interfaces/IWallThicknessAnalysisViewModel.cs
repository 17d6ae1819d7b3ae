namespace SpinFire.Graphics.Interfaces
{
    /// <summary>
    /// Defines an interface for managing and evaluating wall thickness analysis, including settings for minimum and
    /// maximum thickness thresholds, color mapping, and refinement levels.
    /// </summary>
    /// <remarks>Implementations of this interface enable dynamic control over wall thickness analysis
    /// parameters and provide mechanisms to respond to changes in analysis settings. The interface supports
    /// property-based data binding and notification events, making it suitable for UI-driven workflows where user input
    /// should trigger reanalysis. Methods are provided to notify the analysis system of changes to thickness limits and
    /// refinement settings, ensuring that derived calculations remain current.</remarks>
    public interface IWallThicknessAnalysisViewModel : IColorBarAnalysisViewModel, IAnalysisViewModel
    {
        /// <summary>
        /// Notifies listeners that the minimum value property has changed and re-calculate the wall thickness time limit, if enabled.
        /// </summary>
        void NotifyOfMinValueChanged();

        /// <summary>
        /// Notifies listeners that the maximum value property has changed and re-calculate the wall thickness time limit, if enabled.
        /// </summary>
        void NotifyOfMaxValueChanged();

        /// <summary>
        /// Notifies listeners that the refinement level property has changed and re-calculate the wall thickness time limit, if enabled.
        /// </summary>
        void NotifyOfRefinementLevelChanged();
    }
}
