using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Caliburn.Micro;
using HPS;
using SpinFire.Core;
using SpinFire.Graphics.Controls;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO;
using SpinFire.IO.Data;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Data.Markups.Notes;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using ICommand = System.Windows.Input.ICommand;
using ReactiveExtensions = System.Reactive.Linq.Observable;
using OfType = System.Linq.Enumerable;
using Color = System.Windows.Media.Color;

namespace SpinFire.Graphics.Models.Markups
{
    /// <summary>
    /// A markup that displays a temporary note while measurements are performed.
    /// </summary>
    public class PlaceholderModel : Anchor3DNoteModel
    {
        private readonly CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Cancel the calculation process.
        /// </summary>
        public void CancelCalculation()
        {
            // Only the token source passed in at creation is signalled. The work that watches its
            // token is what decides how to stop, and the source's owner is the one that disposes
            // it.
            _cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Create an anchored note
        /// </summary>
        /// <param name="graphicsModel">The <see cref="GraphicsModel"/> in which to add the note.</param>
        /// <param name="insertPoint">The point at which the note is intended to be inserted.</param>
        /// <param name="anchorPoint">The anchor point of the sticky note.</param>
        /// <param name="cancellationTokenSource">Data to begin a cancellation process.</param>
        public static PlaceholderModel Create(
            GraphicsModel graphicsModel,
            in Point3D insertPoint,
            in Point3D anchorPoint,
            CancellationTokenSource cancellationTokenSource)
        {
            // The note is anchored at the measured point and shown at the insert point until the
            // measurement finishes.
            var anchor3DNoteData = new Anchor3DNoteData
            {
                AnchorPoint = anchorPoint, InsertPoint = insertPoint
            };

            var placeHolderModel = new PlaceholderModel(graphicsModel, anchor3DNoteData, cancellationTokenSource);
            placeHolderModel.Initialize();

            return placeHolderModel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaceholderModel"/> class.
        /// </summary>
        /// <param name="markupType"></param>
        /// <param name="graphicsModel"></param>
        /// <param name="anchor3DNoteData"><see cref="Anchor3DNoteData"/> that represents an <see cref="Anchor3DNoteModel"/>.</param>
        /// <param name="cancellationTokenSource">Data to begin a cancellation process.</param>
        private PlaceholderModel(MarkupType markupType, GraphicsModel graphicsModel, Anchor3DNoteData anchor3DNoteData,
            CancellationTokenSource cancellationTokenSource) : base(
            markupType, graphicsModel, anchor3DNoteData)
        {
            // The "Calculating" label comes from the application resources. TryFindResource
            // returns null when the key is missing, and ToString would then throw.
            Name =
                $"{Application.Current.TryFindResource("Calculating").ToString()}...";
            _cancellationTokenSource = cancellationTokenSource;
        }

        /// <summary>
        /// The only way to build this class is through Create, which always uses
        /// MarkupType.Placeholder.
        /// </summary>
        private PlaceholderModel(GraphicsModel graphicsModel, Anchor3DNoteData anchor3DNoteData,
            CancellationTokenSource cancellationTokenSource)
            : this(MarkupType.Placeholder, graphicsModel, anchor3DNoteData, cancellationTokenSource)
        {
        }
    }
}
