/*
 * Shows a Microsoft Teams share page for a file link inside an embedded WebView2 window. When the
 * view attaches, it looks up a WebView2 named ShareLinkBrowser. It then reads the signed-in user
 * from CentroManager, sets up a WebView2 environment, and navigates to a Teams share address. That
 * address carries the escaped link and a localized message. If the control is missing or setup
 * fails, IsBrowserVisible is set to false so the view can hide the browser. Once loaded, the
 * window is placed either in the center of the screen or relative to the main window, and it is
 * stored. Language change messages refresh the title.
 */
using Caliburn.Micro;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using SpinFire.Centro.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using ZetaLongPaths;

namespace SpinFire.Common.ViewModels
{
    public class ShareLinkViewModel : Screen, IHandle<UpdateLanguageMessage>
    {
        private readonly string _FilePath;
        private readonly string _SharedLink;

        private WebView2 _ShareLinkBrowser;
        private bool _IsBrowserVisible;
        private Window _Window;
        private WindowStartupLocation _WindowStartupLocation;

        private void UpdateLanguage()
        {
            DisplayName = Application.Current.TryFindResource("ShareLink").ToString();
        }

        public Window Window
        {
            get => _Window;
            private set => _Window = value;
        }

        protected override void OnViewAttached(object view, object context)
        {
            base.OnViewAttached(view, context);

            if (view is FrameworkElement userControl)
            {
                // FindName looks the control up by its name in the view; if it is absent or not a
                // WebView2, the browser is hidden instead of set up.
                _ShareLinkBrowser = userControl.FindName("ShareLinkBrowser") as WebView2;

                if (_ShareLinkBrowser != null)
                {
                    InitializeShareLinkBrowser();
                }
                else
                {
                    IsBrowserVisible = false;
                }
            }
        }

        /// <summary>
        /// async void, so callers cannot await it; each stage has its own catch to keep exceptions
        /// from leaving this method.
        /// </summary>
        private async void InitializeShareLinkBrowser()
        {
            using (var centro = new CentroManager())
            {
                string userDisplayName = null;
                try
                {
                    var currentUserProperties = await centro.GetCurrentUserProperties(new CancellationTokenSource());

                    // Falls back to the username when there is no display name; a failed call or a
                    // user who is not authenticated leaves the name null.
                    if (currentUserProperties.IsSuccess && currentUserProperties.ReturnValue.IsAuthenticated)
                        userDisplayName = currentUserProperties.ReturnValue.DisplayName ?? currentUserProperties.ReturnValue.Username;
                }
                catch (Exception)
                {
                    // ignore
                }

                try
                {
                    // WebView2 user data goes in a fixed folder under the user's temp directory.
                    var userDataFolder = Path.Combine(Path.GetTempPath(), "WebViewDataFolder");
                    var environment = await CoreWebView2Environment.CreateAsync(null, userDataFolder);
                    // The core must be ready before Source is set.
                    await _ShareLinkBrowser.EnsureCoreWebView2Async(environment: environment);

                    var fileName = ZlpPathHelper.GetFileNameFromFilePath(_FilePath);

                    // Picks between two resource texts: one takes the user name and the file name,
                    // the other only the file name and adds a newline.
                    string documentMessage = userDisplayName != null 
                        ? string.Format(Application.Current.TryFindResource("ClickOnShareButtonToShareCentroResource").ToString(), userDisplayName, fileName)
                        : string.Format(Application.Current.TryFindResource("ClickOnShareButtonToShareCentroResource2").ToString(), fileName) + Environment.NewLine;

                    // Escaping lets the text sit safely as a query value; a space becomes %20 and
                    // an ampersand becomes %26.
                    var encodedMessageTextBox = Uri.EscapeDataString(documentMessage);
                    var encodedSharedLink = Uri.EscapeDataString(_SharedLink);

                    var formattedTeamsUrl = $"https://teams.microsoft.com/share?href={encodedSharedLink}&msgText={encodedMessageTextBox}&preview=false";

                    _ShareLinkBrowser.Source = new Uri(formattedTeamsUrl);
                }
                catch (Exception)
                {
                    // Any failure while setting up or navigating drops the control reference and
                    // hides the browser.
                    _ShareLinkBrowser = null;
                    IsBrowserVisible = false;
                }
            }
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            if (view is Window window)
            {
                if (WindowStartupLocation == WindowStartupLocation.CenterScreen)
                {
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
                else
                {
                    // Any location other than CenterScreen is handled by WindowsUtilities relative
                    // to the application's main window.
                    WindowsUtilities.MoveWindowToLeftTopPosition(window, Application.Current.MainWindow, out _, true);
                }

                // Window stays null until the view is loaded as a Window.
                Window = window;
            }
        }

        public bool IsBrowserVisible
        {
            get => _IsBrowserVisible;
            set
            {
                _IsBrowserVisible = value;
                NotifyOfPropertyChange(() => IsBrowserVisible);
            }
        }

        public WindowStartupLocation WindowStartupLocation
        {
            get => _WindowStartupLocation;
            set => _WindowStartupLocation = value;
        }

        /// <summary>
        /// A null source is ignored; the source's Tag text is handed to the default process
        /// launcher, and a null Tag throws.
        /// </summary>
        public static void NavigateToTagUri(FrameworkElement source)
        {
            if (source is null)
                return;

            ProcessUtilities.LaunchDefaultProcess(source.Tag.ToString());
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                TryClose();
            }
        }

        /// <summary>
        /// The browser is treated as visible until attaching shows otherwise, and the title is set
        /// at once.
        /// </summary>
        public ShareLinkViewModel(string filePath, string sharedLink)
        {
            _FilePath = filePath;
            _SharedLink = sharedLink;

            IsBrowserVisible = true;
            UpdateLanguage();
        }

        #region IHandle<UpdateLanguageMessage>

        public void Handle(UpdateLanguageMessage message)
        {
            UpdateLanguage();
        }

        #endregion

    }
}
