/*
 * Applies HPS matrix transforms, possibly as previews, copies with several matrices, and manages a
 * temporary copy.
 */
using HPS;

namespace SpinFire.Graphics.Interfaces
{
	public interface ITransformable
	{
		void ApplyTransform(MatrixKit matrixKit, bool isPreviewTransform = false);

		void CopyAndTransform(MatrixKit[] matrixKits, bool isPreviewTransform = false);

		void ApplyTemporaryCopy(MatrixKit matrixKit);

		void RemoveTemporaryCopy();

		void UndoCopy();
	}
}
