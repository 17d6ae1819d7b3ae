/*
 * Dispatches each EMF+ record passed to PlayRecord to a handler chosen by its type. Object records
 * are decoded by cx.a and kept in a dictionary keyed by the result's a field. Drawing and fill
 * handlers are given that dictionary together with the shared render context, while transform,
 * save and restore handlers get the context alone. Record types without a case are skipped.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal class MetafilePlayback
{
	private readonly RenderContext context;
	/// <summary>
	/// Keyed by a byte, so it holds at most 256 entries; an object that arrives with a key already
	/// present replaces the earlier one.
	/// </summary>
	private Dictionary<byte, dq> objects;

	/// <summary>
	/// Returns true for every record type, whether or not it has a case.
	/// </summary>
	public bool PlayRecord(EmfPlusRecordType recordType, int flags, int dataSize, nint data, PlayRecordCallback callback)
	{
		switch (recordType)
		{
			case EmfPlusRecordType.Object:
				{
					// A null result stores nothing and leaves any object already under that key in
					// place.
					var record = cx.a(flags, dataSize, data, context);

					if (record != null)
					{
						// Add would throw on an existing key, so a repeated key goes through the
						// indexer instead.
						if (this.objects.ContainsKey(record.a))
						{
							this.objects[record.a] = record;
						}
						else
						{
							this.objects.Add(record.a, record);
						}
					}

					break;
				}
			case EmfPlusRecordType.DrawArc:
				{
					cy.a(flags, dataSize, data, this.objects, context);
					break;
				}
			case EmfPlusRecordType.DrawEllipse:
				{
					cz.a(flags, dataSize, data, this.objects, context);
					break;
				}
			case EmfPlusRecordType.DrawLines:
				{
					dc.a(flags, dataSize, data, this.objects, context);
					break;
				}
			case EmfPlusRecordType.DrawImage:
				{
					da.a(flags, dataSize, data, this.objects, context);
					break;
				}
			case EmfPlusRecordType.DrawImagePoints:
				{
					db.a(flags, dataSize, data, this.objects, context);
					break;
				}
			case EmfPlusRecordType.DrawRects:
				{
					de.a(flags, dataSize, data, this.objects, context);
					break;
				}
			case EmfPlusRecordType.DrawString:
				{
					df.a(flags, dataSize, data, this.objects, context);
					break;
				}
			case EmfPlusRecordType.FillRects:
				{
					di.a(flags, dataSize, data, this.objects, context);
					break;
				}
			case EmfPlusRecordType.FillPolygon:
				{
					dh.a(flags, dataSize, data, this.objects, context);
					break;
				}
			case EmfPlusRecordType.DrawPath:
				{
					dd.a(flags, dataSize, data, this.objects, context);
					break;
				}
			case EmfPlusRecordType.FillPath:
				{
					dg.b(flags, dataSize, data, this.objects, context);
					break;
				}
			case EmfPlusRecordType.ResetWorldTransform:
				{
					cq.a(context);
					break;
				}
			case EmfPlusRecordType.TranslateWorldTransform:
				{
					cu.a(flags, dataSize, data, context);
					break;
				}
			case EmfPlusRecordType.ScaleWorldTransform:
				{
					cs.a(flags, dataSize, data, context);
					break;
				}
			case EmfPlusRecordType.RotateWorldTransform:
				{
					cr.a(flags, dataSize, data, context);
					break;
				}
			case EmfPlusRecordType.MultiplyWorldTransform:
				{
					cp.a(flags, dataSize, data, context);
					break;
				}
			// Unlike the other transform handlers, this one is not given the flags.
			case EmfPlusRecordType.SetWorldTransform:
				{
					ct.a(dataSize, data, context);
					break;
				}
			// Save reads nothing from the data, while Restore copies it and reads a 4-byte index
			// from its start.
			case EmfPlusRecordType.Save:
				{
					SaveStateHandler.Play(dataSize, data, context);
					break;
				}
			case EmfPlusRecordType.Restore:
				{
					RestoreStateHandler.Play(dataSize, data, context);
					break;
				}
			default:
				{
					// Possibly not supported EMF+ records at the moment

					// EmfPlusRecordType.Clear
					// EmfPlusRecordType.FillEllipse
					// EmfPlusRecordType.FillPie
					// EmfPlusRecordType.DrawPie
					// EmfPlusRecordType.FillRegion
					// EmfPlusRecordType.FillClosedCurve
					// EmfPlusRecordType.DrawClosedCurve
					// EmfPlusRecordType.DrawCurve
					// EmfPlusRecordType.DrawBeziers
					// EmfPlusRecordType.BeginContainer
					// EmfPlusRecordType.BeginContainerNoParams
					// EmfPlusRecordType.EndContainer

					break;
				}
		}

		return true;
	}
}
