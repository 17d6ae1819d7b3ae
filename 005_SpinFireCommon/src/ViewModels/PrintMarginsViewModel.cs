/*
 * Wraps a PrintMarginsModel for binding. Type and Margins read through to the model, and setting
 * Margins writes to the model and then notifies. ToString returns the model's text.
 */
using System;
using System.Drawing.Printing;
using Caliburn.Micro;
using SpinFire.Common.Models;

namespace SpinFire.Common.ViewModels
{
    public class PrintMarginsViewModel : PropertyChangedBase
    {
        private readonly PrintMarginsModel _printMarginsModel;
        public PrintMarginsModel.PrintMarginsType Type => _printMarginsModel.Type;

        public Margins Margins
        {
            get => _printMarginsModel.Margins;
            set
            {
                _printMarginsModel.Margins = value;
                NotifyOfPropertyChange(() => Margins);
            }
        }

        public override string ToString() => _printMarginsModel.ToString();

        public PrintMarginsViewModel(PrintMarginsModel.PrintMarginsType type, Margins margins = null)
        {
            _printMarginsModel = new PrintMarginsModel(type, margins);
        }

        /// <summary>
        /// The string is parsed by the model factory. A null result means the string was not
        /// accepted, so construction throws instead of leaving the wrapper without a model.
        /// </summary>
        public PrintMarginsViewModel(string printMarginsString)
        {
            _printMarginsModel = PrintMarginsModel.CreatePrintMarginsModel(printMarginsString);
            if (_printMarginsModel == null)
            {
                throw new Exception("Cannot initiate print margins with given string.");
            }
        }
    }
}
