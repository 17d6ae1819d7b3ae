/*
 * Option view model that returns a per-value view model for any struct value implementing
 * IConvertible.
 */
using System;
using System.ComponentModel;

namespace SpinFire.Controls.Interfaces
{
  public interface IEnumOptionViewModel : IOptionViewModel, INotifyPropertyChanged
  {
    IEnumViewModel GetEnumViewModel<T>(T value) where T : struct, IConvertible;
  }
}
