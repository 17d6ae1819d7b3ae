/*
 * Runs a sequence of part picks on the 3D canvas. Each new SelectedPartModel is built with the
 * current SelectionMode and with the keys of the parts already committed as its exclusion list, so
 * one part cannot be picked twice.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Properties;
using SpinFire.UI.Graphics.Views;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedSequenceOfPartModel : SelectedSequenceOfAssemblyModel
    {
        #region Private Members

        private SelectionModeOptionModel.SelectionMode m_SelectionMode;

        #endregion Private Members
        #region Public Properties

	    /// <summary>
	    /// The value is read only in CreateNextItem, so a change affects only items created
	    /// afterwards. The first item is created during base construction, while this field still
	    /// holds its default.
	    /// </summary>
	    public SelectionModeOptionModel.SelectionMode SelectionMode
        {
            get { return m_SelectionMode; }
            set { m_SelectionMode = value; }
        }

        public SelectedPartModel SelectedPartModel
        {
            get { return SelectedSingleItemModel as SelectedPartModel; }
        }

        public List<SelectedPartModel> SelectedPartModels
        {
            get { return SelectedSingleItemModels?.ConvertAll(x => (SelectedPartModel)x); }
        }

	    /// <summary>
	    /// The message key comes from the current part item and changes with it.
	    /// </summary>
	    public override string InformationMessageResourceKey { get { return SelectedPartModel.InformationMessageResourceKey; }  }

        #endregion Public Properties
        #region Constructors

        public SelectedSequenceOfPartModel(IEventAggregator events, Interactive3DCanvas interactive3DCanvas, SegmentKey highlightingSegmentKey)
            : base(events, interactive3DCanvas, highlightingSegmentKey)
        {
            
        }

        #endregion Constructors
        #region Protected Methods

        protected override SelectedSingleItemModel<Interactive3DCanvas, Interactive3DView> CreateNextItem()
        {
            // When the previous part has been committed, SelectedPartModels already contains it,
            // so its key is excluded from the new item.
            return new SelectedPartModel(InteractiveCanvas, HighlightingSegmentKey, SelectionMode)
            {
                ExcludeFromSelectionKeyList = SelectedPartModels.ConvertAll(x => x.SelectedKey).ToArray()
            };
        }

        #endregion Protected Methods
    }
}
