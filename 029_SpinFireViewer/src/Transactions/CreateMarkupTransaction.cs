/*
 * Records the creation of a markup so it can be undone and redone. Both directions set the
 * undo/redo flags on the shared message and republish it on the UI thread through the graphics
 * model's event aggregator. Redo also reattaches the markup to the matching graphics views before
 * publishing. A markup that exists but is invalid is neither reattached nor published.
 */
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Transactions;
using SpinFire.Graphics;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Views;

namespace SpinFire.Viewer.Transactions
{
	public class CreateMarkupTransaction : Transaction
	{
		private readonly GraphicsModel _graphicsModel;
		private readonly MarkupCreatedMessage _markupCreatedMessage;

		public override TransactionType TransactionType => TransactionType.CreateMarkup;
		public MarkupCreatedMessage MarkupCreatedMessage => _markupCreatedMessage;

		public override Transaction Undo()
		{
			// Clearing one flag before setting the other leaves exactly one direction set when
			// subscribers read the message.
			MarkupCreatedMessage.IsRedoing = false;
			MarkupCreatedMessage.IsUndoing = true;
			
			// The pattern matches when MarkupModel is null or IsValid is true, so only a present
			// but invalid markup suppresses the message.
			if (MarkupCreatedMessage.MarkupModel is not { IsValid: false })
			{
				_graphicsModel.Events.PublishOnUIThread(MarkupCreatedMessage);
			}

			return this;
		}

		public override Transaction Redo()
		{
			MarkupCreatedMessage.IsUndoing = false;
			MarkupCreatedMessage.IsRedoing = true;
			
			var markupModel = MarkupCreatedMessage.MarkupModel;

			if (markupModel is not { IsValid: false })
			{
				// The validity pattern lets null through, so it is checked here before views are
				// touched.
				if (markupModel != null)
				{
					foreach (var graphicsView in _graphicsModel.GraphicsViews)
					{
						// User views get the markup only when it lists that view item in
						// UserViews. Every other view gets it only when DrawInNonUserView is set.
						if (graphicsView.ViewItemModel is UserViewItemModel)
						{
							if (markupModel.UserViews.Contains(graphicsView.ViewItemModel))
							{
								markupModel.AddMarkupToView(graphicsView);
							}
						}
						else if (markupModel.MarkupData.DrawInNonUserView)
						{
							markupModel.AddMarkupToView(graphicsView);
						}
					}
				}
				
				// This also runs when the markup is null, so subscribers still receive the redo
				// message.
				_graphicsModel.Events.PublishOnUIThread(MarkupCreatedMessage);
			}
			
			return this;
		}

		public CreateMarkupTransaction(MarkupCreatedMessage markupCreatedMessage, GraphicsModel graphicsModel)
		{
			_graphicsModel = graphicsModel;
			_markupCreatedMessage = markupCreatedMessage;
		}
	}
}
