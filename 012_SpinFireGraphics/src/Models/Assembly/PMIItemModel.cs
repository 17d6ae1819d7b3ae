/*
 * Represents a PMI entry in the assembly tree; a named style whose conditional expressions act as
 * capture conditions decides in which views it is shown. The first instance created for an Id
 * collects the conditions attached to that style and registers itself in the CAD model's
 * OriginalPMIItemModelsById. Later instances with the same Id reuse the first instance's condition
 * array. Both constructors register the item with its owning subassembly root and exclude it from
 * tree utilities processing. FixVisibility, which runs again on component reload, re-pushes the
 * named style and then updates PMI visibility, while highlighting goes through
 * Graphics3DModel.SetPMIHighlight.
 */
using HPS;
using SpinFire.Graphics.Models.Annotations;
using SpinFire.Graphics.Models.Views;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SpinFire.Graphics.Models.Assembly
{
    public class PMIItemModel : AssemblyItemModel
    {
        #region constants

        /// <summary>
        /// Name of the view attribute style that will chage the visibilty according to view
        /// </summary>
        public const string ViewAttributeShowPMIStyleName = "sprk_view_attribute_show_pmi";

        #endregion

        #region private fields

        private readonly CADSubAssemblyRootItemModel _assemblyItemModel;

        private AnnotationItemModel _annotationPMIItemModel;

        /// <summary>
        /// Null means no capture condition applies, which MatchCaptureConditions treats as a match.
        /// </summary>
        private ConditionalExpression[] _captureConditionalExpressions;

        #endregion

        /// <summary>The items this PMI is connected to (each keeps the PMI among its connected PMIs).</summary>
        public List<AssemblyItemModel> PMISubitemModels { get; set; }

        #region public properties

        /// <summary>
        /// Get the owner's assembly item model
        /// </summary>
        public CADSubAssemblyRootItemModel AssemblyItemModel => _assemblyItemModel;

        /// <summary>
        /// Annotation Item Model of the PMI Item model
        /// </summary>
        public AnnotationItemModel AnnotationPMIItemModel
        {
            get => _annotationPMIItemModel;
            set => _annotationPMIItemModel = value;
        }

        /// <summary>
        /// Gets the Conditional Expression associated with the View
        /// </summary>
        public ConditionalExpression[] CaptureConditionalExpressions
        {
            get => _captureConditionalExpressions;
            private set => _captureConditionalExpressions = value;
        }

        #endregion

        #region public methods
        protected override AnnotationItemModel GetAnnotationItemModel()
        {
            return AnnotationPMIItemModel;
        }

        /// <summary>
        /// returns true if no capture condition is set up or if one condition matches the values given  
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public bool MatchCaptureConditions(string[] values)
        {
            // Example: with conditions [A, B] and values that satisfy only B the result is true.
            // An empty, non-null array gives false because Any finds nothing.
            return CaptureConditionalExpressions == null || CaptureConditionalExpressions.Any(a => MatchCondition(a, values));
        }

        #endregion

        #region virtual implementation

        public override void FixVisibility()
        {
            var styleControl = SegmentKey.GetStyleControl();
            // Only the style names are used here; the conditional expressions are read but not
            // looked at.
            styleControl.ShowAllNamed(out var styles, out var conditionalExpressions);

            foreach (var styleName in styles)
            {
                if (styleName == ViewAttributeShowPMIStyleName)
                {
                    // For an item outside a subassembly the style is flushed and then pushed again
                    // without a condition. Inside a subassembly the push just adds another entry.
                    if (!AssemblyItemModel.IsSubassembly)
                        styleControl.Flush(styleName);

                    styleControl.PushNamed(styleName);
                }
            }

            UpdatePMIVisibility();
        }

        protected internal override AssemblyItemModel CreateCopy(AssemblyBranchItemModel newParent)
        {
            return new PMIItemModel(newParent.CADModelItemModel, AssemblyItemModel, this, newParent);
        }

        protected override void OnComponentReloaded()
        {
            FixVisibility();
            (AnnotationPMIItemModel as Annotations.PMIItemModel)?.OnComponentReloaded(true);

            base.OnComponentReloaded();
        }

        public override void SetHighlightForAnnotationStyle(bool enable)
        {
            // The requested state is always stored, but the graphics call and the IsHighlighted
            // update happen only when the state actually changes.
            _isHighlightedForAnnotation = enable;

            if (IsHighlighted != _isHighlightedForAnnotation)
            {
                Graphics3DModel.SetPMIHighlight(Key, _isHighlightedForAnnotation);
                IsHighlighted = _isHighlightedForAnnotation;
            }
        }

        #endregion

        #region CTOR

        protected PMIItemModel(CADModelItemModel cadModelItemModel, CADSubAssemblyRootItemModel assemblyItemModel, PMIItemModel pmiItemModel, AssemblyBranchItemModel parent) :
            base(cadModelItemModel, pmiItemModel, parent)
        {
            _assemblyItemModel = assemblyItemModel;
            // ToArray gives the copy its own array; a null source leaves the copy with no
            // conditions, so it matches every view.
            CaptureConditionalExpressions = pmiItemModel.CaptureConditionalExpressions?.ToArray();
            ExcludeFromTreeUtilitiesProcessing = true;
            assemblyItemModel.AddPMIItemModel(this);
        }

        public PMIItemModel(Graphics3DModel graphics3DModel, CADModelItemModel cadModelItemModel, CADSubAssemblyRootItemModel assemblyItemModel, string name, Component component, AssemblyBranchItemModel parent) :
            base(AssemblyItemType.PMI, graphics3DModel, cadModelItemModel, name, component, parent)
        {
            _assemblyItemModel = assemblyItemModel;
            ExcludeFromTreeUtilitiesProcessing = true;
            assemblyItemModel.AddPMIItemModel(this);

            // A PMI whose Id was seen before shares the first instance's condition array and skips
            // the style rewrite below.
            if (cadModelItemModel.OriginalPMIItemModelsById.TryGetValue(Id, out var foundPMIItemModel))
            {
                this.CaptureConditionalExpressions = foundPMIItemModel.CaptureConditionalExpressions;
            }
            else
            {
                // Registered before the scan, so this instance becomes the source for every later
                // PMI with the same Id.
                cadModelItemModel.OriginalPMIItemModelsById.Add(Id, this);

                var styleControl = SegmentKey.GetStyleControl();

                styleControl.ShowAllNamed(out var styles, out var conditionalExpressions);

                var conditionalExpressionsList= new List<ConditionalExpression>();

                for (var i = 0; i < styles.Length; i++)
            {
                var styleName = styles[i];
                // styles and conditionalExpressions are parallel arrays from ShowAllNamed, so
                // index i pairs a style with its condition.
                var conditionalExpression = conditionalExpressions[i];

                if (styleName == ViewAttributeShowPMIStyleName)
                    {
                        // Only a non-null expression of non-zero type becomes a capture condition,
                        // after ChangeConditionValuesOnUnique rewrites its values.
                        if (conditionalExpression != null && conditionalExpression.Type() != 0)
                        {
                            conditionalExpressionsList.Add(cadModelItemModel.ChangeConditionValuesOnUnique(conditionalExpression));
                        }
                        if (!AssemblyItemModel.IsSubassembly)
                            styleControl.Flush(styleName);

                    styleControl.PushNamed(styleName);
                }
                }

                // With nothing collected the property stays null, which means the PMI matches
                // every set of values.
                if(conditionalExpressionsList.Count != 0)
                    this.CaptureConditionalExpressions = conditionalExpressionsList.ToArray();
            }
        }

        #endregion
    }
}
