/*
 * Markup view model: lists user views, holds a nullable checked state, hears image, name,
 * deletion, modification and user-view changes, and deletes the markup.
 */
using System.Collections.Generic;
using SpinFire.Graphics.Models.Views;

namespace SpinFire.Graphics.Interfaces
{
	public interface IMarkupViewModel
	{
		IEnumerable<UserViewItemModel> UserViews { get; }
		bool? IsChecked { get; set; }

		void OnImageIndexChanged();

		void OnNameChanged();

		void OnMarkupDeleted();

		void OnLastModifiedChanged();

		void OnOtherUserViewsChanged();

		void OnRemovedFromView(UserViewItemModel userViewItemModel);

		void DeleteMarkup();
	}
}
