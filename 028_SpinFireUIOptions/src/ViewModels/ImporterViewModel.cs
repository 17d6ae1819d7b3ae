/*
 * Shows one importer as a row in the options UI: its licensing status, its file-extension
 * associations and its settings dialog. Association is read and written through FileAssociator,
 * one extension at a time from the model's comma-separated Extensions string. Changing it raises a
 * property change and publishes ExtensionAssociationMessage. The constructor subscribes to the
 * event aggregator, so license and language messages re-raise the bound properties. The last
 * settings dialog opened is kept so that RefreshSettings can reach it afterwards.
 */
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Export;
using SpinFire.Controls.MessageBox;
using SpinFire.UI.Options.Messages;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using MessageBoxResult = System.Windows.MessageBoxResult;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using System.Collections.Generic;
using System;

namespace SpinFire.UI.Options.ViewModels
{
  using System;
  using System.ComponentModel.Composition;
  using System.Reflection;
  using SpinFire.License;
  using SpinFire.UI.Options.ViewModels;

  public class ImporterViewModel : ImporterBaseViewModel, IHandle<LicenseStatusChangedMessage>, IHandle<UpdateLanguageMessage>
  {
    private readonly IEventAggregator _eventAggregator;

    private ImporterOptionsViewModel _dialogController;

    /// <summary>
    /// Splits on spaces, not commas, and upper-cases with the invariant culture, so "a b" gives
    /// ["A","B"]; empty entries are dropped.
    /// </summary>
    public string[] ExtensionsWrap => ImporterModel.Extensions.ToUpper(System.Globalization.CultureInfo.InvariantCulture).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

    private string[] _extensionsSplit;

    /// <summary>
    /// Splits Extensions on commas and trims each part, so "a, b" gives ["a","b"]; the array is
    /// cached on first read, so later changes to Extensions are not picked up.
    /// </summary>
    private IEnumerable<string> ExtensionList
    {
      get
      {
        if (_extensionsSplit == null)
        {
          _extensionsSplit = ImporterModel.Extensions.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

          for (int i = 0; i < _extensionsSplit.Length; i++)
          {
            _extensionsSplit[i] = _extensionsSplit[i].Trim();
          }
        }

        return _extensionsSplit;
      }
    }

    public bool Associate
    {
      get
      {
        // With no entry assembly the extensions are reported as not associated.
        var entryAssembly = Assembly.GetEntryAssembly();

        if (entryAssembly != null)
        {
          bool associated = true;

          // An extension counts as associated if it is registered under any of the three
          // identifiers; the && stops further registry checks once one extension fails, and an
          // empty list yields true.
          foreach (string extension in ExtensionList)
          {
            associated = associated && (FileAssociator.CheckAssociationExtension(extension, ApplicationProperties.SpinFireAssemblyLocation,
                                                        FileAssociator.SpinFireDocumentAssociationIdentifierWithoutVersion, true) || FileAssociator.CheckAssociationExtension(extension, ApplicationProperties.SpinFireAssemblyLocation,
                                                        FileAssociator.SpinFireDocumentAssociationIdentifier, true) || FileAssociator.CheckAssociationExtension(extension, ApplicationProperties.SpinFireAssemblyLocation, "SpinFireUltimate.Document", true));
          }
          return associated;
        }
        return false;
      }
      set
      {
        if (value)
        {
          // An unlicensed importer cannot take associations; this returns before any notification
          // or message.
          if (!IsLicensed)
          {
            return;
          }

          var failedAssociations = string.Empty;
          foreach (string extension in ExtensionList)
          {
            if (!FileAssociator.AssociateExtension(extension, ApplicationProperties.SpinFireAssemblyLocation,
                                                   FileAssociator.SpinFireDocumentAssociationIdentifierWithoutVersion,
                                                   string.Format(Application.Current.TryFindResource("SpinFireDocumentAssociationDescription").ToString(), "SpinFire Insight"), ApplicationProperties.SpinFireAssemblyLocation + ",0"))
            {
              // Failed extensions are gathered into one space-separated list, so the user sees one
              // warning rather than one per extension.
              failedAssociations += extension + " ";
            }
          }

          if (!String.IsNullOrEmpty(failedAssociations))
          {
            MessageBox.Show(string.Format(Application.Current.TryFindResource("AssociationFailure").ToString(), failedAssociations), Application.Current.TryFindResource("Associate").ToString(), MessageBoxButton.OK, MessageBoxImage.Warning, null, false);
          }
        }
        else
        {
          foreach (string extension in ExtensionList)
          {
            // Removal covers both the versioned and the unversioned identifier.
            FileAssociator.RemoveAssociationExtension(extension, FileAssociator.SpinFireDocumentAssociationIdentifier);
            FileAssociator.RemoveAssociationExtension(extension, FileAssociator.SpinFireDocumentAssociationIdentifierWithoutVersion);
          }
        }

        // The getter re-reads the registry, so the bound checkbox shows what actually took effect.
        NotifyOfPropertyChange(() => Associate);

        _eventAggregator.PublishOnUIThread(new ExtensionAssociationMessage());
      }
    }

