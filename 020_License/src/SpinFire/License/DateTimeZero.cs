using System;

namespace SpinFire.License
{
    /// <summary>
    /// Marker dates a licence gives in place of an end date: AtRisk when the date is not known,
    /// Forever when there is no end.
    /// </summary>
    public static class DateTimeZero
    {
        public static readonly DateTime AtRisk = DateTime.MinValue;
        public static readonly DateTime Forever = DateTime.MaxValue;
    }
}
