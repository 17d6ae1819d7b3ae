/*
 * Shows one file in the conversion list. It tracks status and percentage progress, builds a
 * localized status text from application resources, and exposes paths, size and error read live
 * from the ConversionFileItemModel. The Status and Progress setters also announce the properties
 * derived from them, so StatusDisplay stays current. Double-click or Return publishes an
 * OpenFileMessage for the converted path, but only when the status is Completed. A new item starts
 * as Converting at 0%.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Library.Models;
using ZetaLongPaths;

namespace SpinFire.Library.ViewModels
{
    public class ConversionFileItemViewModel : FileItemViewModel
    {
        private int _progress;
        private ConversionStatus _conversionStatus;
        private long _orderNumber;
        private readonly ConversionFileItemModel _conversionFileItemModel;

        public long OrderNumber
        {
            get => _orderNumber;
            set
            {
                _orderNumber = value;
                NotifyOfPropertyChange(() => OrderNumber);
            }
        }

        public int ProcessId => ConversionFileItemModel.ProcessId;

        public Guid ConversionGuid => ConversionFileItemModel.ConversionGuid;

        public string StatusDisplay
        {
            get
            {
                // Converting appends the progress to the resource text, for example "<text> 45%".
                // A missing resource there still gives " 45%". The other cases return the resource
                // cast with as, which is null when the resource is missing or not a string.
                // Unknown and any undefined value fall to the default case.
                switch (_conversionStatus)
                {
                    case ConversionStatus.Converting:
                        return $"{Application.Current.TryFindResource("ConversionInProgress")} {Progress}%";

                    case ConversionStatus.Failed:
                        return Application.Current.TryFindResource("Failed") as string;

                    case ConversionStatus.Completed:
                        return Application.Current.TryFindResource("Completed") as string;

                    case ConversionStatus.Aborted:
                        return Application.Current.TryFindResource("Aborted") as string;

                    default:
                        return Application.Current.TryFindResource("Unknown") as string;
                }
            }
        }

        public ConversionStatus Status
        {
            get => _conversionStatus;
            // The setter has no equality check and always notifies. Error is announced too, so
            // bindings re-read the model's error text on each status change.
            set
            {
                _conversionStatus = value;
                NotifyOfPropertyChange(() => Status);
                NotifyOfPropertyChange(() => StatusDisplay);
                NotifyOfPropertyChange(() => Error);
            }
        }

        public int Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                NotifyOfPropertyChange(() => Progress);
                NotifyOfPropertyChange(() => StatusDisplay);
            }
        }

        /// <summary>
        /// The name is taken from the prefix-stripped output path.
        /// </summary>
        public string ConvertedName => ZlpPathHelper.GetFileNameFromFilePath(ConvertedPath);

        public string FilePathWithoutPrefix => IOUtilities.GetPathWithoutPrefix(Path);

        public string ConvertedPath => IOUtilities.GetPathWithoutPrefix(ConversionFileItemModel.OutputPath);

        public long ConvertedSize => ConversionFileItemModel.ConvertedSize;

        public string Error => ConversionFileItemModel.Error;

        public ConversionFileItemModel ConversionFileItemModel => _conversionFileItemModel;

        public enum ConversionStatus
        {
            Converting = 0,

            Failed = 1,

            Completed = 2,

            Aborted = 3,

            /// <summary>
            /// Unknown sits outside the 0–3 range used by the other states.
            /// </summary>
            Unknown = -1
        }

        private void OpenFiles()
        {
            // Opening is allowed only for a Completed conversion; other states do nothing.
            if (_conversionStatus == ConversionStatus.Completed)
            {
                Events.PublishOnUIThread(new OpenFileMessage(ConvertedPath));
            }
        }
        public void OpenFileByDoubleClick()
        {
            OpenFiles();
        }

        public void ExecuteKeyPress(KeyEventArgs e)
        {
            // A null KeyEventArgs is ignored, as is any key other than Return.
            if (e?.Key == System.Windows.Input.Key.Return)
                OpenFiles();
        }

        /// <summary>
        /// Only ConvertedSize is announced again; its value is read from the model each time.
        /// </summary>
        public void UpdateData()
        {
            NotifyOfPropertyChange(() => ConvertedSize);
        }

        public void StopConversion()
        {
            ConversionFileItemModel.KillConversionProcess();
        }

        public ConversionFileItemViewModel(IEventAggregator events, ConversionFileItemModel conversionFileItemModel) :
            base(conversionFileItemModel != null ? conversionFileItemModel.InputPath : string.Empty, events)
        {
            _conversionFileItemModel = conversionFileItemModel;
            // Assigned through the properties so their notifications fire.
            Status = ConversionStatus.Converting;
            Progress = 0;
        }
    }
}
