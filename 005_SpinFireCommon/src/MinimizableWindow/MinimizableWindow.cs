/*
 * A MahApps Metro window that turns minimize and restore into requests and does not act on them
 * itself. Minimize and Restore only raise MinimizeCalled and RestoreCalled, so subscribers decide
 * what happens, and they can record the outcome in IsMinimized. X and Y alias Left and Top, and
 * the interface's LocationChanged is routed to the window's own event.
 */
using System;
using System.Windows;
using MahApps.Metro.Controls;
using SpinFire.Controls.Interfaces;

namespace SpinFire.Common.MinimizableWindow
{
    public class MinimizableWindow : MetroWindow, IMinimizableWindow
    {
        /// <summary>
        /// Registered with a default of true, so a new window reports itself as minimized until
        /// something sets the value to false.
        /// </summary>
        public static readonly DependencyProperty IsMinimizedProperty = DependencyProperty.Register("IsMinimized",
            typeof(bool),
            typeof(MinimizableWindow),
            new PropertyMetadata(true));


        public bool IsMinimized
        {
            get => (bool)GetValue(IsMinimizedProperty);
            set => SetValue(IsMinimizedProperty, value);
        }

        public event EventHandler<EventArgs> RestoreCalled;
        public event EventHandler<EventArgs> MinimizeCalled;

        /// <summary>
        /// Gets or sets the X position of the window.
        /// </summary>
        public double X
        {
            get => Left;
            set => Left = value;
        }

        public double Y
        {
            get => Top;
            set => Top = value;
        }

        /// <summary>
        /// Restore this dialog from a minimized state.
        /// </summary>
        public void Restore()
        {
            RestoreCalled(this, EventArgs.Empty);
        }

        public void Minimize()
        {
            MinimizeCalled(this, EventArgs.Empty);
        }

        event EventHandler IMinimizableWindow.LocationChanged
        {
            add => LocationChanged += value;
            remove => LocationChanged -= value;
        }
    }
}
