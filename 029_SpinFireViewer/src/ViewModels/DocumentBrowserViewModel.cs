/*
 * Base view model for a document browser panel that conducts a collection of child screens, with
 * one active at a time. The constructor subscribes the instance to the event aggregator and
 * Dispose unsubscribes it. Between those calls, each UpdateLanguageMessage re-reads the localized
 * caption for the current SelectedBrowser from application resources into SelectedBrowserText.
 * Subclasses choose the browser kind through the protected SelectedBrowser setter and may override
 * whether selected items can be deleted.
 */
using System.Windows;
using AvalonDock.Layout;
using Caliburn.Micro;
using SpinFire.Common.Messages;

namespace SpinFire.Viewer.ViewModels
{
    public class DocumentBrowserViewModel : Conductor<IScreen>.Collection.OneActive,
        IHandle<UpdateLanguageMessage>
    {
        /// <summary>
        /// Subscribed in the constructor, so this object keeps receiving messages until Dispose is
        /// called.
        /// </summary>
        protected readonly IEventAggregator _events;

        private string _selectedBrowserText;

        public DocumentViewModel DocumentViewModel
        {
            get
            {
                return _documentViewModel;
            }
        }

        private readonly DocumentViewModel _documentViewModel;

        public string SelectedBrowserText
        {
            get
            {
                return _selectedBrowserText;
            }
            set
            {
                _selectedBrowserText = value;
                // Raises change notification so bound views show the new caption after a language
                // update.
                NotifyOfPropertyChange(() => SelectedBrowserText);
            }
        }

        private BrowserType _selectedBrowser;

        public BrowserType SelectedBrowser
        {
            get { return _selectedBrowser; }
            // Only subclasses set the browser kind, and Handle relies on it to choose the resource
            // key.
            protected set
            {
                _selectedBrowser = value;
                NotifyOfPropertyChange(() => SelectedBrowser);
            }
        }

        public virtual bool SelectedItemsCanBeDeleted
        {
            get { return true; }
        }


        public string DocumentSharedLink
        {
            get
            {
                // Falls back to an empty string when the canvas's MainViewModel is not a
                // MainViewModel.
                var mainViewModel = DocumentViewModel.InteractiveCanvas.MainViewModel as MainViewModel;
                if (mainViewModel != null)
                {
                    return mainViewModel.CentroDocumentShareLink;
                }
                return string.Empty;
            }
        }

        public virtual void Dispose()
        {
            _events.Unsubscribe(this);
        }

        protected DocumentBrowserViewModel(IEventAggregator events, DocumentViewModel documentViewModel)
        {
            _events = events;
            _events.Subscribe(this);
            _documentViewModel = documentViewModel;
        }

        public void Handle(UpdateLanguageMessage message)
        {
            // Each resource key has the same name as its enum member, and a value with no case
            // here leaves the caption unchanged.
            switch (SelectedBrowser)
            {
                case BrowserType.Annotations:
                    SelectedBrowserText = Application.Current.TryFindResource("Annotations").ToString();
                    break;
                case BrowserType.Assembly:
                    SelectedBrowserText = Application.Current.TryFindResource("Assembly").ToString();
                    break;
                case BrowserType.Drawing:
                    SelectedBrowserText = Application.Current.TryFindResource("Drawing").ToString();
                    break;
                case BrowserType.Markups:
                    SelectedBrowserText = Application.Current.TryFindResource("Markups").ToString();
                    break;
                case BrowserType.Views:
                    SelectedBrowserText = Application.Current.TryFindResource("Views").ToString();
                    break;
            }
        }
    }
}
