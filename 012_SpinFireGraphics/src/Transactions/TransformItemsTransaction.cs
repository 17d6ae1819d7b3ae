/*
 * Applies a sequence of transform matrices to a list of transformable items, either moving the
 * items or creating transformed copies of them. In move mode each matrix is applied to each item
 * in order. Undo applies the inverses from the last matrix to the first. In copy mode each item is
 * copied with the whole matrix array, and undo removes one copy per matrix. The matrix kits belong
 * to the transaction and are released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Models;
using SpinFire.Common.Transactions;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Graphics.Transactions
{
    public class TransformItemsTransaction : Transaction, IDisposable
    {
        private readonly bool m_copyTransaction;
        private readonly List<ITransformable> m_items;
        /// <summary>
        /// Kits passed in by the caller, or taken from TransformModel.MatrixKits, are disposed
        /// together with this transaction.
        /// </summary>
        private readonly HPS.MatrixKit[] m_transforms;
        private bool _disposed;

        public override TransactionType TransactionType => TransactionType.ChangeTransform;

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                // The kits are released only on an explicit Dispose; the finalizer path skips
                // them.
                m_transforms.Apply(x => x.Dispose());
            }

            _disposed = true;
        }

        public void ApplyTransform(bool isPreviewTransform = false)
        {
            foreach (var thisItem in m_items)
            {
                if (m_copyTransaction)
                {
                    // For a branch item under a CAD model, the child with the same Id is looked up
                    // again in the parent's Children and that child is copied; if no child
                    // matches, no copy is made.
                    if (thisItem is AssemblyBranchItemModel aim && aim.Parent?.Type == AssemblyItemModel.AssemblyItemType.CADModel)
                    {
                        aim = aim.Parent.Children.FirstOrDefault(a => a.Id == aim.Id)?.AssemblyBranchItemModel;
                        aim?.CopyAndTransform(m_transforms, isPreviewTransform);
                    }
                    else
                    {
                        thisItem.CopyAndTransform(m_transforms, isPreviewTransform);
                    }
                }
                else
                {
                    // In move mode the matrices are applied one at a time in array order.
                    m_transforms.Apply(m => thisItem.ApplyTransform(m, isPreviewTransform));
                }
            }
        }

        public void EnableCopyPreview()
        {
            foreach (var t in m_items)
            {
                // One temporary copy is made per matrix for every item; DisableCopyPreview calls
                // RemoveTemporaryCopy once per item.
                m_transforms.Apply(m => t.ApplyTemporaryCopy(m));
            }
        }

        public void DisableCopyPreview()
        {
            foreach (var t in m_items)
            {
                t.RemoveTemporaryCopy();
            }
        }

        public override Transaction Redo()
        {
            base.Redo();

            if (!m_copyTransaction)
            {
                m_transforms.Apply(a => a.Invert());
            }

            ApplyTransform(false);

            return this;
        }

        public override Transaction Undo()
        {
            base.Undo();

            if (!m_copyTransaction)
            {
                // Invert returns the inverse and leaves the kit unchanged, so the inverses are
                // applied here, last matrix first.
                foreach (var thisItem in m_items)
                {
                    // Reverse order undoes the composition: for matrices M1 and then M2, the item
                    // receives M2⁻¹ first and then M1⁻¹.
                    for (var i = m_transforms.Length - 1; i >= 0; i--)
                    {
                        thisItem.ApplyTransform(m_transforms[i].Invert(), false);
                    }
                }
                return this;
            }

            foreach (var item in m_items)
            {
                // UndoCopy is called once per matrix for each item, so with two items and three
                // matrices it runs six times.
                for (var i = 0; i < m_transforms.Length; i++)
                {
                    item.UndoCopy();
                }
            }
            return this;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The item list is converted to ITransformable, and the float elements become the
        /// transaction's only matrix.
        /// </summary>
        public TransformItemsTransaction(List<AssemblyItemModel> items, float[] elements, bool copyTransaction = false) :
            base()
        {
            m_copyTransaction = copyTransaction;
            m_items = items.ConvertAll(a => (ITransformable)a);
            m_transforms = new[] { new HPS.MatrixKit(elements) };
        }

        public TransformItemsTransaction(List<ITransformable> items, TransformModel transformModel, bool copyTransaction) : base(transformModel.Description)
        {
            m_copyTransaction = copyTransaction;
            m_items = items;
            m_transforms = transformModel.MatrixKits;
        }

        public TransformItemsTransaction(List<ITransformable> items, string description, HPS.MatrixKit[] matrixKits, bool copyTransaction) : base(description)
        {
            m_copyTransaction = copyTransaction;
            m_items = items;
            m_transforms = matrixKits;
        }

        ~TransformItemsTransaction()
        {
            Dispose(false);
        }
    }
}
