using System.Collections.Generic;

namespace SpinFire.IO.Models.ShortcutToolBar
{
    /// <summary>
    /// Represents the model for shortcut toolbar, including its type, visibility on load, and buttons.
    /// </summary>
    public class ShortcutToolBarModel
    {
        /// <summary>
        /// Specifies the type of the shortcut toolBar.
        /// </summary>
        public enum ShortcutToolBarType
        {
            /// <summary>
            /// The shortcut toolBar is for 3D view.
            /// </summary>
            ShortcutToolBar3D,

            /// <summary>
            /// The shortcut toolBar is for 2D view.
            /// </summary>
            ShortcutToolBar2D,

            Viewer3D = ShortcutToolBar3D,
            Viewer2D = ShortcutToolBar2D,
            Graphics,
            StandardUserWorkspace,
            NestingWorkspace
        }

        private bool _ShowOnLoad;
        private ShortcutToolBarType _Type;
        /// <summary>
        /// Readonly and exposed without a setter, so callers change the contents but never replace
        /// the list; it is never null.
        /// </summary>
        private readonly List<string> _buttonNames;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShortcutToolBarModel"/> class with specified values.
        /// </summary>
        /// <param name="type">The type of the shortcut toolBar (default is ShortcutToolBar3D).</param>
        public ShortcutToolBarModel(ShortcutToolBarType type = ShortcutToolBarType.ShortcutToolBar3D)
        {
            // The default argument makes a parameterless call produce a 3D toolbar, which the copy
            // constructor relies on before overwriting Type.
            Type = type;
            _buttonNames = new List<string>();
        }

        /// <summary>
        /// Creates a deep copy of this model instance.
        /// </summary>
        /// <returns>A new instance of the <see cref="ShortcutToolBarModel"/> class with a deep copy of this model data.</returns>
        public ShortcutToolBarModel Clone()
        {
            // The copy is deep only as far as this model goes: type, visibility flag and a fresh
            // list of button names.
            return new ShortcutToolBarModel(this);
        }

        /// <summary>
        /// Calls the public constructor first so the button list exists before AddRange; without
        /// that chaining the readonly list would still be null here.
        /// </summary>
        private ShortcutToolBarModel(ShortcutToolBarModel stb) : this()
        {
            this.Type = stb.Type;
            this.ShowOnLoad = stb.ShowOnLoad;
            // Copies the button names into a new list, so editing the clone's buttons never
            // changes the source; the strings themselves are shared, which is harmless as they are
            // immutable.
            this.ShortcutToolBarButtons.AddRange(stb.ShortcutToolBarButtons);
        }


        /// <summary>
        /// Gets or sets the visibility of the shortcut toolbar on load.
        /// </summary>
        public bool ShowOnLoad
        {
            get { return _ShowOnLoad; }
            set { _ShowOnLoad = value; }
        }

        /// <summary>
        /// Gets or sets the type of the shortcut toolbar (3D or 2D).
        /// </summary>
        public ShortcutToolBarType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        /// <summary>
        /// Gets the collection of button names for the shortcut toolbar.
        /// </summary>
        public List<string> ShortcutToolBarButtons
        {
            get { return _buttonNames; }
        }
    }
}
