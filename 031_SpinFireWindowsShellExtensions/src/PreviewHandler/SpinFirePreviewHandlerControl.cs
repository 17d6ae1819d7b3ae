/*
 * Shows a zip-based 3D document in the shell's preview pane, first as a static thumbnail with a
 * load button and then, on demand, as a live 3D view. The constructor stores the path and hooks
 * the resize and locale events. InitializeComponent then reads the archive to add the Thumb.png
 * image and to learn whether a Preview3D.hsf entry exists, which decides whether the button is
 * enabled. Clicking the button swaps in a progress panel, extracts the 3D data to a temporary
 * file, loads it through the graphics library and reparents the resulting control onto a host
 * window. Dispose releases the image, lights model and controls, and it detaches the static event.
 */
using Microsoft.Win32;
using SharpShell.Attributes;
using SharpShell.ServerRegistration;
using SharpShell.SharpPreviewHandler;
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using SpinFire.Common.Managers;
using SpinFire.Common.Utilities;
using SpinFire.Controls.PInvoke;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Utilities;

namespace SpinFire.WindowsShellExtensions.PreviewHandler
{
    [ComVisible(true)]
    [Guid("FAB23006-0523-4216-BE81-F176B47E4611")]
    [DisplayName("SpinFire Preview Handler")]
    [ProgId("SpinFire.PreviewHandlerControl")]
    [COMServerAssociation(AssociationType.ClassOfExtension, ".ACT3D", ".3D")]
    public class SpinFirePreviewHandlerControl : PreviewHandlerControl
    {
        /// <summary>
        /// Pixel width shared by the thumbnail, the button, the progress bar and label, and the
        /// width of the layout panel.
        /// </summary>
        private const int thumbnailSize = 300;

        /// <summary>
        /// Static, so graphics initialization succeeds at most once per process across all
        /// instances. It stays false after a failed attempt, so the next click tries again.
        /// </summary>
        private static bool _activated;

        private readonly LocalizationManager _localizationManager;

        private readonly string _filePath;

        /// <summary>
        /// Set once the 3D control is hosted. It switches FormResize from centering the panels to
        /// stretching that control.
        /// </summary>
        private bool _activatedControl;

        private Panel _panel;

        private Button _btn;

        private PictureBox _picBox;

        private FlowLayoutPanel _progressPanel;

        /// <summary>
        /// Set while the archive is read, and it decides whether the load button is enabled, so it
        /// must be filled before CreateLoadButton runs.
        /// </summary>
        private bool _thumbnailAvaliable;

        private UserControl _controlPreview3D;

        /// <summary>
        /// Owned here and disposed in Dispose together with the 3D control it came with.
        /// </summary>
        private IDisposable _lightsModel;

        private bool _disposed;

        private void FormResize(object sender, EventArgs e)
        {
            if (!_activatedControl)
            {
                if (_panel != null)
                {
                    // Centers the panel. For example, an 800-wide control with the 300-wide panel
                    // gives x = 400 - 150 = 250.
                    _panel.Location = new Point((Width / 2) - (_panel.Width / 2), (Height / 2) - (_panel.Height / 2));
                }

                if (_progressPanel != null)
                {
                    _progressPanel.Location = new Point((Width / 2) - (_progressPanel.Width / 2), (Height / 2) - (_progressPanel.Height / 2));
                }
            }

            if (_activatedControl && _controlPreview3D != null)
            {
                _controlPreview3D.Size = Size;
            }
        }

