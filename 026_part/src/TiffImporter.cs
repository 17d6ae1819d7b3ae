/*
 * Opens a TIFF file through LibTiff and turns its directories (pages) into drawing layers. TryOpen
 * fills a TiffFileState with the open handle and the directory count. ImportLayers and ImportPage
 * then pass that state to ImportDirectory, which selects a directory on the shared handle and
 * hands it to TiffDrawingConverter. Because every conversion reads from the one handle, a
 * directory must be selected before each conversion, and Close2 releases the handle and zeroes the
 * count afterwards.
 */
using System;
using System.Collections.Generic;
using SpinFire.Core.Diagnostics;

using BitMiracle.LibTiff.Classic;

/// <summary>
/// Handles importing TIFF images as drawing layers, one layer per TIFF directory.
/// </summary>
internal static class TiffImporter
{ 
	public static bool TryOpen(string fileName, 
		StyleOptions importData, 
		out TiffFileState returnData, 
		out ErrorData errors)
	{
		returnData = new TiffFileState();
		errors = default(ErrorData);

		try
		{
			returnData.Tiff = Tiff.Open(fileName, "r");

			if (returnData.Tiff == null)
			{
				errors = new ErrorData("Unable to open TIFF file.", string.Empty);
				return false;
			}

			int totalDirs = returnData.Tiff.NumberOfDirectories();

			// A file that opens but holds no directories is reported as an error and closed here,
			// so a true result always comes with a nonzero DirectoryCount.
			if (totalDirs == 0)
			{
				errors = new ErrorData("No images present in TIFF file.", string.Empty);
				returnData.Tiff.Close();
				return false;
			}

			returnData.DirectoryCount = totalDirs;
		}
		catch (Exception ex)
		{
			errors = (ErrorData)ex;

			// The handle is still null if Tiff.Open itself threw, hence the check before closing.
			if (returnData.Tiff != null)
			{
				returnData.Tiff.Close();
			}

			return false;
		}

		return true;
	}

	public static bool ImportLayers(TiffFileState importData, 
		StyleOptions fileData, 
		out List<ModelView> nodeList, 
		out ErrorData errors)
	{
		errors = default(ErrorData);
		nodeList = new List<ModelView>();
		int failedCount = 0;

		// Each directory gets its own ModelView and LayerNode; nodeList[i] is the node just added,
		// because exactly one entry is added per pass.
		for (int i = 0; i < importData.DirectoryCount; i++)
		{
			nodeList.Add(new ModelView(string.Empty, "Solid", false));

			var drawing = new LayerNode(nodeList[i], string.Empty, 1, 1d);
			drawing.LineTo(1f, 1f);

			if (!ImportDirectory(importData, fileData, i, drawing, out errors))
			{
				failedCount++;
			}
		}

		// A failed directory is tolerated, and the import only fails when every directory failed.
		// With a DirectoryCount of zero, 0 equals 0 and the result is also false. On success,
		// errors still holds whatever the last directory reported.
		if (failedCount == importData.DirectoryCount)
		{
			errors = new ErrorData("TIFF import failed.", string.Empty);
			return false;
		}

		return true;
	}

	public static bool ImportDirectory(TiffFileState importData, 
		StyleOptions fileData, 
		int dirID, 
		LayerNode drawing, 
		out ErrorData errors)
	{
		errors = default(ErrorData);

		if (importData == null)
		{
			errors = new ErrorData("No file data available for TIFF import.", string.Empty);
			return false;
		}

		if ((dirID < 0) || (dirID >= importData.DirectoryCount))
		{
			errors = new ErrorData("Invalid TIFF drawing index.", string.Empty);
			return false;
		}

		var converter = new TiffDrawingConverter(drawing, fileData);

		// SetDirectory must come before ImportDrawing, because the converter reads the width,
		// length and sample tags from whichever directory is current on the shared handle.
		importData.Tiff.SetDirectory((short)dirID);

		// Convert the current directory
		if (!converter.ImportDrawing(importData.Tiff, drawing))
		{
			errors = new ErrorData("Unable to convert TIFF drawing.", string.Empty);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Reads one page (directory) into a model view of its own, as ImportLayers does for every page;
	/// the program's TIFF import reads its pages one at a time through this.
	/// </summary>
	public static bool ImportPage(string fileName, int pageId, out HPS.Model model, out HPS.View view, out ErrorData errors)
	{
		model = null;
		view = null;
		var options = new StyleOptions();

		if (!TryOpen(fileName, options, out var importData, out errors))
		{
			return false;
		}

		var modelView = new ModelView(string.Empty, "Solid", false);
		var drawing = new LayerNode(modelView, string.Empty, 1, 1d);
		drawing.LineTo(1f, 1f);

		bool imported = ImportDirectory(importData, options, pageId, drawing, out errors);
		// The file is closed whether or not the import succeeded, before the result is checked.
		Close2(ref importData);

		if (imported)
		{
			model = modelView.Model;
			view = modelView.ViewModel.View;
		}

		return imported;
	}

	public static void Close2(ref TiffFileState returnData)
	{
		if (returnData.Tiff != null)
		{
			returnData.Tiff.Close();
		}

		// A DirectoryCount of zero makes ImportDirectory reject any later dirID with this state;
		// for example, dirID 0 fails the range check because 0 >= 0.
		returnData.Tiff = null;
		returnData.DirectoryCount = 0;
	}
}
