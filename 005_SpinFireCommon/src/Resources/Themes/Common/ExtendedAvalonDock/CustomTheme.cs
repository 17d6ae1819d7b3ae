/*
 * Supplies an AvalonDock theme whose resources load from a XAML dictionary in the SpinFire.Common
 * assembly, addressed by an absolute pack URI.
 */
using AvalonDock.Themes;
using System;
using System.Resources;
using System.Windows;
using Microsoft.Win32;

namespace SpinFire.Common.Resources.Themes.Common.ExtendedAvalonDock
{
    public class CustomTheme : Theme
    {
        public override Uri GetResourceUri()
        {
            return new Uri(@"pack://application:,,,/SpinFire.Common;component/Resources/Themes/Common/ExtendedAvalonDock/Resources.xaml", UriKind.Absolute);
        }
    }
}
