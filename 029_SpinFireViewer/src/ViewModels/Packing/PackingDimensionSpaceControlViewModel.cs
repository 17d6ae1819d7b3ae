/*
 * Runs one packing spacing input whose caption and input colour follow its axis type. The caption
 * comes from application resources keyed by the enum name, theme messages recolour the input, and
 * each change to Value is published as a DimensionPackingMessage.
 */
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Graphics;
using SpinFire.Viewer.Messages;
using System;
using System.Windows;
using System.Windows.Media;

namespace SpinFire.Viewer.ViewModels.Packing
{
	/// <summary>
	/// A view model that manages a single dimension space textbox.
	/// </summary>
	public class PackingDimensionSpaceControlViewModel : DimensionControlViewModel, IHandle<UpdateThemeMessage>
	{
		public new enum PackingDimensionSpaceType
		{
			LeftRight,
			TopBottom,
			FrontBack
		}

        #region Member Variables

        private readonly PackingDimensionSpaceType dimensionSpaceType;

        #endregion

        #region Properties

        /// <summary>
        /// Looks up a resource whose key is the enum name, such as "TopBottom", and appends a
        /// colon. A missing resource yields null, which leaves just ":".
        /// </summary>
        public new string Title => $"{Application.Current.TryFindResource(this.DimensionSpaceType.ToString())}:";

        public PackingDimensionSpaceType DimensionSpaceType => this.dimensionSpaceType;

        #endregion

        #region PropertyChange Methods

        public void Handle(UpdateThemeMessage message)
		{
			// Maps each axis to a theme brush: LeftRight to X, FrontBack to Y and TopBottom to Z.
			// The brush is re-read on every theme message.
			switch (this.DimensionSpaceType)
			{
				case PackingDimensionSpaceType.LeftRight:
					InputBackgroundColor = (SolidColorBrush)Application.Current.TryFindResource("XColorBrush");
					break;
				case PackingDimensionSpaceType.FrontBack:
					InputBackgroundColor = (SolidColorBrush)Application.Current.TryFindResource("YColorBrush");
					break;
				case PackingDimensionSpaceType.TopBottom:
					InputBackgroundColor = (SolidColorBrush)Application.Current.TryFindResource("ZColorBrush");
					break;
			}
		}

		/// <summary>
		/// Title is computed, so bindings see a new caption only when this raises the change.
		/// </summary>
		public void NotifyOfTitleChanged()
		{
			NotifyOfPropertyChange(() => Title);
		}

		public override void NotifyOfPropertyChange(string propertyName = null)
		{
			base.NotifyOfPropertyChange(propertyName);
			// The base notification goes out first. Only a change of Value is published, and the
			// message carries this instance so receivers know which axis changed.
			if (object.Equals(nameof(Value), propertyName))
			{
				_events.PublishOnUIThread(new DimensionPackingMessage(this, Value));
			}
		}

		#region Constructor

		public PackingDimensionSpaceControlViewModel(IEventAggregator events, Graphics3DModel graphics3DModel, Packing3DViewModel packing3DViewModel,
													 PackingDimensionSpaceType type, SolidColorBrush backgroundColor = default(SolidColorBrush))
			: base(events, graphics3DModel, packing3DViewModel, backgroundColor)
		{
			this.dimensionSpaceType = type;
		}

		#endregion
	}

	#endregion
}
