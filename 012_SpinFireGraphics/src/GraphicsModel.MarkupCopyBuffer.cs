using System.Collections.Generic;
using System.Linq;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Graphics
{
    public abstract partial class GraphicsModel
    {
        /// <summary>
        /// The markups last copied, in any document of this viewer process; pasting reads them,
        /// so the copy buffer is shared by all the documents.
        /// </summary>
        public static List<MarkupModel> CopiedMarkupModels { get; } = new List<MarkupModel>();

        public static bool IsNotesDataInCopyBuffer => CopiedMarkupModels.Any(m => m is NoteModel);

        public static bool IsDimensionsDataInCopyBuffer => CopiedMarkupModels.Any(m => m is DimensionModel);

        public static bool IsStampsDataInCopyBuffer => CopiedMarkupModels.Any(m => m is StampModel);

        /// <summary>Shapes other than stamps, which have their own group.</summary>
        public static bool IsShapesDataInCopyBuffer => CopiedMarkupModels.Any(m => m is ShapeModel && !(m is StampModel));
    }
}
