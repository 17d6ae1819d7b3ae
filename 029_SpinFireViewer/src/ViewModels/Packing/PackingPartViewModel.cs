/*
 * Bundles the packing settings for one assembly item: a margin editor, a material control, an
 * orientation control and an orientation string. The constructor builds each child from the same
 * event aggregator, graphics model and packing view model. Name reads through AssemblyItemModel,
 * so that model must be set before Name is read.
 */
using Caliburn.Micro;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Assembly;

namespace SpinFire.Viewer.ViewModels.Packing
{
    public class PackingPartViewModel
    {
        private string _orientation;
        private AssemblyItemModel _assemblyItemModel;
        private PackingParametersViewModel _margin;
        private PackingMaterialControlViewModel _material;
        private PackingOrientationControlViewModel _packingOrientationViewModel;

        public string Name
        {
            get
            {
                return AssemblyItemModel.Name;
            }
        }

        public string Orientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                _orientation = value;
            }
        }

        public AssemblyItemModel AssemblyItemModel
        {
            get
            {
                return _assemblyItemModel;
            }
            set
            {
                _assemblyItemModel = value;
            }
        }

        public PackingParametersViewModel Margin
        {
            get
            {
                return _margin;
            }
            set
            {
                _margin = value;
            }
        }

        public PackingMaterialControlViewModel Material
        {
            get
            {
                return _material;
            }
            set
            {
                _material = value;
            }
        }

        public PackingOrientationControlViewModel PackingOrientation
        {
            get
            {
                return _packingOrientationViewModel;
            }
            set
            {
                _packingOrientationViewModel = value;
            }
        }

        /// <summary>
        /// Resets only the margin; the material, orientation control and Orientation string keep
        /// their values.
        /// </summary>
        public void Clear()
        {
            Margin.Clear();
        }

        public PackingPartViewModel(IEventAggregator events, Graphics3DModel graphics3DModel, Packing3DViewModel packing3DViewModel, AssemblyItemModel assemblyItemModel, bool useWeights, string orientation = null)
        {
            AssemblyItemModel = assemblyItemModel;

            Margin = new PackingParametersViewModel(events, graphics3DModel, packing3DViewModel);
            // The material control subscribes to the event aggregator when it is built, and it
            // stays subscribed until its Dispose is called.
            Material = new PackingMaterialControlViewModel(events, graphics3DModel, packing3DViewModel, useWeights);
            PackingOrientation = new PackingOrientationControlViewModel(events, packing3DViewModel);
            // Orientation defaults to null when the caller passes none.
            Orientation = orientation;
        }
    }
}
