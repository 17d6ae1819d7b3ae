namespace SpinFire.Graphics.Interfaces
{
    public static class AssemblyItemViewModelExtensions
    {
        /// <summary>Has the tree node show again how its item is drawn (points, wireframe, surfaces and solids).</summary>
        public static void UpdateDisplay(this IAssemblyItemViewModel assemblyItemViewModel)
        {
            assemblyItemViewModel.NotifyOfDisplayPointsChanged();
            assemblyItemViewModel.NotifyOfDisplayWireframeChanged();
            assemblyItemViewModel.NotifyOfDisplaySurfacesAndSolidsChanged();
        }
    }
}
