/*
 * Lets the user choose how many days to borrow a license, either by picking a day count from a
 * list or by picking a calendar date, and keeps the two choices in step. The constructor takes the
 * saved period from settings, caps it at the maximum, and seeds both the count and the date from
 * it. Setting the count parses the text and passes a new date through the date setter. The date
 * setter checks the range, then updates the count or shows a message box. Ok saves the count to
 * settings and closes the dialog with a true result.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Common.Properties;

using System.Windows;
using System.Text;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Common.ViewModels
{
    public class BorrowLicenseDialogViewModel : Screen
    {
        #region Constructor
        
        /// <summary>
        /// Caps the saved period at the maximum; for example, a saved 30 with a maximum of 14 opens
        /// the dialog at 14.
        /// </summary>
        public BorrowLicenseDialogViewModel(int maxBorrowDays)
        {
            _MaxBorrowDays = maxBorrowDays;
            _NumberOfDays = Settings.Default.LicenseBorrowPeriodInDays;

            if(_NumberOfDays > _MaxBorrowDays)
            {
                _NumberOfDays = _MaxBorrowDays;
            }

            // This assignment already runs the setter, which sets SelectedDate, so the next line
            // sets the same date a second time.
            SelectedDayCount = _NumberOfDays.ToString();
            SelectedDate = DateTime.Today.AddDays(_NumberOfDays);

            // Passes maxBorrowDays as the format argument to the localized resource text.
            BorrowRangeToolTip = string.Format(Application.Current.TryFindResource("BorrowRangeToolTip").ToString(), maxBorrowDays);
        }

        #endregion

        #region Public

        public string BorrowRangeToolTip
        {
            get => _BorrowRangeToolTip;
            private set => _BorrowRangeToolTip = value;
        }

        public int NumberOfDays => _NumberOfDays;

        /// <summary>
        /// int.Parse throws on text that is not a whole number, so values are expected to come from
        /// DayCounts.
        /// </summary>
        public string SelectedDayCount
        {
            get => _NumberOfDays.ToString();

            set
            {
                _NumberOfDays = int.Parse(value);
                NotifyOfPropertyChange(() => SelectedDayCount);
                // Routing through the SelectedDate setter gives the same range check and
                // notifications as picking a date.
                SelectedDate = DateTime.Today.AddDays(_NumberOfDays);
            }
        }

        /// <summary>
        /// Builds a new list "1" through the maximum on each read; it is empty when the maximum is
        /// below 1.
        /// </summary>
        public List<string> DayCounts
        {
            get
            {
                var result = new List<string>();

                for(int i = 1; i <= _MaxBorrowDays; i++)
                {
                    result.Add(i.ToString());
                }

                return result;
            }
        }

        public DateTime SelectedDate
        {
            get => _SelectedDate;

            set
            {
                // Only whole days count; for example, today plus 3 days gives 3.
                var numberOfDays = (value - DateTime.Today).Days;

                // Accepts 1 to the maximum inclusive; on rejection, the stored date and count stay
                // as they were and no change is notified.
                if(numberOfDays > 0 && numberOfDays <= _MaxBorrowDays)
                {
                    _SelectedDate = value;
                    NotifyOfPropertyChange(() => SelectedDate);

                    _NumberOfDays = numberOfDays;
                    NotifyOfPropertyChange(() => SelectedDayCount);
                }
                else
                {
                    var errorCaption = Application.Current.TryFindResource("DateOutOfRange").ToString(); 
                    var errorMessage = new StringBuilder();

                    errorMessage.AppendLine(BorrowRangeToolTip);

                    if(numberOfDays <= 0)
                    {
                        errorMessage.AppendLine(Application.Current.TryFindResource("ChooseLaterDate").ToString());
                    }
                    else if(numberOfDays > _MaxBorrowDays)
                    {
                        errorMessage.AppendLine(Application.Current.TryFindResource("ChooseEarlierDate").ToString());
                    }

                    MessageBox.Show(errorMessage.ToString(), errorCaption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
            }
        }

        /// <summary>
        /// Saving here makes the next dialog open with this count.
        /// </summary>
        public void Ok()
        {
            Settings.Default.LicenseBorrowPeriodInDays = _NumberOfDays;
            Settings.Default.Save();

            TryClose(true);
        }

        #endregion

        #region Fields

        private int _MaxBorrowDays;
        private int _NumberOfDays;
        private DateTime _SelectedDate;

        private string _BorrowRangeToolTip;

        #endregion
    }
}
