/*
 * Presents an enum-style option as a list of EnumViewModel items, one for each key/value pair of
 * the model's EnumItemByObject. The option's Value holds the selected KeyValuePair<object,
 * string>. The constructor registers this instance on the model and builds the list in dictionary
 * order. SelectedEnumViewModel converts between Value and that list by comparing keys. On a
 * language update, the pairs are replaced by position from the model, so the display text changes
 * while keys and selection stay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Controls.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class EnumOptionViewModel : BaseEnumOptionViewModel, IEnumOptionViewModel
    {
        /// <summary>
        /// Filled once in the constructor, in the same order as EnumItemByObject; Handle relies on
        /// that order to reassign pairs by index.
        /// </summary>
        private readonly List<EnumViewModel> _enumViewModels;

        public override OptionType OptionViewModelType
        {
            get { return OptionType.Enum; }
        }

        public List<EnumViewModel> EnumViewModels
        {
            get { return _enumViewModels; }
        }

        public override object Value
        {
            get { return base.Value; }
            set
            {
                base.Value = value;

                // The SelectedEnumViewModel change is raised here only while _isInitialized is
                // false; the SelectedEnumViewModel setter raises it itself.
                if (!_isInitialized)
                {
                    NotifyOfPropertyChange(() => SelectedEnumViewModel);
                }
            }
        }

        public EnumViewModel SelectedEnumViewModel
        {
            // Finds the item whose key matches the key of the current Value, and returns null when
            // no item has that key. Value must hold a KeyValuePair<object, string> for the cast to
            // succeed.
            get { return EnumViewModels.Find(a => a.Key == ((KeyValuePair<object, string>) Value).Key); }
            set
            {
                // A null selection or a re-selection of the current pair is ignored, so neither
                // writes Value or raises notifications.
                if (value != null && !Equals(Value, value.KeyValuePair))
                {
                    Value = value.KeyValuePair;
                    NotifyOfPropertyChange(() => SelectedEnumViewModel);
                    NotifyOfPerformanceChange();
                }
            }
        }

        /// <summary>
        /// Empty hook that subclasses can override; it runs after each accepted selection change.
        /// </summary>
        protected virtual void NotifyOfPerformanceChange()
        {
        }

        public override void NotifyOfValueChanged()
        {
            base.NotifyOfValueChanged();
            NotifyOfPropertyChange(() => SelectedEnumViewModel);
        }

        public override void Handle(UpdateLanguageMessage message)
        {
            UpdateEnumDictionaryDisplayValues(this);
            for (int i = 0; i < EnumViewModels.Count; i++)
            {
                // Assumes EnumItemByObject still has the same entries in the same order as when
                // the list was built, so index i maps to the same key.
                EnumViewModels[i].KeyValuePair =
                    ((BaseEnumOptionModel)OptionModel).EnumItemByObject.ElementAt(i);
            }

            // The lookup matches by key, so it still finds the selected item, and Value now takes
            // that item's newly translated pair.
            Value = SelectedEnumViewModel.KeyValuePair;
            base.Handle(message);
        }

        public IEnumViewModel GetEnumViewModel<T>(T value) where T : struct, IConvertible
        {
            // T is constrained only to struct and IConvertible, so the enum check happens at run
            // time; the exception message comes from an application resource.
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException(Application.Current.TryFindResource("NotEnum").ToString(), "value");
            }

            // Returns null when no item key equals value; Equals on the boxed key also compares
            // the runtime type, so it must match T.
            return EnumViewModels.FirstOrDefault(a => a.Key.Equals(value));
        }

        public T GetCurrentKey<T>() where T : struct, IConvertible
        {
            // Unboxing cast; throws when the stored key cannot be unboxed to T.
            return (T) ((KeyValuePair<object, string>) Value).Key;
        }

        public EnumOptionViewModel(BaseEnumOptionModel optionModel, IEventAggregator events,
            IOptionPanelViewModel optionPanelViewModel) : base(optionModel, events, optionPanelViewModel)
        {
            // Gives the model a back-reference to this view model before the item list is built.
            optionModel.EnumOptionViewModel = this;

            _enumViewModels = new List<EnumViewModel>();
            foreach (KeyValuePair<object, string> keyValuePair in optionModel
                .EnumItemByObject)
            {
                EnumViewModels.Add(new EnumViewModel(keyValuePair));
            }
        }
    }
}
