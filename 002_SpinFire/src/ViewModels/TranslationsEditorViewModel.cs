/*
 * Lets the user edit the interface strings of one non-English language, using the English resource
 * dictionary as the list of rows. The constructor and the SelectedLanguage setter load the user's
 * override file and then build one TranslationItemViewModel per English key, combining the English
 * text, the packaged or imported translation and any override. Edits arrive as
 * ChangeTranslationMessage, which marks a pending change and records the override in
 * _userResourceDictionary. Apply, Export and Import save, write or read those overrides and
 * broadcast UpdateLanguageMessage. DisplayItems points either at the full list or at the search
 * result, and a resizable popup edits the selected row.
 */
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls;
using SpinFire.Controls.FileFolderPicker;
using SpinFire.Controls.MessageBox;
using SpinFire.Controls.TreeListView;
using SpinFire.Controls.Utilities;
using SpinFire.Messages;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.Core.Utilities;
using ZetaLongPaths;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.ViewModels
{
	public class TranslationsEditorViewModel : Screen, IHandle<ChangeTranslationMessage>, IHandle<UpdateLanguageMessage>, IColumnContainer, ISearchable
	{
		private readonly IEventAggregator _events;
		/// <summary>
		/// Column order and widths start from the saved settings string, change through
		/// UpdateColumnData and are written back by SaveColumnsData.
		/// </summary>
		private readonly ColumnsModel columnsModel = new(Settings.Default.TranslationsEditorColumnsData);
		private BindableCollection<TranslationItemViewModel> _translationItems;
		private bool _needUpdateLanguage;
		private bool _noMatchesFound;
		private bool _isCancel;
		private IWindowManager _windowManager;
		private BindableCollection<TranslationItemViewModel> _queriedTranslationItems;
		private string _searchText;
		private KeyValuePair<string, string> _currentLanguage;
		private TreeListView _treeView;
		private Popup _popup;
		private ResourceDictionary _userResourceDictionary;
		private BindableCollection<TranslationItemViewModel> _displayItems;

		/// <summary>
		/// Builds a new map on every read, from each supported code to the display name stored as
		/// an application resource under that code. en-US is left out, so it can never become the
		/// edited language.
		/// </summary>
		public static Dictionary<string, string> SupportedLanguagesByCode
		{
			get
			{
				Dictionary<string, string> supportedLanguagesByCode = [];
				foreach (string supportedLanguage in ApplicationProperties.SupportedLanguages)
				{
					if (supportedLanguage != "en-US")
					{
						supportedLanguagesByCode.Add(supportedLanguage, Application.Current.TryFindResource(supportedLanguage).ToString());
					}
				}
				return supportedLanguagesByCode;
			}
		}

		/// <summary>
		/// Holds a reference to _translationItems or _queriedTranslationItems, not a copy. The
		/// setter raises no notification, so every caller raises DisplayItems itself.
		/// </summary>
		public BindableCollection<TranslationItemViewModel> DisplayItems
		{
			get { return _displayItems; }
			private set { _displayItems = value; }
		}

		public bool NeedUpdateLanguage
		{
			get => _needUpdateLanguage;
			// Setting this also sets IsCancel to the same value, so the two flags always change
			// together here.
			private set
			{
				_needUpdateLanguage = value;
				IsCancel = value;
				NotifyOfPropertyChange(() => NeedUpdateLanguage);
			}
		}

		public bool IsCancel
		{
			get => _isCancel;
			set
			{
				_isCancel = value;
				NotifyOfPropertyChange(() => IsCancel);
			}
		}

		public bool NoMatchesFound
		{
			get => _noMatchesFound;
			set
			{
				_noMatchesFound = value;
				NotifyOfPropertyChange(() => NoMatchesFound);
			}
		}

		/// <summary>
		/// Acts only when the key changes. Overrides are loaded before Update because
		/// SwitchToLanguage reads _userResourceDictionary. Pending edits of the previous language
		/// are lost, because that dictionary is replaced from the file and the flag is cleared.
		/// </summary>
		public KeyValuePair<string, string> SelectedLanguage
		{
			get => _currentLanguage;
			set
			{
				if (_currentLanguage.Key != value.Key)
				{
					_currentLanguage = value;
					UpdateUserResources(_currentLanguage.Key);
					Update(_currentLanguage.Key);
					NotifyOfPropertyChange(() => SelectedLanguage);
					NotifyOfPropertyChange(() => IsAnyModified);
					NeedUpdateLanguage = false;
				}
			}
		}

		/// <summary>
		/// A blank value restores the full list. Any other value rebuilds the filtered list, for
		/// example "save" keeps rows whose English or translated text contains "Save" in any letter
		/// case.
		/// </summary>
		public string SearchText
		{
			get => _searchText;
			set
			{
				if (value != _searchText)
				{
					_searchText = value;
					NotifyOfPropertyChange(() => SearchText);
					if (string.IsNullOrWhiteSpace(value))
					{
						NoMatchesFound = false;
						DisplayItems = _translationItems;
					}
					else
					{
						Query();
						DisplayItems = _queriedTranslationItems;
					}
					NotifyOfPropertyChange(() => DisplayItems);
				}
			}
		}

		/// <summary>
		/// Only the rows currently displayed are checked, so modified rows hidden by a search
		/// filter don't count.
		/// </summary>
		public bool IsAnyModified => DisplayItems.Any(item => { return item.IsModified; });

		public Dictionary<string, KeyValuePair<int, double>> ColumnsDataByName => columnsModel.ColumnsDataByName;

		/// <summary>
		/// Returns the first merged application dictionary whose source URI contains "en-US", or
		/// null if none does; its keys define the rows.
		/// </summary>
		private static ResourceDictionary GetCurrentLanguageResources()
		{
			return Application.Current.Resources.MergedDictionaries.FirstOrDefault(
				dictionary => dictionary.Source != null && dictionary.Source.OriginalString.Contains("en-US"));
		}

		/// <summary>
		/// With import set, the current rows are kept aside and the overrides start empty. Every
		/// key found among the old rows is then stored as an override holding the imported text, or
		/// the English text when the file lacks that key.
		/// </summary>
		private void SwitchToLanguage(ResourceDictionary translations, bool import)
		{
			BindableCollection<TranslationItemViewModel> importedTranslations = new BindableCollection<TranslationItemViewModel>();
			if (import)
			{
				_translationItems.Apply(item => importedTranslations.Add(item));
				_userResourceDictionary = [];
			}

			// A new list replaces the old one and DisplayItems is reset to it, so an active search
			// filter no longer applies even though SearchText keeps its value.
			_translationItems = [];

			foreach (DictionaryEntry entry in GetCurrentLanguageResources())
			{
				if (entry.Key.ToString().Equals("FlowDirection"))
				{
					continue;
				}

				// The ResourceDictionary indexer yields null for a missing key, which falls back
				// to the English text.
				string translationValue = translations[entry.Key] != null
					? translations[entry.Key].ToString()
					: entry.Value.ToString();
				// Precedence is user override, then translation dictionary, then English.
				string userTranslationValue = _userResourceDictionary.Contains(entry.Key) ? _userResourceDictionary[entry.Key].ToString() : translations[entry.Key] != null ? translations[entry.Key].ToString() : entry.Value.ToString();

				TranslationItemViewModel translationItem = new TranslationItemViewModel(_events, entry.Key.ToString(), entry.Value.ToString(),
					translationValue,
					userTranslationValue);

				if (import && importedTranslations.Any(item => entry.Key.ToString() == item.ResourceName))
				{
					int index = importedTranslations.IndexOf(importedTranslations.First(item => { return entry.Key.ToString() == item.ResourceName; }));
					UpdateUserResourceDictionary(importedTranslations[index], translationValue);
					translationItem.Translation = translationItem.SelectedDictionaryTranslation;
				}

				_translationItems.Add(translationItem);
			}

			DisplayItems = _translationItems;
			NotifyOfPropertyChange(() => DisplayItems);
			UpdateView();
		}

		/// <summary>
		/// Re-sorts the tree by its first column; does nothing until OnViewLoaded has found the
		/// tree.
		/// </summary>
		private void UpdateView()
		{
			if (_treeView is not null)
			{
				TreeListSort.DoSort(_treeView, _treeView.Columns.First(), false);
			}
		}

		/// <summary>
		/// A missing override file gives an empty dictionary, meaning no overrides for that
		/// language.
		/// </summary>
		private void UpdateUserResources(string key)
		{
			string path = string.Format(ApplicationProperties.LanguageUserSourcePattern, key);

			_userResourceDictionary = ZlpIOHelper.FileExists(path)
				? ResourceDictionaryUtilities.LoadResourceDictionary(path, "TranslationDictionary")
				: new ResourceDictionary();
		}

		/// <summary>
		/// For key "de-DE" the URI ends in Languages/de-DE.xaml; setting Source loads the packaged
		/// dictionary. Import mode is off, so the overrides just loaded are kept.
		/// </summary>
		private void Update(string key)
		{
			ResourceDictionary language = new ResourceDictionary
			{
				Source = new Uri(string.Format("pack://application:,,,/SpinFire.Common;component/Resources/Languages/{0}.xaml", key))
			};

			SwitchToLanguage(language, false);
		}

		/// <summary>
		/// A row matches when its English text or current translation contains SearchText.
		/// NoMatchesFound is set only when nothing matched and the text is non-empty.
		/// </summary>
		private void Query()
		{
			_queriedTranslationItems = new BindableCollection<TranslationItemViewModel>();

			foreach (TranslationItemViewModel item in _translationItems)
			{
				if (StringUtilities.Contains(item.EnglishTranslation, SearchText, StringComparison.InvariantCultureIgnoreCase) ||
				    StringUtilities.Contains(item.Translation, SearchText, StringComparison.InvariantCultureIgnoreCase))
				{
					_queriedTranslationItems.Add(item);
				}
			}

			if (_queriedTranslationItems.Count == 0 && !string.IsNullOrEmpty(SearchText))
			{
				NoMatchesFound = true;
			}
			else
			{
				NoMatchesFound = false;
			}
		}

		public void UpdateColumnData(string columnTagName, int columnOrder, double columnWidth)
		{
			columnsModel.UpdateColumnData(columnTagName, columnOrder, columnWidth);
		}

		/// <summary>
		/// Messages are handled only while the screen is active, because subscription follows
		/// activation.
		/// </summary>
		protected override void OnActivate()
		{
			base.OnActivate();
			_events.Subscribe(this);
		}

		protected override void OnDeactivate(bool close)
		{
			_events.Unsubscribe(this);
			base.OnDeactivate(close);
		}

		/// <summary>
		/// The tree is located before ApplyTranslations so that its column headers can be
		/// localized.
		/// </summary>
		protected override void OnViewLoaded(object view)
		{
			base.OnViewLoaded(view);
			if (view is not FrameworkElement frameworkElement)
			{
				return;
			}

			_treeView = frameworkElement.FindName("TreeView") as TreeListView;
			ApplyTranslations();
			UpdateView();

			_popup = frameworkElement.FindName("Popup") as Popup;
		}

		/// <summary>
		/// The settings are saved only when the serialized column data differs ordinally from the
		/// stored string.
		/// </summary>
		public void SaveColumnsData()
		{
			string colDataString = columnsModel.SerializeColumnsDataByName();
			if (!Settings.Default.TranslationsEditorColumnsData.Equals(colDataString, StringComparison.Ordinal))
			{
				Settings.Default.TranslationsEditorColumnsData = columnsModel.SerializeColumnsDataByName();
				Settings.Default.Save();
			}
		}

		public static void OnDragCompleted(Thumb sender)
		{
			sender.Cursor = null;
		}

		public static void OnDragStarted(Thumb sender)
		{
			sender.Cursor = Cursors.Hand;
		}

		/// <summary>
		/// Writes every row's current translation, not only the changed ones, and writes nothing
		/// when there are no rows. Returns true whenever a path was chosen, which lets Import go on
		/// after a Yes answer.
		/// </summary>
		public bool Export()
		{
			string path = FileFolderPicker.SaveFile(SelectedLanguage.Key,
				null, ".xml", FileFiltersUtilities.XmlFilter);

			if (!string.IsNullOrEmpty(path))
			{
				ResourceDictionary differences = new ();
				_translationItems.Apply(item => differences.Add(item.ResourceName, item.Translation));
				if (differences.Keys.Count > 0)
				{
					ResourceDictionaryUtilities.Save(differences, "TranslationDictionary", path);
				}

				// Export completes the pending change: the user overrides are saved, listeners
				// reload the language and the flag is cleared.
				if (NeedUpdateLanguage)
				{
					Apply();
				}
				else
				{
					ApplicationProperties.UpdateLanguage();
					_events.PublishOnUIThread(new UpdateLanguageMessage());
					NeedUpdateLanguage = false;
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// When edits are pending, Cancel aborts, Yes exports first and aborts if that export is
		/// cancelled, and No goes on and drops the edits. The imported values stay pending until
		/// Apply.
		/// </summary>
		public void Import()
		{
			string path;

			if (NeedUpdateLanguage)
			{
				MessageBoxResult answer = MessageBox.Show(Application.Current.TryFindResource("SaveTranslationChangesMessage").ToString(),
					Application.Current.TryFindResource("SaveTranslationChanges").ToString(),
					MessageBoxButton.YesNoCancel,
					MessageBoxImage.Question);

				switch (answer)
				{
					case MessageBoxResult.Cancel:
						return;

					case MessageBoxResult.Yes:
						if (!Export())
						{
							return;
						}

						break;
				}
			}

			path = FileFolderPicker.OpenFile(
				null, null, FileFiltersUtilities.XmlFilter
			);

			if (!string.IsNullOrEmpty(path))
			{
				ResourceDictionary dictionary = ResourceDictionaryUtilities.LoadResourceDictionary(path, "TranslationDictionary");
				SwitchToLanguage(dictionary, true);

				NeedUpdateLanguage = _userResourceDictionary.Keys.Count > 0;
			}
		}

		/// <summary>
		/// Does nothing without a pending change. An empty override set deletes the existing
		/// override file, so the packaged translations take effect again. The broadcast message
		/// also reaches this screen, which relabels its headers.
		/// </summary>
		public void Apply()
		{
			if (NeedUpdateLanguage)
			{
				if (_userResourceDictionary.Keys.Count > 0)
				{
					ResourceDictionaryUtilities.Save(_userResourceDictionary, "TranslationDictionary", string.Format(ApplicationProperties.LanguageUserSourcePattern, _currentLanguage.Key));
				}
				else if (_userResourceDictionary.Count == 0 && ZlpIOHelper.FileExists(string.Format(ApplicationProperties.LanguageUserSourcePattern, _currentLanguage.Key)))
				{
					ZlpIOHelper.DeleteFile(string.Format(ApplicationProperties.LanguageUserSourcePattern, _currentLanguage.Key));
				}

				ApplicationProperties.UpdateLanguage();
				_events.PublishOnUIThread(new UpdateLanguageMessage());
				NeedUpdateLanguage = false;
				NotifyOfPropertyChange(() => IsAnyModified);
			}
		}

		public void HidePopup()
		{
			_popup.IsOpen = false;
		}

		public void CloseWindow()
		{
			TryClose();
		}

		/// <summary>
		/// Every edit marks the language as needing an update, even when the edit merely restores
		/// the dictionary text.
		/// </summary>
		public void Handle(ChangeTranslationMessage message)
		{
			NeedUpdateLanguage = true;
			UpdateUserResourceDictionary(message.TranslationItemViewModel, message.NewTranslation);
		}

		public void Handle(UpdateLanguageMessage message)
		{
			ApplyTranslations();
		}

		/// <summary>
		/// Each dimension changes only if it stays at or above its minimum. Height 100, MinHeight
		/// 80 and a vertical change of -30 give 70, so the height stays 100 while the width can
		/// still change.
		/// </summary>
		public void OnDragDelta(object sender, DragDeltaEventArgs eventArgs)
		{
			double newHeight = _popup.Height + eventArgs.VerticalChange;
			double newWidth = _popup.Width + eventArgs.HorizontalChange;
			if (newHeight >= _popup.MinHeight)
			{
				_popup.Height = newHeight;
			}

			if (newWidth >= _popup.MinWidth)
			{
				_popup.Width = newWidth;
			}
		}

		/// <summary>
		/// Return re-runs the query even when SearchText is unchanged. Escape clears SearchText,
		/// whose setter restores the full list. The popup is hidden after any key.
		/// </summary>
		public void OnKeyDown(KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Return:
					Query();
					DisplayItems = _queriedTranslationItems;
					NotifyOfPropertyChange(() => DisplayItems);
					break;
				case Key.Escape:
					SearchText = string.Empty;
					break;
			}

			HidePopup();
		}

		/// <summary>
		/// The popup takes the selected item as data and is anchored to the TextBlockTranslation of
		/// the visible row bound to that item. Its width matches the second column and its height
		/// resets to 100.
		/// </summary>
		public void OnMouseDoubleClick(MouseButtonEventArgs args)
		{
			if (args.ChangedButton == MouseButton.Left && _treeView.SelectedItem is not null)
			{
				_popup.DataContext = _treeView.SelectedItem;
				foreach (TreeListViewItem item in _treeView.FindVisualChildren<TreeListViewItem>())
				{
					if (item.DataContext == _popup.DataContext)
					{
						_popup.PlacementTarget = VisualTreeHelperEx.FindDescendantByName(item, "TextBlockTranslation");
					}
				}

				_popup.Width = _treeView.Columns[1].ActualWidth;
				_popup.Height = 100;
				_popup.IsOpen = true;
			}
		}

		public void PopupKeyDown(KeyEventArgs eventArgs)
		{
			if (eventArgs.Key == Key.Return)
			{
				HidePopup();
			}
		}

		/// <summary>
		/// Searches only the rows currently displayed, with the same matching rule as Query;
		/// findFirst stops after the first hit. searchText is never changed.
		/// </summary>
		public IEnumerator<ISelectable> PerformSearch(ref string searchText, bool findFirst = false)
		{
			List<TranslationItemViewModel> items = new List<TranslationItemViewModel>();

			foreach (TranslationItemViewModel item in DisplayItems)
			{
				if (StringUtilities.Contains(item.EnglishTranslation, searchText, StringComparison.InvariantCultureIgnoreCase) ||
				    StringUtilities.Contains(item.Translation, searchText, StringComparison.InvariantCultureIgnoreCase))
				{
					items.Add(item);
					if (findFirst)
					{
						break;
					}
				}
			}

			return items.GetEnumerator();
		}

		/// <summary>
		/// Checked rows get their dictionary translation back, both as an override and as the shown
		/// text. Apply then saves only if a pending change is already flagged.
		/// </summary>
		public void ResetToDefault()
		{
			ResetTranslationsDialogViewModel resetViewModel = new ResetTranslationsDialogViewModel(DisplayItems);
			if (_windowManager.ShowDialog(resetViewModel) == true)
			{
				foreach (TranslationItemViewModel item in resetViewModel.TranslationItems.Where(item => item.IsChecked))
				{
					UpdateUserResourceDictionary(item, item.SelectedDictionaryTranslation);
					item.Translation = item.SelectedDictionaryTranslation;
				}

				Apply();
			}
		}

		/// <summary>
		/// Calls the non-public Popup.UpdatePosition through reflection so that an open popup
		/// follows its target; if the method isn't found, nothing happens.
		/// </summary>
		public void UpdatePopup()
		{
			if (_popup?.IsOpen == true)
			{
				MethodInfo placementUpdate = typeof(Popup).GetMethod("UpdatePosition",
					BindingFlags.Instance | BindingFlags.NonPublic);
				placementUpdate?.Invoke(_popup, null);
			}
		}

		/// <summary>
		/// An existing override is removed when the new text equals SelectedDictionaryTranslation,
		/// and replaced otherwise. A missing key is always added, even when the text equals the
		/// dictionary value.
		/// </summary>
		public void UpdateUserResourceDictionary(TranslationItemViewModel translationItem, string newTranslation)
		{
			if (_userResourceDictionary.Contains(translationItem.ResourceName))
			{
				if (translationItem.SelectedDictionaryTranslation == newTranslation)
				{
					_userResourceDictionary.Remove(translationItem.ResourceName);
				}
				else
				{
					_userResourceDictionary[translationItem.ResourceName] = newTranslation;
				}
			}
			else
			{
				_userResourceDictionary.Add(translationItem.ResourceName, newTranslation);
			}
		}

		/// <summary>
		/// Sets the window title and each column header from the resource named by the column's
		/// tag; runs on view load and on every language update.
		/// </summary>
		private void ApplyTranslations()
		{
			DisplayName = Application.Current.TryFindResource("TranslationsEditor").ToString();

			if (_treeView is not null)
			{
				foreach (GridViewColumn column in _treeView.Columns)
				{
					column.Header = Application.Current.TryFindResource(Tags.GetTag(column)).ToString();
				}
			}
		}

		/// <summary>
		/// The main window's Closing event closes this screen too. The overrides start empty before
		/// the language is chosen and its rows are built.
		/// </summary>
		public TranslationsEditorViewModel(IEventAggregator events, IWindowManager windowManager)
		{
			_events = events;
			_windowManager = windowManager;
			Application.Current.MainWindow.Closing += OnParentWindowClosing;
			_userResourceDictionary = new ResourceDictionary();
			// Assigned to the field, bypassing the setter, so rows are built once below. A saved
			// key of "en-US" is not in the map and falls back to the first supported language.
			_currentLanguage = SupportedLanguagesByCode.Keys.Contains(Settings.Default.LanguageKey) ? SupportedLanguagesByCode.First(pair => { return pair.Key == Settings.Default.LanguageKey; }) : SupportedLanguagesByCode.First();
			_searchText = string.Empty;
			IsCancel = true;
			UpdateUserResources(_currentLanguage.Key);
			Update(_currentLanguage.Key);
		}

		private void OnParentWindowClosing(object sender, CancelEventArgs cancelEventArgs)
		{
			TryClose();
		}
	}
}
