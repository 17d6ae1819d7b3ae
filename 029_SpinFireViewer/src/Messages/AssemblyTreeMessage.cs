
/*
 * Tells a receiver which assembly-tree action to run, chosen from a nested enum and fixed at
 * construction; it carries no item list, so the message itself never says which items the action
 * applies to.
 */
namespace SpinFire.Viewer.Messages
{
    public class AssemblyTreeMessage
    {
        #region Enums

        /// <summary>
        /// The values cover visibility, expansion, deletion, transparency, colours, geometry
        /// calculations, import and tessellation; since none has an explicit number, inserting a
        /// member mid-list shifts the numeric value of every later one.
        /// </summary>
        public enum MessageType
        {
            ShowOnlySelected,
            HideSelected,
            InvertVisibility,
            CollapseAll,
            DeleteSelected,
            ShowSelected,
            ExpandSelected,
            CollapseSelected,
            ChangeTransparency,
            CalculateVolume,
            CalculateSurfaceArea,
            CalculateCenterOfMass,
            CalculateMinimumBoundingBox,
            CalculateAxisAlignedBoundingBox,
            CalculateWeight,
            ImportSubassemblies,
            UpdateFrontColor,
            UpdateBackColor,
            UpdateBothColors,
            Properties,
            ReTessellate,
            LoadSurfaces
        }

        #endregion

        #region Construction

        public AssemblyTreeMessage(MessageType type)
        {
            #region Contracts

            #endregion

            #region Initialization

            Type = type;

            #endregion
        }

        #endregion

        #region Properties

        public MessageType Type { get; }

        #endregion
    }
}
