// Stand-in for AvalonDock.Themes.Theme, written from the callers in this repository: a theme names
// the resource dictionary that the docking manager merges.
using System;
using System.Windows;

namespace AvalonDock.Themes
{
    public abstract class Theme : DependencyObject
    {
        public abstract Uri GetResourceUri();
    }
}
