/*
 * Adds BRep mode, tessellation, sewing and search-folder handling to the Exchange import model.
 * GetImportOptionsKit chains these settings after the base defaults. SetSearchDirectories is a
 * helper that derived formats call with their own search-folder string once the kit is built.
 */
using static HPS.Exchange;
using SpinFire.IO.Options.Import;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZetaLongPaths;

namespace SpinFire.Graphics.Models.Import
{
	public class ExchangeImportWithBRepModel : ExchangeImportModel
	{
		private readonly BRepAndTessellationOptions importOptions;

		/// <summary>
		/// Splits a semicolon-separated folder list and gives every folder the same recursive flag.
		/// Example: "lib;C:\shared" with FilePath in C:\parts becomes three folders: lib resolved
		/// against C:\parts, then C:\shared, then C:\parts itself, each with recursiveSearch. A
		/// null or blank string sets nothing, not even the file's folder. An empty FilePath leaves
		/// the folders as written and adds none.
		/// </summary>
		protected void SetSearchDirectories(string searchDirectoriesString, ImportOptionsKit importOptionsKit, bool recursiveSearch)
		{
			// Import search paths
			if (!string.IsNullOrWhiteSpace(searchDirectoriesString))
			{
				var searchDirectories = searchDirectoriesString.Split(';');

				// Convert to absolute paths if relative and add the import file directory
				if (!string.IsNullOrEmpty(FilePath))
				{
					string filePathDirectory = ZlpPathHelper.GetDirectoryPathNameFromFilePath(FilePath);
					List<string> absoluteSearchDirectories = new List<string>();

					foreach (var searchDirectory in searchDirectories)
					{
						if (!ZlpPathHelper.IsAbsolutePath(searchDirectory))
						{
							// The resolved path is used as the folder itself.
							// For "sub" under C:\parts this yields C:\parts\sub.
							absoluteSearchDirectories.Add(ZlpPathHelper.GetAbsolutePath(searchDirectory, filePathDirectory));
						}
						else
						{
							absoluteSearchDirectories.Add(searchDirectory);
						}
					}

					absoluteSearchDirectories.Add(filePathDirectory);

					searchDirectories = absoluteSearchDirectories.ToArray();
				}

				// Recursive search flag is from GUI for search all subdirectories
				var recursive = Enumerable.Repeat(recursiveSearch, searchDirectories.Length).ToArray();
			
				// The flag array always matches the folder array in length, one flag per folder.
				importOptionsKit.SetSearchDirectories(searchDirectories, recursive);
			}
		}

		public override ImportOptionsKit GetImportOptionsKit()
		{
			// Accuracy: when it is off the result is Standard; when on it is Accurate, or
			// GridAccurate if grid-aligned. The stitch length is passed only for grid-aligned
			// tessellation and is 0.0 otherwise. UVs are never imported.
			var result = base.GetImportOptionsKit()
							 .SetBRepMode(importOptions.BRepMode)
							 .SetTessellationAccuracy(!importOptions.AccurateTessellation ? Tessellation.Accuracy.Standard
													  : !importOptions.TessellationGridAligned ? Tessellation.Accuracy.Accurate : Tessellation.Accuracy.GridAccurate,
													  importUVs: false, curvature: importOptions.TessellationUseCurvature,
													  stitchLength: importOptions.TessellationGridAligned ? importOptions.TessellationMaximumStitchLength : 0.0);
			// Preset levels go straight through. Custom uses the chord limit type, a value and the
			// angle tolerance instead.
			if (importOptions.TessellationLevel != IO.Options.TessellationLevel.Custom)
			{
				result.SetTessellationLevel(importOptions.TessellationLevel);
			}
			else
			{
				// The value follows the limit type: Height uses the absolute chord height limit,
				// and any other type uses the ratio.
				result.SetTessellationLevel(importOptions.TessellationChordLimitType,
											importOptions.TessellationChordLimitType != IO.Options.TessellationChordLimit.Height
											? importOptions.TessellationChordHeightRatio : importOptions.TessellationChordHeightLimit,
											importOptions.TessellationAngleTolerance);
			}
			// A sewing tolerance is set only when sewing is on.
			if (importOptions.Sew)
			{
				result.SetSewingTolerance(importOptions.SewingTolerance);
			}
			return result;
		}

		protected ExchangeImportWithBRepModel(string name, BRepAndTessellationOptions importOptions, ImportExportOptionsModel optionsModel) : base(name, importOptions, optionsModel)
		{
			this.importOptions = importOptions;
		}
	}
}
