/*
 * Saves a WPF ResourceDictionary as indented XAML and loads one back, with both directions going
 * through IOUtilities.DoActionWithFile. Save passes it a temporary path built from the
 * functionality name along with the target path. Load shows any failure in a message box instead
 * of throwing, and then returns null.
 */
using Caliburn.Micro;
using Microsoft.Win32.SafeHandles;
using SpinFire.Controls.MessageBox;
using SpinFire.Controls.Utilities;
using System;
using System.IO;
using System.Windows;
using System.Windows.Markup;
using System.Xaml;
using System.Xml;
using ZetaLongPaths;
using ZetaLongPaths.Native;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using XamlReader = System.Windows.Markup.XamlReader;
using XamlWriter = System.Windows.Markup.XamlWriter;

namespace SpinFire.Common.Utilities
{
	public static class ResourceDictionaryUtilities
	{
		public static void Save(ResourceDictionary resourceDictionary, string functionality, string pathToSave)
		{
			var path = ZlpPathHelper.GetDirectoryPathNameFromFilePath(pathToSave);

			// A null directory part means nothing is written and the method returns silently.
			if (path != null)
			{
				var settings = new XmlWriterSettings() { Indent = true };

				if (!ZlpIOHelper.DirectoryExists(path))
				{
					ZlpIOHelper.CreateDirectory(path);
				}

				// Any existing file at the target is deleted before the new content is written.
				if (ZlpIOHelper.FileExists(pathToSave))
				{
					ZlpIOHelper.DeleteFile(pathToSave);
				}

				IOUtilities.DoActionWithFile(fileName =>
				{
					using (var xmlWriter = XmlWriter.Create(fileName, settings))
					{
						XamlWriter.Save(resourceDictionary, xmlWriter);
					}
				}, IOUtilities.GetTemporaryFilePath(functionality), pathToSave, true);
			}
		}

		public static ResourceDictionary LoadResourceDictionary(string filePath, string functionality)
		{
			ResourceDictionary resourceDictionary = null;

			IOUtilities.DoActionWithFile(fileName =>
			{
				// Declared outside the try so that finally can dispose it even when opening or
				// parsing fails.
				SafeFileHandle handle = null;
				try
				{
					handle = ZlpIOHelper.CreateFileHandle(fileName, CreationDisposition.OpenExisting,
						ZetaLongPaths.Native.FileAccess.GenericRead, ZetaLongPaths.Native.FileShare.Read);

					using (var stream = new FileStream(handle, System.IO.FileAccess.Read))
					{
						var reader = new XamlXmlReader(stream);
						// The cast gives null, with no message, when the XAML root is not a
						// ResourceDictionary.
						resourceDictionary = XamlReader.Load(reader) as ResourceDictionary;
					}
				}
				catch (Exception ex)
				{
					// The exception is swallowed after display, so the caller only sees a null
					// result.
					Execute.OnUIThread(() => MessageBox.Show($"{string.Format(Application.Current.TryFindResource("LoadingResourceException").ToString(), filePath)}{Environment.NewLine}{Application.Current.TryFindResource("ExceptionHasOccurred")}:{Environment.NewLine}{ex.Message}",
						Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK,
						MessageBoxImage.Hand, ex.ToString()));
				}
				finally
				{
					handle?.Dispose();
				}
			}, filePath);

			return resourceDictionary;
		}
	}
}
