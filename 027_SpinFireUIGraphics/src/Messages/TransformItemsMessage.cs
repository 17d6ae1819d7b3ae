using System.Collections.Generic;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;

namespace SpinFire.UI.Graphics.Messages
{
    /// <summary>
    /// Denotes a request to transform a list of <see cref="ITransformable"/> object with a <see cref="TransformModel"/>
    /// </summary>
    /// <seealso cref="TransformItemsMessage"/>
    public class TransformItemsMessage
    {
        /// <summary>
        /// Typed as ITransformable so that different kinds of item can be transformed together in
        /// one request.
        /// </summary>
        private readonly List<ITransformable> _items;
        private readonly TransformModel _transformModel;

        /// <summary>
        /// Gets the <see cref="ITransformable"/> items to be transformed.
        /// </summary>
        /// <value>
        /// The <see cref="ITransformable"/> items to be transformed.
        /// </value>
        public List<ITransformable> Items
        {
            get
            {
                return _items;
            }
        }

        /// <summary>
        /// Gets the <see cref="TransformModel"/>.
        /// </summary>
        /// <value>
        /// The <see cref="TransformModel"/> to use when transforming the items.
        /// </value>
        public TransformModel TransformModel
        {
            get
            {
                return _transformModel;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransformItemsMessage"/> class.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="transformModel">The transform model.</param>
        public TransformItemsMessage(List<ITransformable> items, TransformModel transformModel)
        {
            // Both items and transformModel are held by reference, and every item in the list is
            // transformed with the same single model.
            _items = items;
            _transformModel = transformModel;
        }
    }
}
