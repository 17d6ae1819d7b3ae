// Stand-in for HOOPS Visualize (HPS): members added for the Graphics part's static-model query.
namespace HPS
{
    public partial class PerformanceControl
    {
        public bool ShowStaticModel(out Performance.StaticModel out_model_type) => Get("StaticModel", out out_model_type);
    }
}
