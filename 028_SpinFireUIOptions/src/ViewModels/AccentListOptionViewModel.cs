/*
 * Wraps a string-valued list option as a set of accent color entries and keeps a selected entry in
 * step with the option's Value. The static factory builds the instance and then fills ListValues
 * from the raw strings, skipping nulls. SelectedValue maps between the stored string and the
 * matching entry, and the Value override raises a SelectedValue change whenever Value is assigned.
 * On a language change every entry's display name is refreshed before the base handler runs.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.ViewModels;

namespace SpinFire.UI.Options.ViewModels
{
    public class AccentListOptionViewModel : ListOptionViewModel<string, AccentColorViewModel>
    {
        #region Properties

        public AccentColorViewModel SelectedValue
        {
            // Finds the entry whose Accent equals Value; First throws if ListValues has no match,
            // so Value must hold one of the listed accents.
            get => ListValues.First(v => v.Accent.Equals(Value));
            set
            {
                if (value == null)
                    return;

                var newValue = value.Accent;
                // Static Equals compares a null Value without throwing; picking the accent already
                // stored writes nothing and raises nothing.
                if (!Equals(Value, newValue))
                {
                    Value = newValue;
                    NotifyOfPropertyChange(() => SelectedValue);
                }
            }
        }
        public override object Value
        {
            get => base.Value;
            set
            {
                base.Value = value;
                // Lets a bound selector follow Value when Value is assigned directly rather than
                // through SelectedValue; a change made through SelectedValue therefore raises this
                // notification twice.
                NotifyOfPropertyChange(() => SelectedValue);
            }
        }

        #endregion

        #region Methods

        protected override void InitializeListValues(IList<string> listValues)
        {
            ListValues = new List<AccentColorViewModel>();

            foreach (var item in listValues)
            {
                // Null strings get no entry, so a null Value can never be matched by the
                // SelectedValue getter.
                if (item is null)
                    continue;

                ListValues.Add(new AccentColorViewModel(item));
            }
        }

        public static AccentListOptionViewModel CreateOptionViewModel(OptionModel optionModel, IList<string> listValues, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel)
        {
            AccentListOptionViewModel viewmodel = new AccentListOptionViewModel(optionModel, events, optionPanelViewModel);
            viewmodel.InitializeListValues(listValues);
            return viewmodel;
        }
        public override void Handle(UpdateLanguageMessage message)
        {
            foreach (AccentColorViewModel color in ListValues)
                color.UpdateDisplayName();

            base.Handle(message);
        }

        #endregion

        #region Constructors

        protected AccentListOptionViewModel(OptionModel optionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel)
            : base(optionModel, events, optionPanelViewModel)
        {
        }

        #endregion
    }
}
