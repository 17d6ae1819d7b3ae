/*
 * Runs a sequence of surface picks on the 3D canvas. Each new SelectedSurfaceModel excludes the
 * keys taken from the base class's SelectedAssemblyModels list, and the information message comes
 * from the current surface item.
 */
using Caliburn.Micro;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using System.Linq;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedSequenceOfSurfaceModel : SelectedSequenceOfAssemblyModel
    {
        #region Public Properties

	    public SelectedSurfaceModel SelectedSurfaceModel
	    {
            get { return SelectedSingleItemModel as SelectedSurfaceModel; }
	    }

	    public override string InformationMessageResourceKey { get { return SelectedSurfaceModel.InformationMessageResourceKey; }  }

        #endregion Public Properties
        #region Constructors

        public SelectedSequenceOfSurfaceModel(IEventAggregator events, Interactive3DCanvas interactive3DCanvas, HPS.SegmentKey highlightingSegmentKey)
            : base(events, interactive3DCanvas, highlightingSegmentKey)
        {

        }

        #endregion Constructors
        #region Protected Methods

        protected override SelectedSingleItemModel<Interactive3DCanvas, Interactive3DView> CreateNextItem()
        {
            // The exclusion keys come from SelectedAssemblyModels rather than from a surface list;
            // this file keeps no surface list of its own.
            return new SelectedSurfaceModel(InteractiveCanvas, HighlightingSegmentKey)
            {
                ExcludeFromSelectionKeyList = SelectedAssemblyModels.Select(x => x.SelectedKey).ToArray()
            };
        }

        #endregion Protected Methods
    }
}
