using System;
using HPS;
using SpinFire.Graphics.Utilities;

namespace SpinFire.UI.Graphics.Operators.Alignment
{
    public partial class AlignItemsOperator
    {
        /// <summary>
        /// Turns the items about the first aligned point so that the direction to the model's point
        /// (_vertex1OfModel1) comes onto the direction to its target (_vertex2OfModel1), about the
        /// axis square to both. Parallel directions need no turn: the identity matrix.
        /// </summary>
        private MatrixKit CalculateRotationMatrixOffAxis()
        {
            var fromDirection = _vertex1OfModel1 - _vertex1ToAlignWith;
            var toDirection = _vertex2OfModel1 - _vertex1ToAlignWith;
            var rotationAxis = fromDirection.Cross(toDirection).Normalize();
            var angleBetweenVectors = Math3DUtilities.AngleBetweenVectors(fromDirection, toDirection) * (180.0 / Math.PI);

            return rotationAxis != Vector.Zero() && !Math3DUtilities.Equal(angleBetweenVectors, 0)
                ? Math3DUtilities.RotateOffAxis(rotationAxis, _vertex1ToAlignWith, (float)angleBetweenVectors)
                : MatrixKit.GetDefault();
        }
    }
}
