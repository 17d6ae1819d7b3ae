/*
 * Base for root assembly nodes that lazily creates and caches a borders subsegment, a pmi
 * subsegment and a random PMI segment id. Every style on the borders subsegment is unset when it
 * is first cached. On component reload the two segment keys are dropped so they are fetched again
 * from the new segment, while the PMI id is kept. GetBorderConditionalExpression scans the named
 * styles of each borders subsegment for a condition that matches a border name.
 */
using HPS;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Views;
using System;

namespace SpinFire.Graphics.Models.Assembly
{
    public abstract class RootItemModel : AssemblyBranchItemModel
    {
        private SegmentKey bordersSegmentKey;
        private SegmentKey _pmiSegmentKey;
        private string _pmiSegmentId;

        private CADViewPartGroupModel _cadViewPartGroupModel;

        public CADViewPartGroupModel CADViewPartGroupModel
        {
            get => _cadViewPartGroupModel;
            set => _cadViewPartGroupModel = value;
        }

        public SegmentKey BordersSegmentKey
        {
            get
            {
                if (this.bordersSegmentKey == null)
                {
                    // UnsetEverything runs whenever the key is cached here, which happens again
                    // after a reload clears the field.
                    this.bordersSegmentKey = this.SegmentKey.Subsegment("borders");
                    this.bordersSegmentKey.GetStyleControl().UnsetEverything();
                }
                return this.bordersSegmentKey;
            }
        }

        public SegmentKey PMISegmentKey
        {
            get
            {
                return _pmiSegmentKey ?? (_pmiSegmentKey = this.SegmentKey.Subsegment("pmi"));
            }
        }

        public string PMISegmentId
        {
            get
            {
                // Generated once per instance and not cleared on reload.
                return _pmiSegmentId ?? (_pmiSegmentId = Guid.NewGuid().ToString());
            }
        }

        protected override void OnComponentReloaded()
        {
            bordersSegmentKey = null;

            _pmiSegmentKey = null;

            base.OnComponentReloaded();
        }

        public ConditionalExpression GetBorderConditionalExpression(string borderOriginalName)
        {
            // Example: for border name X, returns the first conditional named style in any borders
            // subsegment whose condition matches [X], passed through
            // ChangeConditionValuesOnUnique; otherwise returns null.
            var cntBordersSubsegments = this.BordersSegmentKey.ShowSubsegments(out var bordersSubsegments);
            if (cntBordersSubsegments != 0u)
            {
                foreach (var subsegmentKey in bordersSubsegments)
                {
                    if (subsegmentKey.GetStyleControl().ShowAllNamed(out var bordersStyles, out var bordersConditionalExpressions))
                    {
                        for (var i = 0; i < bordersStyles.Length; i++)
                        {
                            if (bordersConditionalExpressions[i] != null && bordersConditionalExpressions[i].Type() != 0 &&
                                MatchCondition(bordersConditionalExpressions[i], new[] { borderOriginalName }))
                            {
                                return CADModelItemModel.ChangeConditionValuesOnUnique(bordersConditionalExpressions[i] );                                
                            }
                        }
                    }
                }
            }

            return null;
        }

        protected RootItemModel(AssemblyItemType type, Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, string name, Component component, AssemblyBranchItemModel parent)
            : base(type, graphics3DModel, cadModelItemModel, name, component, parent)
        {
        }

        protected RootItemModel(CADModelItemModel cadModelItemModel, RootItemModel rootItemModel, AssemblyBranchItemModel parent) :
            base(cadModelItemModel, rootItemModel, parent)
        {
            // The copy shares the source's borders segment key, and reading it creates it on the
            // source if it did not exist yet.
            bordersSegmentKey = rootItemModel.BordersSegmentKey;
        }
    }
}
