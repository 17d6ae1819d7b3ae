using System;
using System.Globalization;
using System.Linq;
using SpinFire.LinearAlgebra.Primitives;
using Entity = HPS.Exchange.Entity;
using ComponentType = HPS.Component.ComponentType;

namespace SpinFire.Exchange
{
    /// <summary>Combines Exchange models into one assembly component: making it, filling it and placing it.</summary>
    public static class Interoperability
    {
        /// <summary>Makes a new, empty assembly component (product occurrence) of the name.</summary>
        public static bool CreateComponent(string name, ref IntPtr component, ref string errorMessage)
        {
            component = Entity.Create(ComponentType.ExchangeProductOccurrence, name, IntPtr.Zero);
            return true;
        }

        /// <summary>Puts the model (file) under the component.</summary>
        public static bool InsertModel(IntPtr model, IntPtr component, ref string errorMessage) => Link(component, model, ref errorMessage);

        /// <summary>Places the component with the matrix (row by row).</summary>
        public static bool ApplyMatrixAndInsertComponent(IntPtr component, Matrix4x4D matrix, ref string errorMessage)
        {
            var elements = new[]
            {
                matrix.M11, matrix.M12, matrix.M13, matrix.M14, matrix.M21, matrix.M22, matrix.M23, matrix.M24,
                matrix.M31, matrix.M32, matrix.M33, matrix.M34, matrix.M41, matrix.M42, matrix.M43, matrix.M44
            }.Select(element => (float)element).ToArray();
            string volatileID = null;
            if (!SpinFire.Graphics.ExchangeComponent.SetMatrix(component, new HPS.MatrixKit(elements), ref volatileID))
            {
                errorMessage = "The component is not an Exchange entity.";
                return false;
            }
            return true;
        }

        /// <summary>Puts the subcomponents under the component; false with the reason at the first that is not an Exchange entity.</summary>
        public static bool InsertSubcomponentsIntoComponent(IntPtr component, IntPtr[] subcomponents, ref string errorMessage)
        {
            foreach (var subcomponent in subcomponents)
            {
                if (!Link(component, subcomponent, ref errorMessage))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The modelling matrix of the entity within the parent: the matrices of the entity and of
        /// each owner up to the parent, applied in turn. It is given as the origin it places and
        /// the direction it turns the Z axis to (the normal of the entity's plane).
        /// </summary>
        public static bool GetModellingMatrix(IntPtr entity, IntPtr parent, ref NativeModellingMatrix modellingMatrix, ref string errorMessage)
        {
            if (Entity.Get(entity) == null)
            {
                errorMessage = "The entity is not an Exchange entity.";
                return false;
            }

            var matrix = new HPS.MatrixKit();
            for (var current = entity; current != IntPtr.Zero; current = Entity.GetOwners(current).FirstOrDefault())
            {
                if (Entity.GetAttribute(current, SpinFire.Graphics.ExchangeComponent.MatrixAttribute, out var elements))
                {
                    matrix = matrix * new HPS.MatrixKit(elements.Split(' ').Select(element => float.Parse(element, CultureInfo.InvariantCulture)).ToArray());
                }
                if (current == parent)
                {
                    break;
                }
            }

            modellingMatrix = new NativeModellingMatrix
            {
                PointMatrix = matrix * new HPS.Point(0, 0, 0),
                VectorMatrix = (matrix * new HPS.Vector(0, 0, 1)).Normalize()
            };
            return true;
        }

        private static bool Link(IntPtr owner, IntPtr child, ref string errorMessage)
        {
            if (Entity.Link(owner, child))
                return true;
            errorMessage = "The component or the model is not an Exchange entity.";
            return false;
        }
    }

    /// <summary>A modelling matrix as the Exchange reader computes it: the origin it places and the direction of its Z axis.</summary>
    public struct NativeModellingMatrix
    {
        public HPS.Point PointMatrix;

        public HPS.Vector VectorMatrix;
    }
}
