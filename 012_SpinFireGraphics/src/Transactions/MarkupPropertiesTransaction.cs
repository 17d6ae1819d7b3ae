/*
 * Collects pending edits to a markup's properties and applies them all as a single symmetric
 * transaction. Each setter stores a new value and raises its dirty flags only when the value
 * differs from the markup's current one. Apply swaps every dirty property with its pending value,
 * so a second Apply restores the earlier values; this serves as both undo and redo. After the
 * swaps, Apply redraws the text box when a flag that affects it was raised, and updates the views
 * when any property changed.
 */
using System.Windows.Media;
using SpinFire.Common.Models;
using SpinFire.Common.Transactions;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Graphics.Transactions
{
    public class MarkupPropertiesTransaction : SymmetricTransaction
    {
        private readonly MarkupModel m_markupModel;
        /// <summary>
        /// This is the markup cast to DimensionModel, which is null for any other kind of markup;
        /// only the relative coordinate system uses it.
        /// </summary>
        private readonly DimensionModel m_dimensionModel;

        #region Pending values

        /// <summary>
        /// Each field holds the value the next Apply will write; after Apply it holds the value
        /// that was replaced.
        /// </summary>
        private string _newName;
        private FontModel _newNoteFont;
        private Color _newNoteColor;
        private Color _newNoteBackgroundColor;
        private Color _newLineColor;
        private Color _newArrowColor;
        private CoordinateSystemModel _newRelativeCoordinateSystem;
        private string _newDescription;
        private string _newHyperlink;
        private string _newComments;

        #endregion

        #region Dirty flags

        /// <summary>
        /// Nothing in this class clears these flags, so every Apply swaps the same set of
        /// properties.
        /// </summary>
        private bool _nameDirty;
        private bool _titleBoxPropertiesDirty;
        private bool _lineColorDirty;
        private bool _arrowColorDirty;
        private bool _relativeCoordinateSystemDirty;
        private bool _descriptionDirty;
        private bool _hyperlinkDirty;
        private bool _commentsDirty;

        /// <summary>
        /// _viewsDirty is raised by name, title box, coordinate system, description and comments
        /// edits and triggers a text-box redraw; _anyDirty is raised by every edit.
        /// </summary>
        private bool _viewsDirty;
        private bool _anyDirty;

        #endregion

        #region Properties

        /// <summary>
        /// Every property here is write-only, and only the most recent differing value is kept for
        /// Apply.
        /// </summary>
        public string Name
        {
            set
            {
                // the note is changed iff there's a real change
                if (value == m_markupModel.Name)
                {
                    return;
                }

                _newName = value;
                _nameDirty = true;
                _viewsDirty = true;
                _anyDirty = true;
            }
        }

        public Color LineColor
        {
            set
            {
                // Line color, arrow color and hyperlink edits raise only _anyDirty, so they update
                // the views without redrawing the text box.
                if (value == m_markupModel.LineColor)
                {
                    return;
                }

                _newLineColor = value;
                _lineColorDirty = true;
                _anyDirty = true;
            }
        }

        public Color ArrowColor
        {
            set
            {
                if (value == m_markupModel.ArrowColor)
                {
                    return;
                }

                _newArrowColor = value;
                _arrowColorDirty = true;
                _anyDirty = true;
            }
        }

        public CoordinateSystemModel RelativeCoordinateSystem
        {
            set
            {
                // This edit is ignored for markups that are not dimensions. The check uses
                // reference equality, so an equal but distinct coordinate system object counts as
                // a change.
                if (m_dimensionModel == null || ReferenceEquals(value, m_dimensionModel.RelativeCoordinateSystem))
                {
                    return;
                }

                _newRelativeCoordinateSystem = value;
                _relativeCoordinateSystemDirty = true;
                _viewsDirty = true;
                _anyDirty = true;
            }
        }

        public string Description
        {
            set
            {
                // the note is changed iff there's a real change
                if (value == m_markupModel.Description)
                {
                    return;
                }

                _newDescription = value;
                _descriptionDirty = true;
                _viewsDirty = true;
                _anyDirty = true;
            }
        }

        public string Hyperlink
        {
            set
            {
                // the note is changed iff there's a real change
                if (value == m_markupModel.Hyperlink)
                {
                    return;
                }

                _newHyperlink = value;
                _hyperlinkDirty = true;
                _anyDirty = true;
            }
        }

        public string Comments
        {
            set
            {
                // the note is changed iff there's a real change
                if (value == m_markupModel.Comments)
                {
                    return;
                }

                _newComments = value;
                _commentsDirty = true;
                _viewsDirty = true;
                _anyDirty = true;
            }
        }

        #endregion

        #region Complex properties

        /// <summary>
        /// Unlike the setters, this method does not compare against the markup, so it always marks
        /// the title box for swapping, even when the values are unchanged.
        /// </summary>
        public void SetTitleTextFontAndColor(FontModel noteFont, Color noteColor, Color noteBackgroundColor)
        {
            _newNoteFont = noteFont;
            _newNoteColor = noteColor;
            _newNoteBackgroundColor = noteBackgroundColor;

            _titleBoxPropertiesDirty = true;
            _viewsDirty = true;
            _anyDirty = true;
        }

        #endregion


        public override TransactionType TransactionType => TransactionType.MarkupProperties;

        /// <summary>
        /// Apply is its own inverse: each dirty property exchanges its value with the pending
        /// field.
        /// </summary>
        public override Transaction Apply()
        {
            // swap the text
            if (_nameDirty)
            {
                // With the name "A" on the markup and "B" pending, the markup becomes "B" and the
                // pending value becomes "A", ready for undo.
                var text = m_markupModel.Name;
                m_markupModel.Name = _newName;
                _newName = text;
            }

            if (_titleBoxPropertiesDirty)
            {
                // Font, text color and background color share one flag, so all three are always
                // swapped together.
                var font = m_markupModel.NoteFont;
                m_markupModel.NoteFont = _newNoteFont;
                _newNoteFont = font;

                var color = m_markupModel.NoteColor;
                m_markupModel.NoteColor = _newNoteColor;
                _newNoteColor = color;

                var color2 = m_markupModel.NoteBackgroundColor;
                m_markupModel.NoteBackgroundColor = _newNoteBackgroundColor;
                _newNoteBackgroundColor = color2;
            }

            if (_lineColorDirty)
            {
                var color = m_markupModel.LineColor;
                m_markupModel.LineColor = _newLineColor;
                _newLineColor = color;
            }

            if (_arrowColorDirty)
            {
                var color = m_markupModel.ArrowColor;
                m_markupModel.ArrowColor = _newArrowColor;
                _newArrowColor = color;
            }

            if (_relativeCoordinateSystemDirty)
            {
                // This runs only when the flag is set, and the setter raises the flag only when
                // m_dimensionModel is not null.
                var csm = m_dimensionModel.RelativeCoordinateSystem;
                m_dimensionModel.RelativeCoordinateSystem = _newRelativeCoordinateSystem;
                _newRelativeCoordinateSystem = csm;
            }

            if (_descriptionDirty)
            {
                var description = m_markupModel.Description;
                m_markupModel.Description = _newDescription;
                _newDescription = description;
            }

            if (_hyperlinkDirty)
            {
                var description = m_markupModel.Hyperlink;
                m_markupModel.Hyperlink = _newHyperlink;
                _newHyperlink = description;
            }

            if (_commentsDirty)
            {
                var comments = m_markupModel.Comments;
                m_markupModel.Comments = _newComments;
                _newComments = comments;
            }

            // The text box is redrawn before UpdateViews is called.
            if (_viewsDirty)
            {
                m_markupModel.RedrawTextBox();
            }

            if (_anyDirty)
            {
                m_markupModel.UpdateViews();
            }

            return this;
        }

        /// <summary>
        /// No property is dirty at construction, so Apply does nothing until a setter or
        /// SetTitleTextFontAndColor has recorded a change.
        /// </summary>
        public MarkupPropertiesTransaction(MarkupModel markupModel)
        {
            m_markupModel = markupModel;
            m_dimensionModel = m_markupModel as DimensionModel;
        }
    }
}