    public string Status => IsLicensed ? Application.Current.TryFindResource("ImportersHeaderStatusActive").ToString() : Application.Current.TryFindResource("ImportersHeaderStatusInactive").ToString();

    public bool IsLicensed
    {
      get
      {
        // The two named model types always count as licensed; other models are looked up by Prefix
        // followed by Name.
        return ImporterModel is SpinFireProImportModel || ImporterModel is PellenixImportModel || LicenseManager.IsLicensed(ImporterModel.Prefix + ImporterModel.Name);
      }

      // The assigned value is ignored; the setter only raises a change for Status.
      private set
      {
        NotifyOfPropertyChange(() => Status);
      }
    }

    public string ToolTipText => Description + " (" + ImporterModel.Extensions + ")";

    public void Options()
    {
      _dialogController = new ImporterOptionsViewModel(WindowManager, _eventAggregator, ImporterModel) { DisplayName = Application.Current.TryFindResource("ImporterSettingsForSpinFire").ToString() };

      WindowManager.ShowDialog(_dialogController);

      // Reverting happens only when the user cancelled after editing, so the model is restored to
      // its stored settings.
      if (_dialogController.HasPendingChanges)
      {
        if (_dialogController.IsCancel)
        {
          _dialogController.RefreshSettings();
        }
      }
    }

    public ImportModel ShowImporterModelOptions()
    {
      // Same flow as Options, but ShowInImporters is false, and the caller gets back the dialog's
      // ImportModel.
      _dialogController = new ImporterOptionsViewModel(WindowManager, _eventAggregator, ImporterModel) { DisplayName = Application.Current.TryFindResource("ImporterSettingsForSpinFire").ToString(), ShowInImporters = false };

      WindowManager.ShowDialog(_dialogController);
      if (_dialogController.HasPendingChanges)
      {
        if (_dialogController.IsCancel)
        {
          _dialogController.RefreshSettings();
        }
      }

      return _dialogController.ImportModel;
    }

    public ImporterViewModel(IWindowManager windowManager, IEventAggregator events, ImportModel importModel)
      : base(windowManager, importModel)
    {
      _eventAggregator = events;

      _eventAggregator.Subscribe(this);
    }
    public void Handle(LicenseStatusChangedMessage message)
    {
      NotifyOfPropertyChange(() => IsLicensed);
      NotifyOfPropertyChange(() => Status);
    }

    public virtual void Handle(UpdateLanguageMessage message)
    {
      NotifyOfPropertyChange(() => ImporterDisplayName);
      NotifyOfPropertyChange(() => Description);
      NotifyOfPropertyChange(() => Status);
      NotifyOfPropertyChange(() => Version);
    }
    public void RefreshSettings()
    {
      // Does nothing until a settings dialog has been opened at least once.
      _dialogController?.RefreshSettings();
    }
  }
}
