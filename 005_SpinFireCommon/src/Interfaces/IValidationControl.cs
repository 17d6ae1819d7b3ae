namespace SpinFire.Common.Interfaces;

/// <summary>
/// Contract for controls validated externally; GuardProperty names the dependency property that
/// decides validity.
/// </summary>
public interface IValidationControl
{
    /// <summary>
    /// Whether validation still applies when the control is disabled.
    /// </summary>
    bool ValidateWhileDisabled { get; set; }

    /// <summary>
    /// Use this to specify the dependency property that this external validation uses to compute whether a control is valid.
    /// 
    /// Eg. "IsSelected".
    /// 
    /// Leave to null to ignore this option.
    /// </summary>
    string GuardProperty { get; set; }
}
