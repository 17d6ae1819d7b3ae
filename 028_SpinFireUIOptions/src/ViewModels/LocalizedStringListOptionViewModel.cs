/*
 * Presents a string-valued list option as localized entries and maps between the stored key and
 * the selected entry. The static factory creates the instance and fills ListValues with one entry
 * per raw string, nulls included. SelectedValue finds the entry whose Key equals Value, and both
 * setters raise a SelectedValue change so a bound selector follows. Language changes refresh each
 * entry's display name before the base handler runs.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.ViewModels;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.ViewModels;

namespace SpinFire.UI.Options.ViewModels
{
    public class LocalizedStringListOptionViewModel : ListOptionViewModel<string, LocalizedStringOptionViewModel>
    {
        #region Properties

        public LocalizedStringOptionViewModel SelectedValue
        {
            // Requires Value to equal one listed key; with no match First throws.
            get => ListValues.First(v => v.Key.Equals(Value));
            set
            {
                // A null selection, or one whose key is already stored, is ignored, so no Value
                // write or notification happens.
                if (value == null || Equals(Value, value.Key))
                    return;

                Value = value.Key;
                NotifyOfPropertyChange(() => SelectedValue);
            }
        }

        public override object Value
        {
            get => base.Value;
            set
            {
                base.Value = value;
                NotifyOfPropertyChange(() => SelectedValue);
            }
        }

        #endregion

        #region Methods

        protected override void InitializeListValues(IList<string> listValues)
        {
            ListValues = new List<LocalizedStringOptionViewModel>();

            // Unlike the accent list, null strings are not skipped; each input string gets an
            // entry.
            foreach (var val in listValues)
            {
                ListValues.Add(new LocalizedStringOptionViewModel(val));
            }
        }
        public override void Handle(UpdateLanguageMessage message)
        {
            foreach (var item in ListValues)
                item.UpdateDisplayName();

            base.Handle(message);
        }
        public static LocalizedStringListOptionViewModel CreateOptionViewModel(OptionModel optionModel,
                                                                               IList<string> listValues,
                                                                               IEventAggregator events,
                                                                               IOptionPanelViewModel optionPanelViewModel)
        {
            LocalizedStringListOptionViewModel viewmodel = new LocalizedStringListOptionViewModel(optionModel, events, optionPanelViewModel);
            // The constructor is protected, so this factory is the way to create the view model;
            // ListValues is filled here, before SelectedValue can be read.
            viewmodel.InitializeListValues(listValues);
            return viewmodel;
        }

        #endregion

        #region Constructors

        protected LocalizedStringListOptionViewModel(OptionModel optionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel)
            : base(optionModel, events, optionPanelViewModel)
        {
        }

        #endregion
    }
}
