/*
 * Checks angle text typed by the user against the angular unit set on a view model, and takes its
 * error message from application resources. Decimal units need text that parses as a double.
 * Degrees-minutes-seconds text needs one to three whole numbers separated by spaces, and minutes
 * and seconds may not exceed 60. Null, empty or whitespace text always fails.
 */
using SpinFire.Common.Interfaces;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.Viewer.Interfaces;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;
using System.Windows;

namespace SpinFire.Viewer.Attributes;

public class AngleInputTextValidationAttribute : ValidationAttribute, IValidationViewModel<IAngularUnit>
{
    public bool IsValid(object value, IAngularUnit viewModel)
    {
        var angleToCheck = (string)value;

        if (string.IsNullOrWhiteSpace(angleToCheck))
        {
            return false;
        }

        switch (viewModel.AngularUnit)
        {
            case AngularUnit.Degrees:
            case AngularUnit.Radians:
            case AngularUnit.Grads:
            {
                if (!double.TryParse(angleToCheck, out _))
                {
                    return false;
                }
            }
                break;
            case AngularUnit.DegMinSec:
            {
                // Example: "12 30 45" gives deg 12, min 30 and sec 45 and passes, while "12 61"
                // fails on minutes. Degrees have no upper bound, and signs or decimal points don't
                // match.
                var angleRegex = new Regex(@"^ *(?<deg>\d+)( +(?<min>\d+))?( +(?<sec>\d+))? *$");

                if (!angleRegex.IsMatch(angleToCheck))
                {
                    return false;
                }

                var match = angleRegex.Match(angleToCheck);

                var minValue = match.Groups["min"].Value;

                if (!string.IsNullOrEmpty(minValue)
                    && int.Parse(minValue) > 60)
                {
                    return false;
                }

                var secValue = match.Groups["sec"].Value;

                if (!string.IsNullOrEmpty(secValue)
                    && int.Parse(secValue) > 60)
                {
                    return false;
                }
            }
                break;
        }

        // Units with no case in the switch reach here and are accepted without parsing.
        return true;
    }

    public AngleInputTextValidationAttribute(string errorMessageResourceKey)
    {
        // If there is no application or the key isn't found, ErrorMessage is left unset.
        var message = Application.Current?.TryFindResource(errorMessageResourceKey);
        if (message != null)
        {
            ErrorMessage = message.ToString();
        }
    }
}
