using SpinFire.Core.Diagnostics;
using SpinFire.Controls.DialogManager;

using System;
using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.ComponentModel;
using SystemIcons = System.Drawing.SystemIcons;

namespace SpinFire.Controls.MessageBox
{
    /// <summary>
    /// Represents a message box for WPF.
    /// </summary>
    public class MessageBox : INotifyPropertyChanged
    {
        #region < Properties >

        /// <summary>
        /// Gets the image of the message box.
        /// </summary>
        public ImageSource MessageBoxImage
        {
            // Each case looks up an application resource first and falls back to the matching
            // system icon converted to a bitmap source when no resource of that key exists.
            get 
            {
                switch (_messageBoxImage)
                {
                    case global::System.Windows.MessageBoxImage.Error:
                        return Application.Current.TryFindResource("MessageBoxErrorImage") as ImageSource ?? 
                            Imaging.CreateBitmapSourceFromHBitmap(SystemIcons.Error.ToBitmap().GetHbitmap(), IntPtr.Zero,
                                Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    case global::System.Windows.MessageBoxImage.Warning:
                        return Application.Current.TryFindResource("MessageBoxWarningImage") as ImageSource ?? 
                            Imaging.CreateBitmapSourceFromHBitmap(SystemIcons.Warning.ToBitmap().GetHbitmap(), IntPtr.Zero, 
                                Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    case global::System.Windows.MessageBoxImage.Information:
                        return Application.Current.TryFindResource("MessageBoxInformationImage") as ImageSource ?? 
                            Imaging.CreateBitmapSourceFromHBitmap(SystemIcons.Information.ToBitmap().GetHbitmap(), IntPtr.Zero, 
                                Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    case global::System.Windows.MessageBoxImage.Question: 
                        return Application.Current.TryFindResource("MessageBoxHelpImage") as ImageSource ??
                            Imaging.CreateBitmapSourceFromHBitmap(SystemIcons.Question.ToBitmap().GetHbitmap(), IntPtr.Zero,
                                Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }

                // Any other image value, including the default None, shows no image.
                return null;
            }
        }

        /// <summary>
        /// Gets the caption text of the message box.
        /// </summary>
        public string CaptionText
        {
            get { return _captionText; }
        }

        /// <summary>
        /// Gets the message text of the message box.
        /// </summary>
        public string MessageText
        {
            get { return _messageText; }
        }

        /// <summary>
        /// Gets the details text of the message box.
        /// </summary>
        public string DetailsText
        {
            get { return _detailsText; }
        }

        /// <summary>
        /// Gets or sets if the details section of the message box is visible or not.
        /// </summary>
        public bool AreDetailsExpanded
        {
            // Changing this property alone raises no PropertyChanged, so the view only sees the
            // change when it comes through OnDetailsClick.
            get { return (_areDetailsExpanded); }
            set { _areDetailsExpanded = value; }
        }

        /// <summary>
        /// Gets the message box buttons.
        /// </summary>
        public MessageBoxButton MessageBoxButton
        {
            get { return _messageBoxButton; }
        }

        /// <summary>
        /// Gets if the details message button is visible or not.
        /// </summary>
        public bool IsDetailsButtonVisible
        {
            get { return _isDetailsButtonVisible; }
        }

        /// <summary>
        /// Gets if the 'do this for all' option is visible or not.
        /// </summary>
        public bool ShowDoThisForAllOption
        {
            // Set only by the overload that takes an out doThisForAll argument; every other path
            // leaves the option hidden.
            get 
            {
                return (_setShowDoThisForAllOption); 
            }
            private set 
            { 
                _setShowDoThisForAllOption = value; 
            }
        }

        /// <summary>
        /// Gets if the do not show check box is visible or not.
        /// </summary>
        public bool IsDoNotShowThisMessageVisible
        {
            // Despite the backing field's name, this controls the visibility of the check box, not
            // its checked state.
            get { return _isDoNotShowThisMessageAgainChecked; }

            private set
            {
                _isDoNotShowThisMessageAgainChecked = value;
            }
        }

        /// <summary>
        /// Gets the do not show check box is checked or not.
        /// </summary>
        public bool DoNotShowThisMessageAgain
        {
            get { return _doNotShowThisMessageAgain; }
            set { _doNotShowThisMessageAgain = value; }
        }

        /// <summary>
        /// Gets or sets if the same result should be used for all messages in a series.
        /// </summary>
        public bool DoThisForAll
        {
            get { return _doThisForAll; }
            set { _doThisForAll = value; }
        }


        #endregion < Properties >

        #region < Events to be raised >

        /// <summary>
        /// Notifies that a property of this message box has changed, so that the view can update.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion < Events >

        #region < Message Box interface >

        /// <summary>
        /// Moves keyboard focus from the focused element in the given direction; returns false when
        /// nothing focusable has focus, so the key press is not marked handled.
        /// </summary>
        private static bool navigate(FocusNavigationDirection direction)
        {
            TraversalRequest request = new TraversalRequest(direction);
            UIElement elementWithFocus = System.Windows.Input.Keyboard.FocusedElement as UIElement;
            if (elementWithFocus == null)
                return false;
            else
                return elementWithFocus.MoveFocus(request);
        }

        /// <summary>
        /// handles the preview key down events to avoid default navigation on VK_LEFT and VK_RIGHT messages
        /// </summary>
        /// <param name="e">the eventargs associated with the event</param>
        public static void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Left and Right arrows move focus between the buttons instead of using the default
            // directional navigation. A key is marked handled only if focus actually moved.
            switch (e.Key)
            {
                case Key.Left:
                    {
                        e.Handled = navigate(FocusNavigationDirection.Previous);
                        break;
                    }
                case Key.Right:
                    {
                        e.Handled = navigate(FocusNavigationDirection.Next);
                        break;
                    }

                default:
                    break;
            }
        }

        /// <summary>
        /// Creates an instance of <see cref="MessageBox"/> based on the provided arguments.
        /// </summary>
        /// <param name="messageText">The text to display.</param>
        /// <param name="captionText">The caption text of the notification window.</param>
        /// <param name="messageBoxButton">The desired <see cref="MessageBoxButton"/>.</param>
        /// <param name="messageBoxImage">The desired <see cref="MessageBoxImage"/>.</param>
        /// <param name="detailsMessage">The details of the message.</param>
        /// <returns>An instance of <see cref="MessageBox"/>.</returns>
        public static MessageBox Create(string messageText, string captionText, MessageBoxButton messageBoxButton,
            MessageBoxImage messageBoxImage, string detailsMessage = null)
        {
            // The box is owned by the main window; nothing is shown until Show is called with this
            // instance.
            return new MessageBox(Application.Current.MainWindow, messageText, captionText, messageBoxButton, messageBoxImage, detailsMessage); ;
        }

        /// <summary>
        /// Shows a MessageBox based on the provided instance.
        /// </summary>
        /// <param name="messageBox">An instance of <see cref="MessageBox"/>.</param>
        /// <param name="useActiveWindowAsOwner">True if owner should be the active window, else false.</param>
        /// <returns>A <see cref="MessageBoxResult"/>.</returns>
        public static System.Windows.MessageBoxResult Show(MessageBox messageBox, bool useActiveWindowAsOwner = false)
        {
            // Without a WPF or native owner and without the active-window option, the box is not
            // shown and None is returned. A null message box also ends here, but only when
            // useActiveWindowAsOwner is false.
            if (!useActiveWindowAsOwner)
                if (messageBox?._messageBoxWindow?.Owner == null
                    && (messageBox?._messageBoxWindow == null
                        || new WindowInteropHelper(messageBox._messageBoxWindow).Owner == IntPtr.Zero))
                    return System.Windows.MessageBoxResult.None;
            Dialog dialog = new WindowDialog(messageBox._messageBoxWindow);
            bool? dialogResult = DialogManager.DialogManager.ShowDialog(dialog, useActiveWindowAsOwner);

            // A true dialog result only comes from Close, which stores the result of the pressed
            // button first.
            if (dialogResult == true) return messageBox._messageBoxResult;

            // The window was closed some other way, for example with the title bar button or
            // Escape. This maps that to the button set's cancelling answer: OK for OK, Cancel
            // where one exists, No for YesNo.
            switch (messageBox._messageBoxButton)
            {
                case MessageBoxButton.OK:
                    return System.Windows.MessageBoxResult.OK;
                case MessageBoxButton.OKCancel:
                case MessageBoxButton.YesNoCancel:
                    return System.Windows.MessageBoxResult.Cancel;
                case MessageBoxButton.YesNo:
                    return System.Windows.MessageBoxResult.No;
                default:
                    return System.Windows.MessageBoxResult.None;
            }
        }

        /// <summary>
        /// Shows a message box without any buttons or images for the given owner.
        /// </summary>
        /// <param name="owner">The owner of the message box.</param>
        /// <param name="messageText">The text to display.</param>
        /// <param name="detailsMessage">The details of the message.</param>
        /// <returns>A <see cref="MessageBoxResult"/>.</returns>
        public static System.Windows.MessageBoxResult Show(Window owner, string messageText, string detailsMessage = null)
        {
            // Uses the OK button and no image, because the base constructor sets OK and leaves the
            // image at its default.
            return Show(new MessageBox(owner, messageText, string.Empty, detailsMessage), false);
        }

        /// <summary>
        /// Shows a message box with a caption but without any buttons or images for the given owner.
        /// </summary>
        /// <param name="owner">The owner of the message box.</param>
        /// <param name="messageText">The text to display.</param>
        /// <param name="captionText">The caption text of the notification window.</param>
        /// <param name="detailsMessage">The details of the message.</param>
        /// <returns>A <see cref="MessageBoxResult"/>.</returns>
        public static System.Windows.MessageBoxResult Show(Window owner, string messageText, string captionText, string detailsMessage = null)
        {
            return Show(new MessageBox(owner, messageText, captionText, detailsMessage), false);
        }

        /// <summary>
        /// Shows a message box with buttons but without any images for the given owner.
        /// </summary>
        /// <param name="owner">The owner of the message box.</param>
        /// <param name="messageText">The text to display.</param>
        /// <param name="captionText">The caption text of the notification window.</param>
        /// <param name="messageBoxButton">The desired <see cref="MessageBoxButton"/>.</param>
        /// <param name="detailsMessage">The details of the message.</param>
        /// <returns>A <see cref="MessageBoxResult"/>.</returns>
        public static System.Windows.MessageBoxResult Show(Window owner, string messageText, string captionText,
            MessageBoxButton messageBoxButton, string detailsMessage = null)
        {
            return Show(new MessageBox(owner, messageText, captionText, messageBoxButton, detailsMessage), false);
        }

        /// <summary>
        /// Shows a message box with an image but without any buttons for the given owner.
        /// </summary>
        /// <param name="owner">The owner of the message box.</param>
        /// <param name="messageText">The text to display.</param>
        /// <param name="captionText">The caption text of the notification window.</param>
        /// <param name="messageBoxImage">The desired <see cref="MessageBoxImage"/>.</param>
        /// <param name="detailsMessage">The details of the message.</param>
        /// <returns>A <see cref="MessageBoxResult"/>.</returns>
        public static System.Windows.MessageBoxResult Show(Window owner, string messageText, string captionText,
            MessageBoxImage messageBoxImage, string detailsMessage = null)
        {
            return Show(new MessageBox(owner, messageText, captionText, messageBoxImage, detailsMessage), false);
        }

        /// <summary>
        /// Shows a message box with both button(s) and image for the given owner.
        /// </summary>
        /// <param name="owner">The owner of the message box.</param>
        /// <param name="messageText">The text to display.</param>
        /// <param name="captionText">The caption text of the notification window.</param>
        /// <param name="messageBoxButton">The desired <see cref="MessageBoxButton"/>.</param>
        /// <param name="messageBoxImage">The desired <see cref="MessageBoxImage"/>.</param>
        /// <param name="detailsMessage">The details of the message.</param>
        /// <returns>A <see cref="MessageBoxResult"/>.</returns>
        public static System.Windows.MessageBoxResult Show(Window owner, string messageText, string captionText,
            MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, string detailsMessage = null)
        {
            // Passes false so the 'do not show this message again' check box stays hidden.
            return Show(new MessageBox(owner, messageText, captionText, messageBoxButton, messageBoxImage, detailsMessage, false), false);
        }

        /// <summary>
        /// Shows a message box with both button(s) and image for the given native owner window handle.
        /// </summary>
        /// <param name="owner">The handle of the owner window.</param>
        /// <param name="messageText">The text to display.</param>
        /// <param name="captionText">The caption text of the notification window.</param>
        /// <param name="messageBoxButton">The desired <see cref="MessageBoxButton"/>.</param>
        /// <param name="messageBoxImage">The desired <see cref="MessageBoxImage"/>.</param>
        /// <param name="detailsMessage">The details of the message.</param>
        /// <returns>A <see cref="MessageBoxResult"/>.</returns>
        public static System.Windows.MessageBoxResult Show(IntPtr owner, string messageText, string captionText,
            MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage, string detailsMessage = null)
        {
            // Created with no WPF owner; the native handle is assigned as owner through
            // WindowInteropHelper. Show accepts that native owner in place of a WPF Owner.
            var messageBox = new MessageBox(null, messageText, captionText, messageBoxButton, messageBoxImage, detailsMessage, false);
            new WindowInteropHelper(messageBox._messageBoxWindow).Owner = owner;
            return Show(messageBox, false);
        }

        /// <summary>
        /// Base constructor that every other constructor chains to. A null details message gives
        /// empty details text and a hidden details button.
        /// </summary>
        private MessageBox(Window owner, string messageText,
                  string captionText, string detailsMessage = null)
        {
            _messageBoxButton = MessageBoxButton.OK;
            _captionText = captionText;
            _messageText = messageText;
            AreDetailsExpanded = false;
            _isDetailsButtonVisible = !string.IsNullOrEmpty(detailsMessage);
            _detailsText = detailsMessage ?? string.Empty;

            // The window binds to this instance, so its button handlers can call Close and
            // OnDetailsClick on it.
            _messageBoxWindow = new MessageBoxWindow
            {
                Owner = owner,
                DataContext = this
            };
        }

        private MessageBox(Window owner, string messageText,
            string captionText, MessageBoxButton messageBoxButton, string detailsMessage = null)
            : this(owner, messageText, captionText, detailsMessage)
        {
            _messageBoxButton = messageBoxButton;
        }

        private MessageBox(Window owner, string messageText,
            string captionText, MessageBoxImage messageBoxImage, string detailsMessage = null)
            : this(owner, messageText, captionText, detailsMessage)
        {
            _messageBoxImage = messageBoxImage;
        }

        /// <summary>
        /// Initializes a message box.
        /// </summary>
        /// <param name="owner">The owner of the message box.</param>
        /// <param name="messageText">The text to display.</param>
        /// <param name="captionText">The caption text of the notification window.</param>
        /// <param name="messageBoxButton">The desired <see cref="MessageBoxButton"/>.</param>
        /// <param name="messageBoxImage">The desired <see cref="MessageBoxImage"/>.</param>
        /// <param name="detailsMessage">The details of the message.</param>
        /// <param name="displayDoNotShowMessageAgain">Whether or not to display the 'do not show this message again' check box.</param>
        protected MessageBox(Window owner, string messageText, string captionText,
            MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage,
            string detailsMessage = null, bool displayDoNotShowMessageAgain = false)
            : this(owner, messageText, captionText, messageBoxButton, detailsMessage)
        {
            // Applied after the chained constructors have run, so the image and check box settings
            // are added on top of the buttons and details.
            _messageBoxImage = messageBoxImage;
            IsDoNotShowThisMessageVisible = displayDoNotShowMessageAgain;
        }

        #region < Shortcut methods >

        /// <summary>
        /// Shows a message box without any buttons or images.
        /// </summary>
        /// <param name="messageText">The text to display.</param>
        /// <param name="detailsMessage">The details of the message.</param>
        /// <returns>A <see cref="MessageBoxResult"/>.</returns>
        public static System.Windows.MessageBoxResult Show(string messageText, string detailsMessage = null)
        {
            // The shortcut overloads run on the UI dispatcher so they can be called from any
            // thread; the call blocks until the box is closed.
            return Application.Current.Dispatcher.Invoke(
                () => MessageBox.Show(new MessageBox(Application.Current.MainWindow, messageText, string.Empty, detailsMessage)));
        }

        /// <summary>
        /// Shows a message box without any images but with buttons.
        /// </summary>
        /// <param name="messageText">The text to display.</param>
        /// <param name="captionText">The caption text of the notification window.</param>
        /// <param name="messageBoxButton">The desired <see cref="MessageBoxButton"/>.</param>
        /// <param name="detailsMessage">The details of the message.</param>
        /// <returns>A <see cref="MessageBoxResult"/>.</returns>
        public static System.Windows.MessageBoxResult Show(string messageText, string captionText,
                                                     MessageBoxButton messageBoxButton, string detailsMessage = null)
        {
            return Application.Current.Dispatcher.Invoke(
                () => MessageBox.Show(new MessageBox(Application.Current.MainWindow, messageText, captionText, messageBoxButton, detailsMessage)));
        }

        /// <summary>
        /// Shows a message box without any button but with an image.
        /// </summary>
        /// <param name="messageText">The text to display.</param>
        /// <param name="captionText">The caption text of the notification window.</param>
        /// <param name="messageBoxImage">The desired <see cref="MessageBoxImage"/>.</param>
        /// <param name="detailsMessage">The details of the message.</param>
        /// <returns>A <see cref="MessageBoxResult"/>.</returns>
        public static System.Windows.MessageBoxResult Show(string messageText, string captionText,
            MessageBoxImage messageBoxImage, string detailsMessage = null)
        {
            return Application.Current.Dispatcher.Invoke(
                () => MessageBox.Show(new MessageBox(Application.Current.MainWindow, messageText, captionText, messageBoxImage, detailsMessage)));
        }

        /// <summary>
        /// Shows a message box with both button(s) and image.
        /// </summary>
        /// <param name="messageText">The text to display.</param>
        /// <param name="captionText">The caption text of the notification window.</param>
        /// <param name="messageBoxButton">The desired <see cref="MessageBoxButton"/>.</param>
        /// <param name="messageBoxImage">The desired <see cref="MessageBoxImage"/>.</param>
        /// <param name="detailsMessage">The details of the message.</param>
        /// <param name="useActiveWindowAsOwner">True if set the active window as owner, else false.</param>
        /// <returns>A <see cref="MessageBoxResult"/>.</returns>
        public static System.Windows.MessageBoxResult Show(string messageText, string captionText,
                                                     MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage,
                                                     string detailsMessage = null, bool useActiveWindowAsOwner = false)
        {
            return Application.Current.Dispatcher.Invoke(
                () => MessageBox.Show(new MessageBox(Application.Current.MainWindow, messageText, captionText, messageBoxButton, messageBoxImage, detailsMessage), useActiveWindowAsOwner));
        }

        /// <summary>
        /// Shows an error box with an OK button. The caption is the application resource "Error",
        /// and the call throws if that resource is missing.
        /// </summary>
        public static System.Windows.MessageBoxResult Show(ErrorData errorData)
        {
            return Show(errorData.Message, Application.Current.TryFindResource("Error").ToString(),
                MessageBoxButton.OK, global::System.Windows.MessageBoxImage.Error, errorData.Details);
        }
        #endregion

        #region < Override shortcut methods >
        /// <summary>
        /// Shows a message box with both button(s) and image.
        /// </summary>
        /// <param name="messageText">The text to display.</param>
        /// <param name="captionText">The caption text of the notification window.</param>
        /// <param name="messageBoxButton">The desired <see cref="MessageBoxButton"/>.</param>
        /// <param name="messageBoxImage">The desired <see cref="MessageBoxImage"/>.</param>
        /// <param name="doThisForAll">If method returns true this parameter indicates if same result should used for all messages in a series</param>
        /// <param name="detailsMessage">The details of the message.</param>
        /// <returns>A <see cref="MessageBoxResult"/>.</returns>
        public static System.Windows.MessageBoxResult Show(string messageText, string captionText,
                                                     MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage,
                                                     out bool doThisForAll, string detailsMessage = null)
        {
            // The out parameter cannot be assigned inside the lambda, so a local captures the
            // value and is copied out after Invoke returns.
            bool doThisForAll_ = false;

            var res = 
            Application.Current.Dispatcher.Invoke(() =>
          {
              var msgBox = new MessageBox(Application.Current.MainWindow, messageText, captionText,
                  messageBoxButton, messageBoxImage, detailsMessage)
              { ShowDoThisForAllOption = true };
              var result = MessageBox.Show(msgBox);
              // Read after the modal dialog closes, so it holds the user's final choice.
              doThisForAll_ = msgBox.DoThisForAll;
              return result;
          });

            doThisForAll = doThisForAll_;
            return res;
        }
        #endregion


        #endregion < Message Box interface >

        #region < Private methods >

        /// <summary>
        /// Toggles the details section and notifies the view.
        /// </summary>
        public void OnDetailsClick()
        {
            // The property setter raises no notification, so the event is raised here by hand for
            // the view.
            AreDetailsExpanded = !AreDetailsExpanded;

            // Notify all subscribers...
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AreDetailsExpanded"));
        }

        #endregion < Private methods >

        #region < Protected methods >

        /// <summary>
        /// Closes the window with a message box result.
        /// </summary>
        /// <param name="messageBoxResult">The message box result to close the message box with.</param>
        public void Close(System.Windows.MessageBoxResult messageBoxResult)
        {
            // The result must be stored before DialogResult is set; setting DialogResult closes
            // the modal window and Show reads the result afterwards.
            _messageBoxResult = messageBoxResult;
            _messageBoxWindow.DialogResult = true;
            _messageBoxWindow.Close();
        }

        #endregion < Protected methods >

        #region < Message box shortcuts >

        /// <summary>
        /// Shows a message box indicating that an XML file could not be loaded.
        /// </summary>
        /// <param name="fileName">The name of the problematic file.</param>
        /// <param name="filePath">The path of the problematic file.</param>
        /// <param name="error">The error in question.</param>
        /// <returns>A <see cref="MessageBoxResult"/></returns>
        public static System.Windows.MessageBoxResult ShowXmlNotLoaded(string fileName, string filePath, string error = null)
        {
            // The format string receives the file name, the path and a newline as arguments 0 to
            // 2. Both resources must exist, or ToString throws.
            string messageText = string.Format(Application.Current.TryFindResource("FailedToOpenXMLFile").ToString(), fileName, filePath, Environment.NewLine) 
                + Environment.NewLine + Application.Current.TryFindResource("MayCauseIssues");

            return Application.Current.Dispatcher.Invoke(() =>
                MessageBox.Show(new MessageBox(Application.Current.MainWindow,
                    messageText,
                    string.Format(Application.Current.TryFindResource("FailedToOpenFile").ToString(), fileName),
                    global::System.Windows.MessageBoxButton.YesNo, global::System.Windows.MessageBoxImage.Question, error, false), false)
            );
        }

        #endregion

        #region < Private members >

        private readonly MessageBoxButton _messageBoxButton;
        private readonly MessageBoxImage _messageBoxImage;
        private MessageBoxResult _messageBoxResult;
        /// <summary>
        /// Protected so that derived message boxes can reach the window they are shown in.
        /// </summary>
        protected readonly MessageBoxWindow _messageBoxWindow;
        private readonly string _captionText;
        private readonly string _messageText;
        private readonly string _detailsText;
        private bool _areDetailsExpanded;
        private readonly bool _isDetailsButtonVisible;
        private bool _setShowDoThisForAllOption = false;
        private bool _isDoNotShowThisMessageAgainChecked = false;
        private bool _doNotShowThisMessageAgain = false;
        private bool _doThisForAll = false;

        #endregion < Private members >
    }
}
