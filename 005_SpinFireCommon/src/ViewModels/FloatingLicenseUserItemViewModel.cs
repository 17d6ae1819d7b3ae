/*
 * Wraps one floating-license user record for display, exposing user name, host and checkout,
 * borrow and expiration times as read-only values. Checkout and borrow times both come from the
 * record's single action time, and the IsCheckedOut and IsBorrowed flags decide which of the two
 * is non-null. LicenseUsageReport builds a localized text from resource format strings, and
 * GetFormattedDataValue maps a property name to its value, formatting dates with a pattern the
 * caller supplies. The only constructor is internal, so instances can be created only within this
 * assembly.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using SpinFire.IO.Licensing.Data.Common;
using SpinFire.Common.Utilities;

namespace SpinFire.Common.ViewModels
{
    public class FloatingLicenseUserItemViewModel
    {
        private readonly IUser LicenseFeatureUser;

        public string Name { get { return LicenseFeatureUser.UserName; } }
        public string Node { get { return LicenseFeatureUser.HostName; } }
        /// <summary>
        /// Gets the checkout date-time in local time zone.
        /// </summary>
        public DateTime? CheckoutLocalDateTime
        {
            get
            {
                // Both this property and BorrowLocalDateTime read ActionLocalDateTime; the flag
                // decides whether that time counts as a checkout, so a user who is not checked out
                // shows no checkout time.
                if (LicenseFeatureUser.IsCheckedOut)
                    return LicenseFeatureUser.ActionLocalDateTime;

                return null;
            }
        }
        /// <summary>
        /// Gets the borrow date-time in local time zone.
        /// </summary>
        public DateTime? BorrowLocalDateTime
        {
            get
            {
                if (LicenseFeatureUser.IsBorrowed)
                    return LicenseFeatureUser.ActionLocalDateTime;

                return null;
            }
        }
        /// <summary>
        /// Gets the license expiration date-time in local time zone.
        /// </summary>
        public DateTime? ExpirationLocalDateTime
        {
            get { return LicenseFeatureUser.ExpirationLocalDateTime; }
        }

        bool m_IsSelected = false;
        public bool IsSelected { get { return m_IsSelected; } set { m_IsSelected = value; } }

        public string LicenseUsageReport
        {
            get
            {
                // The record format receives name, node and the formatted action time as arguments
                // 0 to 2; the linger format receives only the expiration date as argument 0.
                string recordFormat = Application.Current.TryFindResource("LicenseUsageRecordFormat").ToString();
                string lingerRecordFormat = Application.Current.TryFindResource("LicenseLingerRecordFormat").ToString();

                StringBuilder lsb = new StringBuilder();
                CultureInfo cultureInfo = ApplicationProperties.CurrentCultureInfo;
                // The action time is used whatever the checkout or borrow flag says, formatted as
                // the culture's long date pattern followed by its short time pattern, so in en-US
                // the text has the weekday and the time without seconds.
                string checkoutDateTime = LicenseFeatureUser.ActionLocalDateTime.ToString(cultureInfo.DateTimeFormat.LongDatePattern + " " + cultureInfo.DateTimeFormat.ShortTimePattern, cultureInfo);
                string record = string.Format(recordFormat, Name, Node, checkoutDateTime);
                lsb.Append(record);

                // The second line is added only when an expiration time exists; otherwise the
                // report is a single record with no trailing line break.
                if (ExpirationLocalDateTime.HasValue)
                {
                    lsb.AppendLine();
                    record = string.Format(lingerRecordFormat, ExpirationLocalDateTime.Value.ToString(cultureInfo.DateTimeFormat.LongDatePattern, cultureInfo));
                    lsb.Append(record);
                }
                return lsb.ToString();
            }
        }


        public object GetFormattedDataValue(string propertyName, string dateFormat, CultureInfo currentCultureInfo)
        {
            // Unknown property names fall through to null, and each date case also yields null
            // when its nullable value is empty, because of the ?. operator.
            switch (propertyName)
            {
                case "Name":
                    return Name;
                case "Node":
                    return Node;
                case "CheckoutLocalDateTime":
                    return CheckoutLocalDateTime?.ToString(dateFormat, currentCultureInfo);
                case "BorrowLocalDateTime":
                    return BorrowLocalDateTime?.ToString(dateFormat, currentCultureInfo);
                case "ExpirationLocalDateTime":
                    return ExpirationLocalDateTime?.ToString(dateFormat, currentCultureInfo);
            }
            return null;
        }

        #region Constructor
        /// <summary>
        /// The user reference is stored without a null check, and every property dereferences it.
        /// </summary>
        internal FloatingLicenseUserItemViewModel(IUser user)
        {
            LicenseFeatureUser = user;
        }
        #endregion
    }
}
