/*
 * Contract for an object that hosts picking: it exposes change permission, culture, length unit
 * and relative coordinate systems, and is notified through OnPick and OnPickActivate.
 */
using System.Globalization;
using Caliburn.Micro;
using SpinFire.Viewer.ViewModels;
using SpinFire.Viewer.ViewModels.Markups;

namespace SpinFire.Viewer.Interfaces
{
    public interface IPickParentViewModel
    {
        bool IsAllowedToMakeChanges { get; }
        CultureInfo CultureInfo { get; }
        string LengthUnitAbbreviation { get; }
        BindableCollection<RelativeCoordinateSystemViewModel> RelativeCoordinateSystemViewModels { get; }
        RelativeCoordinateSystemViewModel RelativeTo { get; set; }

        void CheckForPendingChanges();
        void OnPick();
        void OnPickActivate(PickViewModel pickViewModel);
    }
}
