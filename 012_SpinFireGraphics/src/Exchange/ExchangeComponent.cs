using System;
using System.Globalization;
using System.Linq;
using Entity = HPS.Exchange.Entity;
using ComponentType = HPS.Component.ComponentType;

namespace SpinFire.Graphics
{
    /// <summary>
    /// Builds Exchange assembly components for a rebuilt (illustration) tree: new occurrences, their
    /// placement, the source they stand for and the components under them. The ID string names the
    /// component built (its volatile ID).
    /// </summary>
    public static class ExchangeComponent
    {
        /// <summary>The attribute holding the placement matrix (16 numbers, row by row).</summary>
        public const string MatrixAttribute = "Matrix";

        /// <summary>The attribute holding the handle of the entity a rebuilt component stands for.</summary>
        public const string SourceEntityAttribute = "SourceEntity";

        public const string VolatileIDAttribute = "VolatileID";

        /// <summary>Makes a new, empty assembly component of the name with a new volatile ID.</summary>
        public static bool CreateAssemblyComponent(string name, out IntPtr component, out string volatileID)
        {
            component = Entity.Create(ComponentType.ExchangeProductOccurrence, name, IntPtr.Zero);
            volatileID = Guid.NewGuid().ToString();
            return Entity.SetAttribute(component, VolatileIDAttribute, volatileID);
        }

        /// <summary>Records the entity the component stands for.</summary>
        public static bool SetSourceEntity(IntPtr source, IntPtr component, ref string volatileID) =>
            Entity.Get(source) != null && Entity.SetAttribute(component, SourceEntityAttribute, source.ToInt64().ToString(CultureInfo.InvariantCulture));

        /// <summary>Places the component with the matrix.</summary>
        public static bool SetMatrix(IntPtr component, HPS.MatrixKit matrix, ref string volatileID)
        {
            if (matrix == null)
            {
                return false;
            }
            matrix.ShowElements(out float[] elements);
            return Entity.SetAttribute(component, MatrixAttribute, string.Join(" ", elements.Select(element => element.ToString("R", CultureInfo.InvariantCulture))));
        }

        /// <summary>Places the component with its net (full) modelling matrix.</summary>
        public static bool SetNetModellingMatrix(IntPtr component, HPS.MatrixKit matrix, ref string volatileID) => SetMatrix(component, matrix, ref volatileID);

        public static bool InsertComponent(IntPtr component, IntPtr child, ref string volatileID) => Entity.Link(component, child);

        /// <summary>Puts the children under the component; false when one is not an Exchange entity.</summary>
        public static bool InsertComponents(IntPtr component, IntPtr[] children, ref string volatileID) =>
            children.Aggregate(true, (inserted, child) => Entity.Link(component, child) && inserted);
    }

    /// <summary>Exchange product occurrences of a rebuilt tree.</summary>
    public static class ExchangeProductOccurrence
    {
        /// <summary>
        /// Makes an instance of the occurrence (named as it) holding the given children, so that
        /// placement and colour set on the instance leave the shared source as it is.
        /// </summary>
        public static bool GetOrCreateInstance(IntPtr productOccurrence, IntPtr[] children, out IntPtr instance, out string volatileID)
        {
            instance = IntPtr.Zero;
            volatileID = null;
            if (!Entity.GetName(productOccurrence, out var name))
            {
                return false;
            }
            ExchangeComponent.CreateAssemblyComponent(name, out instance, out volatileID);
            ExchangeComponent.SetSourceEntity(productOccurrence, instance, ref volatileID);
            return ExchangeComponent.InsertComponents(instance, children, ref volatileID);
        }
    }

    /// <summary>Exchange model files of a rebuilt tree.</summary>
    public static class ExchangeCADModel
    {
        /// <summary>Makes an instance of the model file (named as it) holding the given children.</summary>
        public static bool BuildInstance(IntPtr cadModel, IntPtr[] children, ref IntPtr instance, ref string volatileID)
        {
            if (!Entity.GetName(cadModel, out var name))
            {
                return false;
            }
            instance = Entity.Create(ComponentType.ExchangeModelFile, name, IntPtr.Zero);
            volatileID = Guid.NewGuid().ToString();
            Entity.SetAttribute(instance, ExchangeComponent.VolatileIDAttribute, volatileID);
            ExchangeComponent.SetSourceEntity(cadModel, instance, ref volatileID);
            return ExchangeComponent.InsertComponents(instance, children, ref volatileID);
        }
    }

    /// <summary>Rebuilt branches (parts and sets) of an illustration tree.</summary>
    public static class ExchangeBranchBuilder
    {
        /// <summary>Makes a new component standing for the branch and holding the given children.</summary>
        public static bool Build(IntPtr branch, IntPtr[] children, out IntPtr component, out string volatileID)
        {
            Entity.GetName(branch, out var name);
            ExchangeComponent.CreateAssemblyComponent(name ?? string.Empty, out component, out volatileID);
            ExchangeComponent.SetSourceEntity(branch, component, ref volatileID);
            return ExchangeComponent.InsertComponents(component, children, ref volatileID);
        }
    }

    /// <summary>Colours set on Exchange entities.</summary>
    public static class ExchangeColor
    {
        /// <summary>Whether a front (face) colour is set on the entity.</summary>
        public static bool FrontColorApplied(IntPtr entity) => Entity.GetAttribute(entity, SpinFire.Exchange.SpinFireExchange.FaceColorAttribute, out _);
    }

    /// <summary>Front (face) colours given to Exchange components.</summary>
    public static class ExchangeAppearance
    {
        /// <summary>
        /// Gives the component's faces the front colour; setId names what was coloured (the
        /// component's ID). False, without an ID, for an entity that is not an Exchange entity.
        /// </summary>
        public static bool SetFrontColor(IntPtr component, System.Windows.Media.Color color, out string setId)
        {
            setId = null;
            if (!SpinFire.Exchange.SpinFireExchange.SetEntityColorOnFaceInModel(component, color, out _))
            {
                return false;
            }
            setId = component.ToInt64().ToString(CultureInfo.InvariantCulture);
            return true;
        }
    }
}
