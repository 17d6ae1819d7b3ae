/*
 * Holds one link entry whose title and description text come from application resources looked up
 * by key. The keys are kept so that UpdateLanguage can look the texts up again after the resources
 * change. Title and Description raise property-change notifications so that bound views refresh.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace SpinFire.Home.ViewModels
{
    /// <summary>
    /// A GettingStartedLinkItem is used in the SpinFire Home page "Getting Started" panel.
    /// </summary>
    public class GettingStartedLinkItem : Caliburn.Micro.PropertyChangedBase
    {
        public string TitleKey { get { return _titleKey; } }
        public string DescriptionKey { get { return _DescriptionKey; } }
        public String Title
        {
            get { return _Title; }
            set { _Title = value; this.NotifyOfPropertyChange(() => this.Title); }
        }

        public String Description
        {
            get { return _Description; }
            set { _Description = value; this.NotifyOfPropertyChange(() => this.Description); }
        }

        /// <summary>
        /// Uri and Image raise no change notification, so a bound view does not see values set
        /// after binding.
        /// </summary>
        public Uri Uri
        {
            get { return _Uri; }
            set { _Uri = value; }
        }
        public ImageSource Image
        {
            get { return _Image; }
            set { _Image = value; }
        }
        private string _Title;
        private string _Description;
        private Uri _Uri;
        private ImageSource _Image;
        private readonly string _titleKey;
        private readonly string _DescriptionKey;
        /// <summary>
        /// Re-reads both texts with the stored keys. Each key must resolve to a resource, because a
        /// null lookup result makes ToString throw.
        /// </summary>
        public void UpdateLanguage()
        {
            Title = Application.Current.TryFindResource(TitleKey).ToString();
            Description = Application.Current.TryFindResource(DescriptionKey).ToString();
        }
        /// <summary>
        /// Needs Application.Current to be set. The image is optional and defaults to null.
        /// </summary>
        public GettingStartedLinkItem(string titleKey, string descriptionKey, Uri uri, System.Windows.Media.ImageSource image = null)
        {
            _titleKey = titleKey;
            Title = Application.Current.TryFindResource(titleKey).ToString();
            _DescriptionKey = descriptionKey;
            Description = Application.Current.TryFindResource(descriptionKey).ToString();
            Uri = uri;
            Image = image;
        }

    }
}
