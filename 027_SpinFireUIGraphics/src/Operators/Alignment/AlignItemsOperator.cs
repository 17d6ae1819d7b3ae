/*
 * Moves and rotates the assembly items in Items so that points picked on them line up with picked
 * target points. Picks alternate: an even-numbered pick marks a point on the items, and the next
 * odd pick marks where that point should go. BeforeActivateNextSelectedItem passes each picked
 * point to TransformElementsByPointAlignType, which translates on the first pair and rotates on
 * later pairs. ByThreePoints uses six vertex picks, while ByArcAndPoint uses two arcs and then two
 * vertices; changing AlignType swaps the models in SelectedItems and restarts the picks. Each
 * transform is applied at once and collected in one aggregate transaction, which Activate opens
 * and Deactivate pushes to the model.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Transactions;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Alignment.Options;
using SpinFire.UI.Graphics.Operators.Markups;
using SpinFire.Visualize.Utilities;
using HPS;

namespace SpinFire.UI.Graphics.Operators.Alignment
{
    public partial class AlignItemsOperator : MarkupOperator<Canvases.Interactive3DCanvas, Views.Interactive3DView>
    {
        /// <summary>
        /// Alpha set on every item in Items while the operator is active; Deactivate flushes it
        /// again.
        /// </summary>
        private const float AlphaTransparency = 0.2f;

        /// <summary>
        /// Six vertex pick models in pick order: item point, target, item point, target, item
        /// point, target.
        /// </summary>
        private readonly SelectedItemModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>[] _visibleSelectedItemsByThreePointsAlignType;
        /// <summary>
        /// Pick models for ByArcAndPoint: arc, matching arc, off-axis vertex, matching vertex. The
        /// two trailing nulls give it the same length as the three-point array, so copying it into
        /// SelectedItems also clears slots 4 and 5.
        /// </summary>
        private readonly SelectedItemModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>[] _visibleSelectedItemsByCircularMotionAlignType;

        /// <summary>
        /// Zero-based index of the pick being processed: even values are item points and odd values
        /// are their targets. It is reset to 0 by Activate and by a mode change.
        /// </summary>
        private int _selectedItemCounter;
        /// <summary>
        /// Overwritten with every pick at the end of TransformElementsByPointAlignType. After a
        /// target pick it therefore holds that target, which is where the translation has just
        /// moved the matching item point.
        /// </summary>
        private Point _vertex1OfModel1;
        /// <summary>
        /// End of the rotation chord that starts at _vertex1ToAlignWith. It is the second target in
        /// ByThreePoints, or the pivot plus the matching arc's Point1 in ByArcAndPoint.
        /// </summary>
        private Point _vertex2OfModel1;
        private Point _vertex3OfModel1;
        /// <summary>
        /// First target; after the translation it is the fixed pivot that every later rotation
        /// passes through.
        /// </summary>
        private Point _vertex1ToAlignWith;
        private AlignType _alignType = AlignType.ByThreePoints;
        /// <summary>
        /// Created in Activate; AddTransformTransaction needs it, so transforms are only applied
        /// while the operator is active.
        /// </summary>
        private AggregateGraphicsTransaction _aggregateTranslateTransaction;

        public List<AssemblyItemModel> Items { set; get; }

        public AlignType AlignType
        {
            set
            {
                // Returning early on the same value keeps picks in progress.
                if (value == _alignType) return;
                _alignType = value;
                // Clears highlights of the outgoing models while SelectedItems still holds them.
                OnVisibilityChanged();
                var visibleSelectedItems = _alignType == AlignType.ByThreePoints
                    ? _visibleSelectedItemsByThreePointsAlignType
                    : _visibleSelectedItemsByCircularMotionAlignType;
                // Fills all six base slots; in ByArcAndPoint slots 4 and 5 become null.
                Array.Copy(visibleSelectedItems, SelectedItems, visibleSelectedItems.Length);
                _selectedItemCounter = 0;
                Reset();
                InteractiveCanvas.Graphics3DModel.UpdateCanvas();
            }
            get => _alignType;
        }

        private void AddTransformTransaction(HPS.MatrixKit matrixKit)
        {
            matrixKit.ShowElements(out float[] elements);

            var helixTransaction = new TransformItemsTransaction(Items, elements);

            // Applied right away so later picks are made on the moved items; the aggregate then
            // commits all steps together.
            helixTransaction.ApplyTransform();
            _aggregateTranslateTransaction.Push(helixTransaction);
        }

        private MatrixKit CaclucaldeTranslationMatrixByThreePointsAlignment()
        {
            // Example: item point (1,0,0) and target (4,2,0) give the translation (3,2,0), which
            // puts the item point on the target.
            var translation = _vertex1ToAlignWith - _vertex1OfModel1;
            var pointsMatrix = new MatrixKit();
            pointsMatrix.Translate(translation.x, translation.y, translation.z);
            return pointsMatrix;
        }

        /// <summary>
        /// Rotation about the chord from the pivot to _vertex2OfModel1 that turns the latest item
        /// point, _vertex1OfModel1, toward the target _vertex3OfModel1.
        /// </summary>
        private MatrixKit CalculateRotationMatrixByThreePointsAlignment()
        {
            var chordVector = (_vertex2OfModel1 - _vertex1ToAlignWith).Normalize();
            // Crossing each offset with the unit chord gives vectors perpendicular to the chord.
            // Their cross product therefore lies along the chord, and the angle between them is
            // the turn about it.
            var vector1 = (_vertex1OfModel1 - _vertex1ToAlignWith).Cross(chordVector);
            var vector2 = (_vertex3OfModel1 - _vertex1ToAlignWith).Cross(chordVector);
            var rotationAxis = vector1.Cross(vector2).Normalize();
            // Converted to degrees, the unit that RotateOffAxis also receives in FlipAxis (180).
            var angleBetweenVectors = Math3DUtilities.AngleBetweenVectors(vector1, vector2) * (180.0 / Math.PI);

            // A point on the chord line gives a zero cross product and so a zero axis. In that
            // case, and when the angle is zero, MatrixKit.GetDefault() is used instead.
            return rotationAxis != Vector.Zero() && !Math3DUtilities.Equal(angleBetweenVectors, 0)
                ? Math3DUtilities.RotateOffAxis(rotationAxis, _vertex1ToAlignWith, (float)angleBetweenVectors)
                : MatrixKit.GetDefault();
        }

        private void TransformElementsByPointAlignType(Point mousePoint)
        {
            if (AlignType == AlignType.ByThreePoints)
            {
                // Even counters have no case and only record the item point below. Case 1
                // translates, case 3 rotates onto the second target, and case 5 turns about the
                // chord.
                switch (_selectedItemCounter)
                {
                    case 1:
                        _vertex1ToAlignWith = mousePoint;
                        AddTransformTransaction(CaclucaldeTranslationMatrixByThreePointsAlignment());
                        break;

                    case 3:
                        _vertex2OfModel1 = mousePoint;
                        AddTransformTransaction(CalculateRotationMatrixOffAxis());
                        break;

                    case 5:
                        _vertex3OfModel1 = mousePoint;
                        AddTransformTransaction(CalculateRotationMatrixByThreePointsAlignment());
                        break;
                }
            }
            else
            {
                switch (_selectedItemCounter)
                {
                    case 1:
                        _vertex1ToAlignWith = mousePoint;
                        AddTransformTransaction(CaclucaldeTranslationMatrixByThreePointsAlignment());
                        // The casts rely on slots 0 and 1 holding the chord models built in the
                        // constructor.
                        var chordPoint1 = (_visibleSelectedItemsByCircularMotionAlignType[0] as SelectedChordModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>);
                        var chordPoint2 = (_visibleSelectedItemsByCircularMotionAlignType[1] as SelectedChordModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>);

                        // After translating, the chord ends come from the pivot plus each arc
                        // model's Point1.
                        _vertex1OfModel1 = _vertex1ToAlignWith + chordPoint1.Point1;
                        _vertex2OfModel1 = _vertex1ToAlignWith + chordPoint2.Point1;

                        AddTransformTransaction(CalculateRotationMatrixOffAxis());
                        break;

                    case 3:
                        // Reuses the three-point rotation, with _vertex2OfModel1 from case 1 as
                        // the chord end.
                        _vertex3OfModel1 = mousePoint;
                        AddTransformTransaction(CalculateRotationMatrixByThreePointsAlignment());
                        break;
                }
            }

            // Runs for every pick, so an even pick is stored here for the next target pick.
            _vertex1OfModel1 = mousePoint;
            UpdateGraphicsViews();
        }

        private void SetTransparencyVisibiltyForAssemblItemModel(bool isTransparent)
        {
            var graphics3DModel = InteractiveCanvas.Graphics3DModel;
            // Returns when no 3D model is attached, leaving nothing to style.
            if (graphics3DModel == null) return;
            if (isTransparent)
            {
                Items.ForEach(a =>  graphics3DModel.SetAlphaForAssemblyItem(a, AlphaTransparency));
            }
            else
            {
                Items.ForEach(a => graphics3DModel.FlushTemporaryStyleForAssemblyItem(a));
            }
            graphics3DModel.UpdateCanvas();
        }

        private void OnVisibilityChanged()
        {
            // The null-conditional is needed because slots 4 and 5 are null in ByArcAndPoint mode.
            Array.ForEach(SelectedItems, s => s?.ResetGraphicItems());
        }

        protected override SelectedItemModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>[] GetSelectedItems()
        {
            // The base receives a copy, so the AlignType setter's Array.Copy into SelectedItems
            // never overwrites the three-point models.
            var visibleSelectedItems = new SelectedItemModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>[_visibleSelectedItemsByThreePointsAlignType.Length];
            Array.Copy(_visibleSelectedItemsByThreePointsAlignType, visibleSelectedItems, _visibleSelectedItemsByThreePointsAlignType.Length);
            return visibleSelectedItems;
        }

        protected override void BeforeActivateNextSelectedItem()
        {
            if (SelectedItem is SelectedVertexModel<Canvases.Interactive3DCanvas, Views.Interactive3DView> selectedVertexModel)
                TransformElementsByPointAlignType(selectedVertexModel.Point);
            else if (SelectedItem is SelectedChordModel<Canvases.Interactive3DCanvas, Views.Interactive3DView> selectedChordModel)
            {
                // Prefers the world-coordinate arc point, then PointOnArc, and falls back to the
                // origin.
                var mousePoint = selectedChordModel.WorldCoordinatesPointOnArc?.ToPoint() ?? 
                                 selectedChordModel.PointOnArc?.ToPoint() ?? Point.Origin();
                TransformElementsByPointAlignType(mousePoint);
            }
            // Incremented after the transform, so TransformElementsByPointAlignType sees the
            // zero-based index of this pick.
            _selectedItemCounter++;

            // Rebuilding Options and publishing the message lets the panel re-read
            // FlipAxisEnabled, which is true only at counter 2.
            if (AlignType == AlignType.ByArcAndPoint && _selectedItemCounter > 1)
            {
                Options = new AlignItemsOperatorOptions(this);
                InteractiveCanvas.Graphics3DModel.Events.PublishOnUIThread(new UpdateMeasurementInformationPanelOptionsMessage());
            }

            // An even count means an item/target pair is complete, so the pick highlights are
            // cleared.
            if (_selectedItemCounter % 2 == 0)
            {
                OnVisibilityChanged();
            }
        }

        protected override Dictionary<SelectedItemModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>, string> GetInformationMessageKeysBySelectedItemModel()
        {
            // Keyed by model instance. The null slots of the arc array are left out because a null
            // key would throw.
            return new Dictionary<SelectedItemModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>, string>
            {
                {_visibleSelectedItemsByThreePointsAlignType[0], "PickStartPointOfAlignment"},
                {_visibleSelectedItemsByThreePointsAlignType[1], "PickPointToAlignWith"},
                {_visibleSelectedItemsByThreePointsAlignType[2], "PickSecondPointOfAlignment"},
                {_visibleSelectedItemsByThreePointsAlignType[3], "PickSecondPointToAlignWith"},
                {_visibleSelectedItemsByThreePointsAlignType[4], "PickThirdPointOfAlignment"},
                {_visibleSelectedItemsByThreePointsAlignType[5], "PickThirdPointToAlignWith"},

                {_visibleSelectedItemsByCircularMotionAlignType[0], "PickStartArcOfAlignment"},
                {_visibleSelectedItemsByCircularMotionAlignType[1], "PickMatchingArc" },
                {_visibleSelectedItemsByCircularMotionAlignType[2], "PickOffAxisPoint" },
                {_visibleSelectedItemsByCircularMotionAlignType[3], "PickMatchingOffAxisPoint" }
            };
        }

        protected override void Activate()
        {
            base.Activate();
            SetTransparencyVisibiltyForAssemblItemModel(true);
            _selectedItemCounter = 0;

            _aggregateTranslateTransaction = new AggregateGraphicsTransaction(InteractiveCanvas.Graphics3DModel, SpinFire.Common.Transactions.TransactionType.ChangeTransform);
        }

        protected override void Deactivate()
        {
            // Pushes only when Close returns true; a transaction that was never created counts as
            // false.
            if (_aggregateTranslateTransaction?.Close() ?? false)
                InteractiveCanvas.Graphics3DModel.Push(_aggregateTranslateTransaction);
            // Clearing highlights and style before base.Deactivate reverses the order used in
            // Activate.
            OnVisibilityChanged();
            SetTransparencyVisibiltyForAssemblItemModel(false);
            base.Deactivate();
        }

        public override bool IsUsedForMeasurement => false;

        /// <summary>
        /// True only in arc mode, after both arcs are picked and before the off-axis vertex.
        /// </summary>
        public bool FlipAxisEnabled => AlignType == AlignType.ByArcAndPoint && _selectedItemCounter == 2;

        public void FlipAxis()
        {
            var rotationAxis = (_vertex2OfModel1 - _vertex1ToAlignWith).Normalize();
            // Crossing with the world axis the chord is less aligned with keeps the result away
            // from zero. Example: (0,1,0) has |x| < |y| and is crossed with X, while (1,0,0) is
            // crossed with Y.
            var vector = rotationAxis.Cross(Math.Abs(rotationAxis.x) < Math.Abs(rotationAxis.y)
                ? Vector.XAxis() : Vector.YAxis());
            vector.Normalize();
            // A half turn about that perpendicular through the pivot reverses the chord direction;
            // it is recorded like any other step.
            AddTransformTransaction(Math3DUtilities.RotateOffAxis(vector, _vertex1ToAlignWith, 180));
            InteractiveCanvas.Graphics3DModel.RefreshUpdateCanvas();
        }

        public AlignItemsOperator(IEventAggregator events, Canvases.Interactive3DCanvas interactive3DCanvas) : base(events, interactiveCanvas: interactive3DCanvas)
        {
            _visibleSelectedItemsByThreePointsAlignType = new SelectedItemModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>[6]
            {
                new SelectedVertexModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>(interactive3DCanvas,
                    HighlightingSegmentKey, true),
                new SelectedVertexModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>(interactive3DCanvas,
                    HighlightingSegmentKey, true),
                new SelectedVertexModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>(interactive3DCanvas,
                    HighlightingSegmentKey, true),
                new SelectedVertexModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>(interactive3DCanvas,
                    HighlightingSegmentKey, true),
                new SelectedVertexModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>(interactive3DCanvas,
                    HighlightingSegmentKey, true),
                new SelectedVertexModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>(interactive3DCanvas,
                    HighlightingSegmentKey, true)
            };

            _visibleSelectedItemsByCircularMotionAlignType = new SelectedItemModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>[6]
            {
                new SelectedChordModel<Canvases.Interactive3DCanvas,Views.Interactive3DView>(interactive3DCanvas, HighlightingSegmentKey),
                new SelectedChordModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>(interactive3DCanvas, HighlightingSegmentKey),
                new SelectedVertexModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>(interactive3DCanvas,
                    HighlightingSegmentKey, true),
                new SelectedVertexModel<Canvases.Interactive3DCanvas, Views.Interactive3DView>(interactive3DCanvas,
                    HighlightingSegmentKey, true),
                null,
                null
            };

            MeasurementDisplayNameResourceKey = "AlignItems";
            // BeforeActivateNextSelectedItem replaces this object in arc mode.
            Options = new AlignItemsOperatorOptions(this);
        }

    }
}
