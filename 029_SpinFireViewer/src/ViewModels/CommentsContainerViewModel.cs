/*
 * Shows a WebView2 comments page for the viewer's current part in a side panel, signs in through
 * CentroManager and keeps a comment count. Every initialization goes through
 * InitializeWebViewAsync, which waits for any running one, then checks viewer state, loads
 * settings, authenticates, refreshes the count and, when forced, creates or reuses the browser
 * core and navigates with an Authorization header. Page responses reset an inactivity clock, and
 * PUT, POST or DELETE responses also refresh the count. A one-minute timer reloads the page once
 * more than 50 minutes pass without a response.
 */
using Caliburn.Micro;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using SpinFire.Centro.Managers;
using SpinFire.Common.Utilities;
using SpinFire.IO.Centro.Models.Configuration;
using SpinFire.IO.Utilities;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace SpinFire.Viewer.ViewModels
{
  public class CommentsContainerViewModel : Screen, IDisposable
  {
    /// <summary>
    /// Compared with strict greater-than, so the reload happens on the first one-minute tick after
    /// 50 full minutes without a response.
    /// </summary>
    private const int InactiveTimoutMinutes = 50;

    private readonly IEventAggregator EventAggregator;
    private readonly MainViewModel _viewerInstance;
    private WebView2? _webView;
    private CoreWebView2? _coreWebView;

    private CentroManager? _centroManager;
    private bool _isPanelVisible;
    private bool _isBrowserVisible;
    private int _commentsCount;
    private string? _errorMessage;
    /// <summary>
    /// Time of the last navigation or web response, read by OnTimerTick.
    /// </summary>
    private DateTime _inactiveTimoutStarted;
    /// <summary>
    /// Number of initializations in progress, changed only by WebViewInitializeLock through
    /// Interlocked; zero means none is running.
    /// </summary>
    private int _webviewInitialized;
    private bool _disposed;
    private DispatcherTimer? _inactivityTimer;

    public string? ErrorMessage
    {
      get => _errorMessage;
      set
      {
        _errorMessage = value;
        NotifyOfPropertyChange(() => ErrorMessage);
        // HasError is derived from ErrorMessage, so it must be notified whenever the message
        // changes.
        NotifyOfPropertyChange(() => HasError);
      }
    }

    public bool HasError => !string.IsNullOrEmpty(ErrorMessage);

    public bool IsPanelVisible
    {
      get { return _isPanelVisible; }
      set
      {
        _isPanelVisible = value;
        NotifyOfPropertyChange(() => IsPanelVisible);
        NotifyOfPropertyChange(() => IsBrowserVisible);
      }
    }

    public bool IsBrowserVisible
    {
      get { return _isBrowserVisible; }
      set
      {
        _isBrowserVisible = value;
        NotifyOfPropertyChange(() => IsPanelVisible);
        NotifyOfPropertyChange(() => IsBrowserVisible);
      }
    }

    public int CommentsCount
    {
      get { return _commentsCount; }
      set
      {
        // Equal values raise no change notification.
        if (_commentsCount == value)
        {
          return;
        }

        _commentsCount = value;
        NotifyOfPropertyChange(() => CommentsCount);
      }
    }

    public CommentsContainerViewModel(IEventAggregator events, MainViewModel viewerInstance)
    {
      EventAggregator = events;
      EventAggregator.Subscribe(this);
      _viewerInstance = viewerInstance;
    }

    /// <summary>
    /// Forces navigation while keeping an existing CoreWebView2; does nothing before a browser
    /// control has been attached.
    /// </summary>
    public async Task ReloadWebContentAsync()
    {
      if (_webView != null)
      {
        await InitializeWebViewAsync(true, true); // force reload
      }
    }

    public static void NavigateToTagUri(FrameworkElement? source)
    {
      if (source != null)
      {
        ProcessUtilities.LaunchDefaultProcess(source.Tag.ToString());
      }
    }

    /// <summary>
    /// Runs initialization without forceUpdate, so sign-in and the count refresh happen but no page
    /// is loaded; a null control shows the panel without a browser.
    /// </summary>
    public async Task SetWebViewAsync(WebView2 webView)
    {
      _webView = webView;
      if (_webView != null)
      {
        await InitializeWebViewAsync(false);
      }
      else
      {
        IsBrowserVisible = false;
        IsPanelVisible = true;
      }
    }

    protected override void OnViewLoaded(object view)
    {
      base.OnViewLoaded(view);
      if (view is not FrameworkElement element)
      {
        return;
      }

      _webView = element.FindName("CommentsBrowser") as WebView2;
      if (_webView != null)
      {
        // Not awaited, so view loading continues while initialization runs; forceUpdate is true
        // here, so the page is navigated.
        InitializeWebViewAsync(true, false).ConfigureAwait(false);
        return;
      }

      // No element named CommentsBrowser: the panel stays visible without a browser.
      IsBrowserVisible = false;
      IsPanelVisible = true;
    }

    private async Task InitializeWebViewAsync(bool forceUpdate, bool reuseCoreWebView = false)
    {
      // Polls every 300 ms up to MaxAttempts times (8 by default, about 2.4 seconds); if another
      // initialization is still running afterwards, this call is dropped rather than queued.
      var maxAttempts = WebViewInitializeLock.MaxAttempts;
      while (_webviewInitialized > 0 && maxAttempts > 0)
      {
        await Task.Delay(300);
        maxAttempts--;
      }

      if (_webviewInitialized != 0) // webview is already being initialized
      {
        return;
      }

      // The lock increments the counter when created, and the using block decrements it on exit,
      // including when an exception escapes.
      using (WebViewInitializeLock internalLock = new WebViewInitializeLock(this))
      {
        await InitializeInternalWebViewAsync(forceUpdate, reuseCoreWebView);
      }
    }

    private async Task InitializeInternalWebViewAsync(bool forceUpdate, bool reuseCoreWebView)
    {
      try
      {
        // Without a resource key or outside visualize mode, the panel is hidden entirely.
        if (!_viewerInstance.HasResourceKey || !_viewerInstance.IsVisualize)
        {
          IsPanelVisible = false;
          return;
        }

        IsPanelVisible = true;
        ErrorMessage = null;

        string validationResult;
        if (!CentroConfigurationUtilities.LoadSettings(out ConfigSettingsModel? configSettings, out validationResult))
        {
          // string.Concat treats a missing resource (null) as empty, so the validation detail
          // still appears.
          ErrorMessage = string.Concat(Application.Current.TryFindResource("CentroSettingsMissingError"), Environment.NewLine, validationResult);
          IsBrowserVisible = false;
          return;
        }

        IsBrowserVisible = true;
        _centroManager = new CentroManager();
        if (!_centroManager.Authenticate(out var error, new CancellationTokenSource()))
        {
          IsBrowserVisible = false;
          ErrorMessage = error.Message;
          return;
        }

        // Runs before the forceUpdate check, so non-forced calls also update the count.
        await UpdateCommentsCountAsync();

        if (!forceUpdate)
        {
          return;
        }

        // A new environment is created unless reuse was requested and the control already has a
        // core.
        if (!(reuseCoreWebView && _webView!.CoreWebView2 is not null))
        {
          var resetUserDataFolderPath = Path.Combine(Path.GetTempPath(), "CommentsWebViewDataFolder");

          CoreWebView2Environment env = await CoreWebView2Environment.CreateAsync(null, resetUserDataFolderPath, null);

          await _webView!.EnsureCoreWebView2Async(env, null);
        }

        // since CoreWebView2 may be reset, we need to unsubscribe from the previous instance first
        if (_coreWebView is not null)
        {
          // Unhooking first keeps an old core from still calling the handler and stops the new one
          // from being subscribed twice.
          _coreWebView.WebResourceResponseReceived -= OnCoreWebView2WebResourceResponseReceived;
        }

        _coreWebView = _webView!.CoreWebView2;

        // Suppresses the browser's own alert, confirm and prompt dialogs.
        _coreWebView.Settings.AreDefaultScriptDialogsEnabled = false;

        // Cookies from earlier sessions are cleared before the authenticated request is sent.
        await _webView.CoreWebView2.Profile.ClearBrowsingDataAsync(CoreWebView2BrowsingDataKinds.Cookies);

        // GET request built from the configured server URL and the part key, with the manager's
        // token in the Authorization header.
        var req = _webView.CoreWebView2.Environment.CreateWebResourceRequest(
          CentroManager.GetCommentsRequestString(configSettings!.URL, _viewerInstance.PartKey), "GET", null,
          $"Authorization: {_centroManager!.GetAuthenticationTokenString()}"
        );

        _webView.CoreWebView2.NavigateWithWebResourceRequest(req);

        RefreshInactiveStartTime();
        _coreWebView!.WebResourceResponseReceived += OnCoreWebView2WebResourceResponseReceived;
        _inactivityTimer?.Stop();
        // The previous timer is stopped before being replaced; this constructor starts the new
        // timer at once, ticking every minute on the current thread's dispatcher.
        _inactivityTimer = new DispatcherTimer(TimeSpan.FromMinutes(1), DispatcherPriority.Background, OnTimerTick, Dispatcher.CurrentDispatcher);
      }
      catch (WebView2RuntimeNotFoundException)
      {
        // Dropping the control makes ReloadWebContentAsync a no-op afterwards; no error message is
        // shown for a missing runtime.
        _webView = null;
        IsBrowserVisible = false;
      }
      catch(Exception ex)
      {
        IsBrowserVisible = false;
        ErrorMessage = ex.Message;
      }
    }

    private async Task UpdateCommentsCountAsync()
    {
      // On failure the previous count is kept.
      var result = await _centroManager!.GetCommentsCount(_viewerInstance.PartKey, new CancellationTokenSource());
      if (result.IsSuccess)
      {
        CommentsCount = result.ReturnValue!.Count;
      }
    }

    private void OnCoreWebView2WebResourceResponseReceived(object? sender, CoreWebView2WebResourceResponseReceivedEventArgs e)
    {
      // Any response, GET included, counts as activity.
      RefreshInactiveStartTime();

      if (e.Request.Method != "PUT" && e.Request.Method != "POST" && e.Request.Method != "DELETE")
      {
        return;
      }

      // Only requests that change comments refresh the count; the refresh is not awaited.
      UpdateCommentsCountAsync().ConfigureAwait(false);
    }

    private void OnTimerTick(object? sender, EventArgs e)
    {
      // Example: last activity at 10:00 and a tick at 10:51 gives 51 > 50, so the page reloads and
      // the clock restarts.
      var inactiveMinutes = (DateTime.Now - _inactiveTimoutStarted).TotalMinutes;
      if (inactiveMinutes > InactiveTimoutMinutes)
      {
        _coreWebView!.Reload();
        RefreshInactiveStartTime();
      }
    }

    private void RefreshInactiveStartTime()
    {
      _inactiveTimoutStarted = DateTime.Now;
    }

    /// <summary>
    /// Managed cleanup runs only when disposing is true; the finalizer path just sets the flag.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (_disposed)
        return;

      if (disposing)
      {
        if (_coreWebView != null)
        {
          _coreWebView.WebResourceResponseReceived -= OnCoreWebView2WebResourceResponseReceived;
        }

        _inactivityTimer?.Stop();
        _centroManager?.Dispose();
      }

      _disposed = true;
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Counter used to serialize the WebView2 initialization of this view model.
    /// It is incremented when an initialization starts and decremented when it ends.
    /// </summary>
    public sealed class WebViewInitializeLock : IDisposable
    {
      private readonly CommentsContainerViewModel _commentsContainerViewModel;
      /// <summary>
      /// Static and writable, so a change affects every view model's wait loop.
      /// </summary>
      public static int MaxAttempts = 8;
      public void Dispose()
      {
        // Pairs with the increment in the constructor, releasing the slot for the next
        // initialization.
        Interlocked.Decrement(ref _commentsContainerViewModel._webviewInitialized);
        GC.SuppressFinalize(this);
      }

      public WebViewInitializeLock(CommentsContainerViewModel commentsContainerViewModel)
      {
        _commentsContainerViewModel = commentsContainerViewModel;
        Interlocked.Increment(ref _commentsContainerViewModel._webviewInitialized);
      }
    }

    /// <summary>
    /// Calls Dispose(false), which touches no managed objects.
    /// </summary>
    ~CommentsContainerViewModel()
    {
      Dispose(false);
    }
  }
}