        private void CreateAndShowThumbnail(string extractedFolder, Panel panel)
        {
            FileStream extractedFileOpenStream = null;

            try
            {
                // FileShare.ReadWrite lets the file be read while another process still has it
                // open for writing.
                extractedFileOpenStream = new FileStream(extractedFolder, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                using (var archive = new ZipArchive(extractedFileOpenStream))
                {
                    // The ZipArchive now owns the stream and disposes it with itself, so clearing
                    // the local keeps finally from disposing it again. If the ZipArchive
                    // constructor throws, the local is still set and finally closes the file.
                    extractedFileOpenStream = null;

                    // This name test is case-sensitive, while the thumbnail lookup below ignores
                    // case.
                    _thumbnailAvaliable = archive.Entries.Any(a => a.Name.Equals("Preview3D.hsf"));

                    var thumbnailEntry = archive.Entries.FirstOrDefault(a => a.Name.Equals("Thumb.png", StringComparison.InvariantCultureIgnoreCase));

                    if (thumbnailEntry != null)
                    {
                        _picBox = new PictureBox
                        {
                            Image = new Bitmap(thumbnailEntry.Open()),
                            Width = thumbnailSize,
                            Height = thumbnailSize
                        };

                        panel.Controls.Add(_picBox);
                    }
                }
            }
            catch (Exception ex)
            {
                // A read failure shows the exception message in place of the image. The label
                // still counts as a child, so the load button is added beneath it.
                panel.Controls.Add(new Label { Text = ex.Message });
            }
            finally
            {
                extractedFileOpenStream?.Dispose();
            }
        }

        private void CreateLoadButton(Panel panel)
        {
            _btn = new Button
            {
                Text = _localizationManager.TryFindResource("Load3DPreview"),
                Width = thumbnailSize,
                Enabled = _thumbnailAvaliable
            };

            _btn.Click += Button_click;

            // The button is placed only when the panel already holds a child, and it goes directly
            // under the last one. For example, a 300-high picture at y 0 puts the button at y 300.
            if (_panel.Controls.Count > 0)
            {
                var lastControl = _panel.Controls[_panel.Controls.Count - 1];

                _btn.Location = new Point(0, lastControl.Location.Y + lastControl.Height);

                panel.Controls.Add(_btn);
            }
        }

        private void ApplyLocalization()
        {
            // Reloads the strings for the culture now in effect and refreshes the button text, the
            // only localized text shown before loading.
            _localizationManager.ReloadResources(CultureInfo.CurrentCulture, false, @"Resources/Languages");

            if (_btn != null)
            {
                _btn.Text = _localizationManager.TryFindResource("Load3DPreview");
            }
        }

        private void LocalizationManager_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            if (e.Category == UserPreferenceCategory.Locale)
            {
                // ClearCachedData makes CurrentCulture pick up the changed regional settings
                // before the resources are reloaded.
                CultureInfo.CurrentCulture.ClearCachedData();

                ApplyLocalization();
            }
        }

