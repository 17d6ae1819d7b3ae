using SpinFire.Common.Utilities;
using SpinFire.Controls.MessageBox;
using SpinFire.Models;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using ZetaLongPaths;
using Caliburn.Micro;
namespace SpinFire.ViewModels
{
    public class AboutViewModel : Screen
    {
        /// <summary>
        /// Backing field for ShowContributors; starts false and is toggled only through the
        /// property by OnKeyDown.
        /// </summary>
        private bool _showContributors;

        /// <summary>
        /// Set once by the constructor to four lines: product title, version with build, revision,
        /// and bitness with runtime version.
        /// </summary>
        public string Version { get; }

        public static string Copyright
        {
            get
            {
                var copyrightAttribute =
                    Assembly.GetExecutingAssembly()
                        .GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);

                if (copyrightAttribute.Length == 0)
                {
                    return string.Empty;
                }

                var copyright = ((AssemblyCopyrightAttribute)copyrightAttribute[0]).Copyright;

                // Matches a range written as four digits, a space, a hyphen, a space and four
                // digits; an unspaced range such as 1234-5678 does not match, and then the
                // attribute text is returned unchanged.
                var regex = new Regex(@"\d{4} - \d{4}");

                if (regex.IsMatch(copyright))
                {
                    var year = regex.Match(copyright).ToString();

                    var resource = Application.Current.TryFindResource("Copyright").ToString();
                    // A blank resource keeps the original attribute text.
                    if (!string.IsNullOrWhiteSpace(resource))
                    {
                        copyright = string.Format(resource, year);
                    }
                }

                return copyright;
            }
        }

        /// <summary>
        /// Built once in the constructor; it mixes CommercialComponentModel and
        /// OpenSourceComponentModel items, hence the element type object.
        /// </summary>
        public List<object> SourceComponents { get; }

        public bool ShowContributors
        {
            get => _showContributors;

            set
            {
                _showContributors = value;
                NotifyOfPropertyChange(() => ShowContributors);
            }
        }

        /// <summary>
        /// Hands the element's Tag, converted to text, to ProcessUtilities.LaunchDefaultProcess; a
        /// null element does nothing.
        /// </summary>
        public static void NavigateToTagUri(FrameworkElement source)
        {
            if (source != null)
            {
                ProcessUtilities.LaunchDefaultProcess(source.Tag.ToString());
            }
        }

