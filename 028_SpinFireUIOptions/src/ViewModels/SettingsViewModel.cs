/*
 * Holds the child view models for each settings page and a selection flag per page, which the view
 * binds to. SettingsPageMessage, either published on the aggregator or built by SelectPage, clears
 * every flag and then sets the one for the requested page. The constructor builds all five pages
 * with the same window manager and aggregator, and opens on application settings. UpdateUI passes
 * the refresh on to the three settings pages only.
 */
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.UI.Options.Messages;
using SpinFire.UI.Options.ViewModels;

namespace SpinFire.UI.Options.ViewModels
{
  public sealed partial class SettingsViewModel : PropertyChangedBase, IHandle<SettingsPageMessage>
  {
    private readonly IEventAggregator _eventAggregator;

    private bool _applicationSettingsSelected;

    private bool _viewer3DSettingsSelected;

    private bool _viewer2DSettingsSelected;

    private ApplicationSettingsViewModel _applicationSettingsViewModel;

    private Viewer3DSettingsViewModel _viewer3DSettingsViewModel;

    private Viewer2DSettingsViewModel _viewer2DSettingsViewModel;

    private ImportersViewModel _importersViewModel;

    private ManageViewModel _manageViewModel;

    private bool _importersSelected;

    private bool _manageSelected;

    public ImportersViewModel ImportersViewModel
    {
      get
      {
        return _importersViewModel;
      }
      set
      {
        _importersViewModel = value;
        NotifyOfPropertyChange(() => ImportersViewModel);
      }
    }

    public ManageViewModel ManageViewModel
    {
      get
      {
        return _manageViewModel;
      }
      set
      {
        _manageViewModel = value;
        NotifyOfPropertyChange(() => ManageViewModel);
      }
    }
    
    public bool ImportersSelected
    {
      get
      {
        return _importersSelected;
      }

      set
      {
        _importersSelected = value;
        NotifyOfPropertyChange(() => ImportersSelected);
      }
    }

    public bool ManageSelected
    {
      get
      {
        return _manageSelected;
      }

      set
      {
        _manageSelected = value;
        NotifyOfPropertyChange(() => ManageSelected);
      }
    }
    
    public ApplicationSettingsViewModel ApplicationSettingsViewModel
    {
      get
      {
        return _applicationSettingsViewModel;
      }

      set
      {
        _applicationSettingsViewModel = value;
        NotifyOfPropertyChange(() => ApplicationSettingsViewModel);
      }
    }

    public Viewer3DSettingsViewModel Viewer3DSettingsViewModel
    {
      get
      {
        return _viewer3DSettingsViewModel;
      }

      set
      {
        _viewer3DSettingsViewModel = value;
        NotifyOfPropertyChange(() => Viewer3DSettingsViewModel);
      }
    }

    public Viewer2DSettingsViewModel Viewer2DSettingsViewModel
    {
      get
      {
        return _viewer2DSettingsViewModel;
      }

      set
      {
        _viewer2DSettingsViewModel = value;
        NotifyOfPropertyChange(() => Viewer2DSettingsViewModel);
      }
    }

    public bool ApplicationSettingsSelected
    {
      get
      {
        return _applicationSettingsSelected;
      }
      set
      {
        _applicationSettingsSelected = value;
        NotifyOfPropertyChange(() => ApplicationSettingsSelected);
      }
    }

    public bool Viewer3DSettingsSelected
    {
      get
      {
        return _viewer3DSettingsSelected;
      }
      set
      {
        _viewer3DSettingsSelected = value;
        NotifyOfPropertyChange(() => Viewer3DSettingsSelected);
      }
    }

    public bool Viewer2DSettingsSelected
    {
      get
      {
        return _viewer2DSettingsSelected;
      }
      set
      {
        _viewer2DSettingsSelected = value;
        NotifyOfPropertyChange(() => Viewer2DSettingsSelected);
      }
    }

    /// <summary>
    /// Selects the settings page of the same name as the options page.
    /// </summary>
    public void SelectPage(OptionsPageMessage.OptionsPage page)
    {
      // Matching is by enum member name, so every OptionsPage name must also exist in
      // SettingsPage, or Enum.Parse throws ArgumentException.
      Handle(new SettingsPageMessage((SettingsPageMessage.SettingsPage)System.Enum.Parse(typeof(SettingsPageMessage.SettingsPage), page.ToString())));
    }

    public void Handle(SettingsPageMessage message)
    {
      // A message with no page leaves the current selection unchanged.
      if (message.Page != null)
      {
        // Every flag is cleared first, so at most one page is selected afterwards; a value without
        // a case leaves none selected.
        ManageSelected = false;
        ImportersSelected = false;
        ApplicationSettingsSelected = false;
        Viewer2DSettingsSelected = false;
        Viewer3DSettingsSelected = false;
        switch (message.Page.Value)
        {
          case SettingsPageMessage.SettingsPage.ApplicationSettings:
            ApplicationSettingsSelected = true;
            break;
          case SettingsPageMessage.SettingsPage.Viewer3DSettings:
            Viewer3DSettingsSelected = true;
            break;
          case SettingsPageMessage.SettingsPage.Viewer2DSettings:
            Viewer2DSettingsSelected = true;
            break;
          case SettingsPageMessage.SettingsPage.Importers:
            ImportersSelected = true;
            break;
          case SettingsPageMessage.SettingsPage.Manage:
            ManageSelected = true;
            break;
          default:
            break;
        }
      }
    }

    public void UpdateUI()
    {
      // Importers and Manage are not refreshed here.
      ApplicationSettingsViewModel.UpdateUI();
      Viewer3DSettingsViewModel.UpdateUI();
      Viewer2DSettingsViewModel.UpdateUI();
    }

    public SettingsViewModel(IWindowManager windowManager, IEventAggregator events)
    {
      _eventAggregator = events;
      // Subscribing here lets published SettingsPageMessage instances switch the page.
      events.Subscribe(this);

      // Each child gets the same aggregator, so messages published by one page reach the others
      // and this view model.
      ApplicationSettingsViewModel = new ApplicationSettingsViewModel(windowManager, events);
      Viewer3DSettingsViewModel = new Viewer3DSettingsViewModel(windowManager, events);
      Viewer2DSettingsViewModel = new Viewer2DSettingsViewModel(windowManager, events);
      ImportersViewModel = new ImportersViewModel(windowManager, events);
      ManageViewModel = new ManageViewModel(windowManager, events);

      // Application settings is the page shown when the dialog first opens.
      ApplicationSettingsSelected = true;
    }
  }
}
