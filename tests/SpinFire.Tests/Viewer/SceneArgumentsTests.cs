using SpinFire.Viewer.Models;
using Xunit;

namespace SpinFire.Tests.Viewer
{
    public class SceneArgumentsTests
    {
        [Fact]
        public void AViewerStartedByTheMainProgramFindsItsPipeSceneAndWholeShareLink()
        {
            var options = SceneArgOptions.Parse(new[] { "pipe=1234", "Scene=3f2a", "ShareLink=https://host/s?id=7&t=a=b", @"C:\parts\a.step" });

            Assert.True(options.IsPipeFound);
            Assert.Equal("3f2a", options.ScenePath);
            Assert.Equal("https://host/s?id=7&t=a=b", options.CentroDocumentShareLink);
        }

        [Fact]
        public void AViewerStartedOnItsOwnFindsNoPipe()
        {
            var options = SceneArgOptions.Parse(new[] { "Scene=3f2a", "Pipe" });

            Assert.False(options.IsPipeFound);
        }
    }
}
