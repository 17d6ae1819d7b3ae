// Stand-in for HOOPS Visualize (HPS): the member the Graphics part's static-model query calls.
namespace HPS
{
    public partial class PerformanceControl
    {
        public bool ShowStaticModel(out Performance.StaticModel out_model_type) => Get("StaticModel", out out_model_type);
    }
}