        private void Button_click(object sender, EventArgs e)
        {
            var extractedPreview3DFile = string.Empty;

            try
            {
                // Removes the thumbnail panel, and the progress panel below takes its place until
                // loading ends.
                Controls.Clear();

                var loadingLabel = new Label
                {
                    Text = _localizationManager.TryFindResource("Loading") + "...",
                    Width = thumbnailSize
                };

                var progressBar = new ProgressBar
                {
                    Width = thumbnailSize,
                    Maximum = 100,
                    Style = ProgressBarStyle.Blocks
                };

                _progressPanel = new FlowLayoutPanel
                {
                    FlowDirection = FlowDirection.TopDown,
                    Width = thumbnailSize + 10
                };

                _progressPanel.Location = new Point((Width / 2) - (_progressPanel.Width / 2), (Height / 2) - (_progressPanel.Height / 2));
                _progressPanel.Controls.AddRange(new Control[] { loadingLabel, progressBar });

                Controls.Add(_progressPanel);

                var extractedFolder = Path.Combine(Path.GetTempPath(), @"Pellenix\SpinFire\Files");

                // A fresh GUID name keeps previews from clashing over one temp file. The finally
                // block deletes the file whatever the outcome.
                extractedPreview3DFile = Path.Combine(extractedFolder, Guid.NewGuid().ToString());

                if (!Directory.Exists(extractedFolder))
                {
                    Directory.CreateDirectory(extractedFolder);
                }

                var toneMappingType = string.Empty;

                var backgroundType = string.Empty;

                using (var archive = new ZipArchive(new FileStream(_filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    var documentsXmlEntry = archive.GetEntry("Documents.xml");

                    // Documents.xml supplies the tone-mapping and background settings as root
                    // attributes, and missing attributes fall back to empty strings. A missing
                    // entry makes GetEntry return null, so Open throws and the catch shows the
                    // error.
                    var documentsXml = XDocument.Load(documentsXmlEntry.Open());

                    if (documentsXml.Root != null)
                    {
                        toneMappingType = documentsXml.Root.Attribute("Preview3DGradientEnabled")?.Value ?? string.Empty;

                        backgroundType = documentsXml.Root.Attribute("Preview3DBackground")?.Value ?? string.Empty;
                    }

                    // Extract the preview 3D file to the default user's temp folder
                    archive.GetEntry("Preview3D.hsf").ExtractToFile(extractedPreview3DFile, true);
                }

                // Progress callback for the loader. It sets the value, steps and repaints at once,
                // so the bar redraws while the click handler is still running.
                var progressToInvoke = new Action<int>((percent) =>
                {
                    progressBar.Value = percent;

                    progressBar.PerformStep();

                    progressBar.Refresh();
                });

                if (!_activated)
                {
                    // A failed initialization only shows a message, and loading below still
                    // proceeds.
                    if (!GraphicsInitializer.Initialize(out var errorMessage, true, null))
                    {
                        MessageBox.Show(errorMessage, _localizationManager.TryFindResource("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        _activated = true;
                    }
                }

                var preview3DData = PellenixImportExportUtilities.LoadPreview3D(extractedPreview3DFile,
                                                                              toneMappingType,
                                                                              backgroundType,
                                                                              progressToInvoke, true, 4u);

                // Fills the bar once loading returns, whatever percent was last reported.
                progressToInvoke(progressBar.Maximum);

                _controlPreview3D = preview3DData.Control;

                _lightsModel = preview3DData.LightsModel;

                loadingLabel.Text = _localizationManager.TryFindResource("Opening") + "...";

                if (_controlPreview3D != null)
                {
                    Controls.Clear();

                    // Climbs two ancestor steps above this control's parent window and reparents
                    // the 3D control there, so a window above this control shows it. The
                    // Controls.Clear before this removes the progress panel.
                    var hostWindow = WindowNativeMethods.GetAncestor(WindowNativeMethods.GetAncestor(WindowNativeMethods.GetParent(Handle), 1), 1);

                    WindowNativeMethods.SetParent(_controlPreview3D.Handle, hostWindow);

                    _activatedControl = true;

                    _controlPreview3D.Location = Point.Empty;

                    _controlPreview3D.Size = Size;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + Environment.NewLine + (ex.InnerException?.Message ?? string.Empty), _localizationManager.TryFindResource("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on success and on error alike, so the extracted copy is removed after each
                // click.
                if (File.Exists(extractedPreview3DFile))
                {
                    File.Delete(extractedPreview3DFile);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls do nothing.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                _picBox?.Image.Dispose();

                _lightsModel?.Dispose();

                if (_controlPreview3D != null)
                {
                    _controlPreview3D.Hide();

                    _controlPreview3D.Dispose();
                }

                if (_progressPanel != null)
                {
                    _progressPanel.Hide();

                    _progressPanel.Dispose();
                }
            }

            // SystemEvents is static and its handler list would keep this instance reachable, so
            // the handler is detached even when disposing is false.
            SystemEvents.UserPreferenceChanged -= LocalizationManager_UserPreferenceChanged;

            _disposed = true;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the initial view: the thumbnail comes first because it sets the flag that enables
        /// the button, and the button goes beneath it. The panel's height is the sum of its
        /// children's heights, so a 300-high picture plus a default 23-high button gives 323, and
        /// FormResize later centers the panel.
        /// </summary>
        public void InitializeComponent()
        {
            _panel = new Panel();

            CreateAndShowThumbnail(_filePath, _panel);

            CreateLoadButton(_panel);

            var height = 0;

            foreach (Control control in _panel.Controls)
            {
                height += control.Height;
            }

            _panel.Size = new Size(thumbnailSize, height);

            Controls.Add(_panel);
        }

        public SpinFirePreviewHandlerControl(string filePath)
        {
            // Prepends this assembly's folder to the process PATH, so native libraries beside it
            // can be found when they are loaded by name.
            Environment.SetEnvironmentVariable("PATH", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + ";" + Environment.GetEnvironmentVariable("PATH"));

            _filePath = filePath;

            SizeChanged += FormResize;

            _localizationManager = new LocalizationManager(CultureInfo.CurrentCulture, @"Resources/Languages");

            SystemEvents.UserPreferenceChanged += LocalizationManager_UserPreferenceChanged;
        }
    }
}
