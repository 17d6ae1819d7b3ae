/*
 * Holds display data for one sample file. LoadFile publishes an OpenFileMessage for FilePath
 * through the event aggregator, with no existence check and no prompt.
 */
using System.Windows.Media;
using Caliburn.Micro;
using SpinFire.Common.Messages;

namespace SpinFire.Home.ViewModels
{
    public class SampleFileViewModel
    {
        #region Members
        private readonly IEventAggregator _eventAggregator;
        #endregion

        #region Properties
        public string Title { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public ImageSource Thumbnail { get; set; }
        #endregion

        #region Ctor
        public SampleFileViewModel(IEventAggregator events, string title, string fileName, string filePath, ImageSource thumbnail)
        {
            _eventAggregator = events;
            Title = title;
            FileName = fileName;
            FilePath = filePath;
            Thumbnail = thumbnail;
        }
        #endregion

        #region Methods
        public void LoadFile()
        {
            // FilePath, not FileName, is the path that gets opened; callers must pass a full path
            // there.
            _eventAggregator.PublishOnUIThread(new OpenFileMessage(FilePath, false, null));
        }
        #endregion
    }
}
