/*
 * Base class for one graphic part of a markup. It owns a child segment of the markup segment and
 * keeps highlight and visibility flags whose setters call overridable hooks only on a change. It
 * moves the segment through its modelling matrix under optional axis or line locks.
 * MarkupGraphicsModel drives lists of these items, passing down visibility (optionally remapped by
 * CalculateVisibility), highlighting, depth, moves, view-size changes and disposal. Subclasses
 * draw into MarkupItemSegment and override the empty hooks they need.
 */
namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class MarkupGraphicItemModel
    {
        /// <summary>
        /// Maps the whole markup's visibility to this item's; MarkupGraphicsModel.SetVisible uses
        /// its result, or the markup's flag when the delegate is null.
        /// </summary>
        public delegate bool CalculateVisibilityDelegate(bool markupIsVisible);


        private bool _isHighlighted;
        private bool _isHighlightedForDragging;
        private bool _isVisible;
        private bool _lockX;
        private bool _lockY;
        private bool _lockZ;
        private bool _lockToVector;
        /// <summary>
        /// Points of the line that LockToVector constrains moves to; index 0 is the reference point
        /// for the projection in Translate.
        /// </summary>
        private HPS.Point[] _arc1PerpendicularLine;
        private HPS.SegmentKey _markupItemSegment;
        private CalculateVisibilityDelegate _calculateVisibility;


        public bool LockX
        {
            get { return this._lockX; }
            set { this._lockX = value; }
        }


        public bool LockY
        {
            get { return this._lockY; }
            set { this._lockY = value; }
        }


        public bool LockZ
        {
            get { return this._lockZ; }
            set { this._lockZ = value; }
        }
        
        
        /// <summary>
        /// When true, Translate ignores LockX, LockY and LockZ and keeps only the part of a move
        /// along Arc1PerpendicularLine.
        /// </summary>
        public bool LockToVector
        {
            get { return this._lockToVector; }
            set { this._lockToVector = value; }
        }


        public HPS.Point[] Arc1PerpendicularLine
        {
            get { return this._arc1PerpendicularLine; }
            set { this._arc1PerpendicularLine = value; }
        }
        
        
        public HPS.SegmentKey MarkupItemSegment
        {
            get { return this._markupItemSegment; }
            private set { this._markupItemSegment = value; }
        }

        public bool IsHighlighted
        {
            get { return this._isHighlighted; }
            set
            {
                if (this._isHighlighted != value)
                {
                    this._isHighlighted = value;

                    if (value)
                    {
                        this.Highlight();
                    }
                    else
                    {
                        this.Unhighlight();
                    }
                }

            }
        }


        public bool IsHighlightedForDragging
        {
            get { return this._isHighlightedForDragging; }
            set
            {
                if (this._isHighlightedForDragging != value)
                {
                    this._isHighlightedForDragging = value;

                    if (value)
                    {
                        this.HighlightForDragging();
                    }
                    else
                    {
                        this.UnhighlightForDragging();
                    }
                }

            }
        }
        
        public bool IsVisible
        {
            get { return this._isVisible; }
            set
            {
                if (this._isVisible != value)
                {
                    this._isVisible = value;
                    this.SetVisible(value);
                }
            }
        }


        public CalculateVisibilityDelegate CalculateVisibility
        {
            get { return this._calculateVisibility; }
            set { this._calculateVisibility = value; }
        }

        
        /// <summary>
        /// Deletes and disposes a key, then clears the caller's variable through ref; a null key is
        /// left alone, so repeated calls are harmless.
        /// </summary>
        protected static void DisposeKeySafely<TKey>(ref TKey key)
            where TKey : HPS.Key
        {
            if (key != null)
            {
                key.Delete();
                key.Dispose();
                key = default(TKey);
            }
        }


        protected virtual void Highlight()
        {}


        protected virtual void Unhighlight()
        {}
        
        
        protected virtual void HighlightForDragging()
        {
            
        }
        
        
        protected virtual void UnhighlightForDragging()
        {
            
        }


        protected virtual void SetVisible(bool isVisible)
        {
            if (isVisible)
            {
                // Showing turns on lines, edges, faces and text but keeps cutting sections off;
                // hiding switches everything off.
                this.MarkupItemSegment.GetVisibilityControl().SetLines(true).SetEdges(true).SetFaces(true).SetText(true).SetCuttingSections(false);
            }
            else
            {
                this.MarkupItemSegment.GetVisibilityControl().SetEverything(false);
            }    
        }


        public void SetSelectability(HPS.Selectability.Value value)
        {
            this.MarkupItemSegment.GetSelectabilityControl().SetEverything(value);    
        }


        public virtual void SetDepthRange()
        {
        }


        public virtual void UnsetDepthRange()
        {
        }


        public void Translate(HPS.Vector translationVector)
        {
            Translate(translationVector.x,
                      translationVector.y,
                      translationVector.z);
        }


        /// <summary>
        /// With LockToVector set, the move is projected onto Arc1PerpendicularLine; otherwise
        /// locked axes are zeroed. For a line along X, a move of (3,4,0) becomes (3,0,0), and with
        /// only LockY set, a move of (1,2,3) becomes (1,0,3).
        /// </summary>
        public virtual void Translate(float deltaX, float deltaY, float deltaZ)
        {
            if (LockToVector)
            {
                HPS.Vector translationVector = new HPS.Vector(deltaX,
                                                              deltaY,
                                                              deltaZ);
                HPS.Point projectedPoint;
                Utilities.Math3DUtilities.PointToClosestLine(Arc1PerpendicularLine[0] + translationVector,
                                       Arc1PerpendicularLine,
                                       out projectedPoint);
                HPS.Vector diff = new HPS.Vector(projectedPoint - Arc1PerpendicularLine[0]);
                deltaX = diff.x;
                deltaY = diff.y;
                deltaZ = diff.z;
            }
            else
            {
                deltaX = !LockX ? deltaX : 0;
                deltaY = !LockY ? deltaY : 0;
                deltaZ = !LockZ ? deltaZ : 0;
            }

            // Modelling-matrix translations accumulate, so each call moves the segment further
            // from where earlier calls left it.
            this.MarkupItemSegment.GetModellingMatrixControl()
                .Translate(deltaX, deltaY, deltaZ);
        }

        
        public virtual void ViewSizeChanged(GraphicsView graphicsView)
        {
        }


        public virtual void Dispose()
        {
            // The null check and the reset make a second Dispose a no-op.
            if (this.MarkupItemSegment != null)
            {
                this.MarkupItemSegment.Delete();
                this.MarkupItemSegment.Dispose();
                this.MarkupItemSegment = null;
            }
        }


        public MarkupGraphicItemModel(HPS.SegmentKey markupSegment)
        {
            // Each item gets its own child segment, so deleting it in Dispose removes only this
            // item's geometry; items start visible and unhighlighted, and all locks start off.
            this.MarkupItemSegment         = markupSegment.Subsegment();
            this._isHighlighted          = false;
            this._isHighlightedForDragging = false;
            this._isVisible              = true;
        }
    }
}
