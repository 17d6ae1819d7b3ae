/*
 * Annotation item view model: adds or removes child annotation models and refreshes checked and
 * highlighted state.
 */
using SpinFire.Graphics.Models.Annotations;

namespace SpinFire.Graphics.Interfaces
{
	public interface IAnnotationItemViewModel
	{
		void AddChildItem(AnnotationItemModel annotationItemModel);

		void RemoveChildItem(AnnotationItemModel annotationItemModel);

		void NotifyOfIsCheckedChanged();

		void NotifyOfIsHighlightedChanged();

		void UpdateIsChecked();
	}
}
