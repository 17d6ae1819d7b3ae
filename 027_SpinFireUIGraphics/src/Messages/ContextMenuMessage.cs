using System;

namespace SpinFire.UI.Graphics.Messages
{
    /// <summary>
    /// Denotes a request to update the Context Menu in the User Interface
    /// </summary>
    /// <seealso cref="ContextMenuMessage"/>
    public class ContextMenuMessage
    {
        private readonly String _resourceName;
        private readonly object _dataContext;

        /// <summary>
        /// Gets the Resource Name for the <see cref="System.Windows.ContextMenu"/> resource.
        /// </summary>
        /// <value>
        /// The resource name.
        /// </value>
        public string ResourceName
        {
            get
            {
                return _resourceName;
            }
        }

        /// <summary>
        /// Gets the Data context for the resource 
        /// </summary>
        /// <value>
        /// The Data Context.
        /// </value>
        public object DataContext
        {
            get
            {
                return _dataContext;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ContextMenuMessage"/> class.
        /// </summary>
        /// <param name="resourceName">The resource name of the System.Windows.ContextMenu object</param>
        /// <param name="dataContext">The <see cref="DataContext"/>;context object when creating and filling the context menu options</param>
        public ContextMenuMessage(string resourceName, object dataContext)
        {
            // Receivers look up the menu by this resource key and attach dataContext to it; a key
            // that does not match any resource means no menu can be found.
            _resourceName = resourceName;
            _dataContext = dataContext;
        }
    }
}