        /// <summary>
        /// Treats the Tag as a bare license file name inside the Licenses folder under the
        /// application base directory. A null element or null Tag returns at once, and the Tag must
        /// be a string for the cast below to succeed.
        /// </summary>
        public static void NavigateToLicense(FrameworkElement source)
        {
            if (source?.Tag == null)
            {
                return;
            }

            // Example: a Tag of X.License.txt yields the path
            // BaseDirectory\Licenses\X.License.txt.
            var file = ZlpPathHelper.Combine(AppDomain.CurrentDomain.BaseDirectory, "Licenses", (string)source.Tag);
            if (ZlpIOHelper.FileExists(file))
            {
                ProcessUtilities.LaunchDefaultProcess(file);
            }
            else
            {
                // When the file is missing, its full path is formatted into the
                // DocumentDoesNotExist resource and shown in an error box with an OK button, so
                // the user sees where the file was expected.
                var message = string.Format(Application.Current.TryFindResource("DocumentDoesNotExist").ToString(), file);
                var caption = Application.Current.TryFindResource("Error").ToString();
                SpinFire.Controls.MessageBox.MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error, null, false);
            }
        }

        /// <summary>
        /// Escape alone closes the screen; with either Shift key held it toggles ShowContributors
        /// and the screen stays open. Shift is read from the live keyboard state at handling time,
        /// not from the event arguments, and every other key is ignored.
        /// </summary>
        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    ShowContributors = !ShowContributors;
                }
                else
                {
                    TryClose();
                }
            }
        }

        /// <summary>
        /// isLicensed only affects the product title on the first line of Version.
        /// </summary>
        public AboutViewModel(bool isLicensed)
        {
            ScreenViewModelUtilities.SetDisplayName(this, "AboutTitle");

            var version = new StringBuilder();
            version.AppendLine(ApplicationProperties.GetProductTitle(isLicensed, false));
            // StringBuilder.Append(object) adds the resource's text and adds nothing when
            // TryFindResource returns null, so a missing label just drops out of the line.
            version.Append(Application.Current.TryFindResource("Version")).Append(' ');

            // Only Major.Minor.Build form the version name; the fourth part appears separately as
            // the build number.
            var versionName = $"{ApplicationProperties.Version.Major}.{ApplicationProperties.Version.Minor}.{ApplicationProperties.Version.Build}";
            // MinorRevision is zero-padded to five digits: with Major 1, Minor 2, Build 3 and
            // MinorRevision 42, this line reads Version 1.2.3, Build 00042.
            version.Append(versionName).Append(", ").Append(Application.Current.TryFindResource("Build")).Append(' ')
                .AppendLine(ApplicationProperties.Version.MinorRevision.ToString("D5"));
            version.Append(Application.Current.TryFindResource("Revision")).Append(' ').AppendLine(ApplicationProperties.Revision);
            // Reports the bitness of this process rather than of the operating system, followed by
            // ImageRuntimeVersion, which is the runtime version the executing assembly was built
            // against.
            version.Append(Environment.Is64BitProcess ? "64 bit" : "32 bit").Append(", .NET ");
            version.Append(Assembly.GetExecutingAssembly().ImageRuntimeVersion);
            Version = version.ToString();


            SourceComponents = new List<object>
            {
                new CommercialComponentModel("3D input device development tools and related technology are provided under license from 3Dconnexion.",
                    "© 3Dconnexion 1992 - 2013. All rights reserved."),
                new CommercialComponentModel("This application incorporates Teigha® software pursuant to a license agreement with Open Design Alliance.",
                    "Teigha® Copyright © 2002-2020 by Open Design Alliance. All rights reserved."),
                new OpenSourceComponentModel("AvalonEdit", new Uri("http://avalonedit.net"), "Copyright (c) 2014 AlphaSierraPapa for the SharpDevelop Team",
                    "AvalonEdit.License.txt", OpenSourceLicenseType.MIT),
                new OpenSourceComponentModel("Caliburn.Micro", new Uri("https://github.com/Caliburn-Micro/Caliburn.Micro"),
                    "© 2010 Blue Spire Consulting, Inc.", "Caliburn.Micro.License.txt", OpenSourceLicenseType.MIT),
                new OpenSourceComponentModel("Clipper", new Uri("http://www.angusj.com/delphi/clipper.php"),
                    "© 2010-2017 Angus Johnson", "Clipper.License.txt", OpenSourceLicenseType.Boost),
                new OpenSourceComponentModel("Command Line Parser", new Uri("https://github.com/gsscoder/commandline"),
                    "© 2005 - 2015 Giacomo Stelluti Scala & Contributors", "CommandLineParser.License.txt", OpenSourceLicenseType.MIT),
                new OpenSourceComponentModel("Common.Logging", new Uri("https://github.com/net-commons/common-logging"), "© Steve Bohlen 2010",
                    "Common.Logging.License.txt", OpenSourceLicenseType.Apache2),
                new OpenSourceComponentModel("Dirkster.AvalonDock", new Uri("https://github.com/Dirkster99/AvalonDock"), "© 2018-2019 Dirk Bahle",
                    "Dirkster.AvalonDock.License.txt", OpenSourceLicenseType.MsPl),
                new OpenSourceComponentModel("Doxygen", new Uri("https://www.doxygen.nl/index.html"),
                    "© 1997-2021 Dimitri van Heesch.", "Doxygen.License.txt", OpenSourceLicenseType.LGPL21),
                new OpenSourceComponentModel("Dynamic Language Runtime", new Uri("https://github.com/IronLanguages/dlr"),
                    "Copyright (c) Microsoft Corporation", "DynamicLanguageRuntime.License.txt", OpenSourceLicenseType.Apache2),
                new OpenSourceComponentModel("LibTiff.Net", new Uri("https://bitmiracle.com/libtiff"), "© 2008-2016, Bit Miracle", "BitMiracle.LibTiff.NET.License.txt", OpenSourceLicenseType.BSD),
                new OpenSourceComponentModel("LiveCharts2", new Uri("https://github.com/beto-rodriguez/LiveCharts2"), "© 2021 Alberto Rodriguez Orozco", "LiveCharts2.License.txt", OpenSourceLicenseType.MIT),
                new OpenSourceComponentModel("MahApps", new Uri("https://github.com/MahApps/MahApps.Metro"), "Copyright (c) 2016 MahApps",
                    "MahApps.Metro.License.txt", OpenSourceLicenseType.MIT),
                new OpenSourceComponentModel("Math.NET", new Uri("https://github.com/mathnet/mathnet-numerics"), "© 2002-2020 Math.NET", "Math.NET.License.txt",
                    OpenSourceLicenseType.MITX11),
                new OpenSourceComponentModel("Newtonsoft.Json", new Uri("https://github.com/JamesNK/Newtonsoft.Json"), "© 2007 James Newton-King",
                    "Newtonsoft.Json.txt", OpenSourceLicenseType.MIT),
                new OpenSourceComponentModel("NLog", new Uri("https://github.com/NLog/NLog"), "© 2004-2011 Jaroslaw Kowalski", "Nlog.License.txt",
                    OpenSourceLicenseType.BSD),
                new OpenSourceComponentModel("NPOI", new Uri("https://github.com/tonyqus/npoi"),
                    "by Tony (J.) Qu, 01wlau, Ahmad Waqas, huseyin, Misterliao, rodolfoah, SoorajK, SpongeBob_Coder, stock_book_peace",
                    "NPOI.License.txt", OpenSourceLicenseType.Apache2),
                new OpenSourceComponentModel("PDFium", new Uri("https://pdfium.googlesource.com"), "Copyright 2014 PDFium Authors", "PDFium.License.txt",
                    OpenSourceLicenseType.BSD),
                new OpenSourceComponentModel("PhysX", new Uri("https://github.com/NVIDIAGameWorks/PhysX"),
                    "Copyright (c) 2019 NVIDIA Corporation. All rights reserved.", "PhysX.License.txt", OpenSourceLicenseType.BSD),
                new OpenSourceComponentModel("Python", new Uri("https://www.python.org"),
                    "Copyright © 2001-2020 Python Software Foundation", "Python.License.txt", OpenSourceLicenseType.PythonSoftwareFoundation),
                new OpenSourceComponentModel("Python.NET", new Uri("https://pythonnet.github.io"),
                    "Copyright (c) 2006-2021 the contributors of the Python.NET project", "PythonNET.License.txt", OpenSourceLicenseType.MIT),
                new OpenSourceComponentModel("Quartz.NET", new Uri("https://github.com/quartznet/quartznet"),
                    "© 2015 Marko Lahma", "Quartz.NET.License.txt", OpenSourceLicenseType.Apache2),
                new OpenSourceComponentModel("Reactive Extensions", new Uri("https://github.com/Reactive-Extensions/Rx.NET"),
                    "Copyright (c) .NET Foundation and Contributors", "ReactiveExtensions.License.txt", OpenSourceLicenseType.Apache2),
                new OpenSourceComponentModel("SharpShell", new Uri("https://github.com/dwmkerr/sharpshell"), "© Dave Kerr 2014",
                    "SharpShell.License.txt", OpenSourceLicenseType.MIT),
                new OpenSourceComponentModel("System.Buffers", new Uri("https://github.com/dotnet/corefx"), "© .NET Foundation and Contributors",
                    "System.Buffers.License.txt", OpenSourceLicenseType.MIT),
                new OpenSourceComponentModel("System.Memory", new Uri("https://github.com/dotnet/corefx"),
                    "© .NET Foundation and Contributors", "System.Memory.License.txt", OpenSourceLicenseType.MIT),
                new OpenSourceComponentModel("System.Numerics.Vectors", new Uri("https://github.com/dotnet/corefx"),
                    "© .NET Foundation and Contributors", "System.Numerics.Vectors.License.txt", OpenSourceLicenseType.MIT),
                new OpenSourceComponentModel("System.Runtime.CompilerServices.Unsafe", new Uri("https://github.com/dotnet/corefx"),
                    "© .NET Foundation and Contributors", "System.Runtime.CompilerServices.Unsafe.License.txt", OpenSourceLicenseType.MIT),
                new OpenSourceComponentModel("System.ValueTuple", new Uri("https://github.com/dotnet/corefx"),
                    "© .NET Foundation and Contributors", "System.ValueTuple.License.txt", OpenSourceLicenseType.MIT),
                new OpenSourceComponentModel("TableToPDF", new Uri("http://developer.techsoft3d.com/tabletopdf"),
                    "© Tech Soft 3D", "TableToPDF.License.txt", OpenSourceLicenseType.LGPL21),
                new OpenSourceComponentModel("TPL Dataflow", new Uri("https://github.com/dotnet/corefx"),
                    "© .NET Foundation and Contributors", "System.Threading.Tasks.Dataflow.License.txt", OpenSourceLicenseType.MIT),
                new OpenSourceComponentModel("Units.NET", new Uri("https://github.com/angularsen/UnitsNet"), "Copyright 2013 Andreas Gullberg Larsen",
                    "UnitsNet.License.txt", OpenSourceLicenseType.MIT),
                new OpenSourceComponentModel("V-HACD", new Uri("https://github.com/kmammou/v-hacd"),
                    "Copyright (c) 2011, Khaled Mamou (jdoe at example dot com)", "VHACD.License.txt", OpenSourceLicenseType.BSD),
                new OpenSourceComponentModel("WpfExtendedToolkit", new Uri("https://github.com/dotnetprojects/WpfExtendedToolkit"), "Copyright (C) 2024 Jochen Kühner.",
                    "ExtendedWPFToolkit.License.txt", OpenSourceLicenseType.MsPl),
                new OpenSourceComponentModel("wyUpdate", new Uri("https://github.com/wyattoday/wyupdate"), "© 2011, wyDay", "wyUpdate.License.txt", OpenSourceLicenseType.BSD),
                new OpenSourceComponentModel("Zeta Long Paths", new Uri("https://github.com/UweKeim/ZetaLongPaths"), "© 2015 Uwe Keim", "ZetaLongPaths.License.txt", OpenSourceLicenseType.MIT)
            };
        }
    }
}
