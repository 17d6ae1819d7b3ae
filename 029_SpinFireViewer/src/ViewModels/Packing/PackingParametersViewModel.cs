/*
 * Holds three packing dimension-space controls, one each for the left-right, front-back and
 * top-bottom directions, and exposes each control's length through a property that reads and
 * writes the control's Value. The constructor subscribes to the event aggregator, then builds the
 * three controls, each with a brush looked up from application resources. It also gathers them in
 * a list so UpdateTitles and Clear can act on all three at once. Dispose releases the controls,
 * empties the list and unsubscribes.
 */
using Caliburn.Micro;
using SpinFire.Graphics;
using System;
using System.Collections.Generic;
using UnitsNet;
using System.Windows.Media;
using System.Printing;
using System.Windows;
using SpinFire.UI.Graphics;
using SpinFire.LinearAlgebra;
using SpinFire.Scripting;

namespace SpinFire.Viewer.ViewModels.Packing;

public class PackingParametersViewModel : PropertyChangedBase, IDisposable
{

    private readonly IEventAggregator mEvents;
    private readonly Packing3DViewModel mPacking3DViewModel;
    private readonly PackingDimensionSpaceControlViewModel mLeftRightControl;

    public DimensionControlViewModel LeftRightControl => mLeftRightControl;
    public UnitsNet.Length LeftRight
    {
        get => mLeftRightControl.Value;
        set
        {
            // The assignment is skipped when the new length equals the current one, so the control
            // only receives actual changes; FrontBack and TopBottom follow the same pattern.
            if (mLeftRightControl.Value != value)
            {
                mLeftRightControl.Value = value;
            }
        }
    }

    private readonly PackingDimensionSpaceControlViewModel mFrontBackControl;
    public DimensionControlViewModel FrontBackControl => mFrontBackControl;
    public UnitsNet.Length FrontBack
    {
        get => mFrontBackControl.Value;
        set
        {
            if (mFrontBackControl.Value != value)
            {
                mFrontBackControl.Value = value;
            }
        }
    }

    private readonly PackingDimensionSpaceControlViewModel mTopBottomControl;

    public DimensionControlViewModel TopBottomControl => mTopBottomControl;
    public UnitsNet.Length TopBottom
    {
        get => mTopBottomControl.Value;
        set
        {
            if (mTopBottomControl.Value != value)
            {
                mTopBottomControl.Value = value;
            }
        }
    }

    /// <summary>
    /// Holds the same three instances as the individual fields, in left-right, front-back,
    /// top-bottom order, so changes through either path affect the same controls.
    /// </summary>
    private readonly List<PackingDimensionSpaceControlViewModel> mPackingDimensionSpaces;
    public List<PackingDimensionSpaceControlViewModel> PackingDimensionSpaces => mPackingDimensionSpaces;

    public void UpdateTitles()
    {
        // Caliburn.Micro's Apply runs the lambda on every control in the list, so each one raises
        // its own title-changed notification.
        PackingDimensionSpaces.Apply(a => { a.NotifyOfTitleChanged(); });
    }

    public void Clear()
    {
        PackingDimensionSpaces.Apply(a => { a.Clear(); });
    }

    #region Dispose Pattern

    private bool mIsDisposed;
    protected virtual void Dispose(bool disposing)
    {
        // A repeated Dispose call returns here, so the controls are not disposed a second time.
        if (mIsDisposed)
        {
            return;
        }
        if (disposing)
        {
            // Dispose of managed state (managed objects)
            mLeftRightControl.Dispose();
            mFrontBackControl.Dispose();
            mTopBottomControl.Dispose();
            // This only empties the list; the three fields still reference the now-disposed
            // controls.
            PackingDimensionSpaces.Clear();
            mIsDisposed = true;
            mEvents.Unsubscribe(this);
        }
        mIsDisposed = true;
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
    #endregion

    public PackingParametersViewModel(IEventAggregator events, Graphics3DModel graphics3DModel, Packing3DViewModel packing3DViewModel)
    {
        mIsDisposed = false;
        mEvents = events;
        // The subscription made here is undone by Unsubscribe in Dispose.
        mEvents.Subscribe(this);
        
        mPacking3DViewModel = packing3DViewModel;

        // TryFindResource returns null for a missing key, and the cast then passes a null brush; a
        // resource of another type would throw InvalidCastException.
        mLeftRightControl = new PackingDimensionSpaceControlViewModel(events, graphics3DModel, packing3DViewModel, PackingDimensionSpaceControlViewModel.PackingDimensionSpaceType.LeftRight, (SolidColorBrush)Application.Current.TryFindResource("XColorBrush"));
        mFrontBackControl = new PackingDimensionSpaceControlViewModel(events, graphics3DModel, packing3DViewModel, PackingDimensionSpaceControlViewModel.PackingDimensionSpaceType.FrontBack, (SolidColorBrush)Application.Current.TryFindResource("YColorBrush"));
        mTopBottomControl = new PackingDimensionSpaceControlViewModel(events, graphics3DModel, packing3DViewModel, PackingDimensionSpaceControlViewModel.PackingDimensionSpaceType.TopBottom, (SolidColorBrush)Application.Current.TryFindResource("ZColorBrush"));
        mPackingDimensionSpaces = new List<PackingDimensionSpaceControlViewModel>
        {
            mLeftRightControl, mFrontBackControl, mTopBottomControl
        };
    }
}
