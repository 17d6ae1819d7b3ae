namespace SpinFire.Common.Interfaces;

/// <summary>
/// An interface that represents a view model that can validate a value.
/// </summary>
public interface IValidationViewModel<in TViewModel>
{
    /// <summary>
    /// Validate the given model value, against another value.
    /// </summary>
    bool IsValid(object value, TViewModel viewModel);
}
