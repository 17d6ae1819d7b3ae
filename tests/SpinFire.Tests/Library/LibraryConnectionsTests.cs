using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SpinFire.Library.Models;
using Xunit;

namespace SpinFire.Tests.Library
{
    /// <summary>
    /// The library's folder and Centro connections kept in the user settings file and read back.
    /// </summary>
    public class LibraryConnectionsTests : IDisposable
    {
        private readonly string _fileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

        public void Dispose()
        {
            if (File.Exists(_fileName))
                File.Delete(_fileName);
        }

        [Fact]
        public void ConnectionsKeptInTheSettingsComeBackWithTheirFiltersInOrder()
        {
            var connections = new List<ConnectionModel>
            {
                new ConnectionModel("Parts", null, "/data/parts", null, 0, new List<ConnectionFilterModel> { new ConnectionFilterModel("*.stp, part?.igs") }),
                new ConnectionModel("Imports", null, "/data/imports", null, 1,
                    new List<ConnectionFilterModel> { new ConnectionFilterModel("STEP", @"\.(stp|step)$") }),
                new ConnectionModel("Bracket project", "projects/42", "/data/Centro", "Work", 2, null, ConnectionType.Project),
                // CAD files only, with no importer chosen: nothing is listed, unlike a connection without filters.
                new ConnectionModel("Nothing", null, "/data/none", null, 3, new List<ConnectionFilterModel>())
            };

            Assert.True(ConnectionModel.Save(connections, _fileName, out var saveError), saveError.Message);
            var loaded = ConnectionModel.Load(_fileName, out var loadError);

            Assert.True(loadError.IsEmpty, loadError.Message);
            Assert.Equal(new[] { "Parts", "Imports", "Bracket project", "Nothing" }, loaded.Select(c => c.Name));
            Assert.Equal(new[] { 0, 1, 2, 3 }, loaded.Select(c => c.Id));
            Assert.True(loaded[0].Filters.Single().Expression.IsMatch("part1.igs"));
            Assert.Equal("*.stp, part?.igs", loaded[0].Filters.Single().Extensions);
            Assert.Equal(("STEP", @"\.(stp|step)$"), (loaded[1].Filters.Single().Name, loaded[1].Filters.Single().Expression.ToString()));
            Assert.Equal((ConnectionType.Project, "projects/42", Path.Combine("/data/Centro", "Work")), (loaded[2].ConnectionModelType, loaded[2].Key, loaded[2].Path));
            Assert.Null(loaded[2].Filters);
            Assert.Empty(loaded[3].Filters);
        }

        [Fact]
        public void UnreadableSettingsGiveNoConnectionsAndTheError()
        {
            File.WriteAllText(_fileName, "not xml");

            var loaded = ConnectionModel.Load(_fileName, out var error);

            Assert.Empty(loaded);
            Assert.False(error.IsEmpty);
        }
    }
}
