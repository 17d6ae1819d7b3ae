using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SpinFire.Centro.Managers;
using SpinFire.IO.Centro.Models.Catalog;
using Xunit;

namespace SpinFire.Tests.Library
{
    /// <summary>
    /// The Centro id file written from the version's data doc that a loopback server hands out,
    /// found where the resource list and the resource info page read it.
    /// </summary>
    public class CentroIdFileTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "CentroIdFileTests_" + Guid.NewGuid().ToString("N"));
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _baseAddress;

        public CentroIdFileTests()
        {
            Directory.CreateDirectory(_folder);
            _baseAddress = $"http://127.0.0.1:{Loopback.FreePort()}/";
            _listener.Prefixes.Add(_baseAddress);
            _listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                var context = await _listener.GetContextAsync();
                var versionKey = context.Request.QueryString["resourceVersionKey"];
                if (context.Request.Url.AbsolutePath.EndsWith("/api/catalog/resource/datadoc") && versionKey == "v2")
                {
                    var doc = new DataDocContainerModel<ResourceFileInfoModel>("bracket.step", "model/step",
                        new ResourceFileInfoModel { Key = versionKey, Filename = "bracket.step", Version = 2 }) { Key = "r1" };
                    var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(doc));
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        [Fact]
        public void ExtractedIdFileHoldsTheVersionAndIsFoundBesideTheResource()
        {
            var manager = new CentroManager(_baseAddress, "user", new SecureString());
            var filePath = Path.Combine(_folder, "bracket.step");

            var files = manager.ExtractCentroFile(filePath, "v2", _folder, out var idFilePath, out _, out var error);

            Assert.True(error.IsEmpty);
            Assert.Equal(new[] { filePath, idFilePath }, files);
            Assert.Equal(new[] { idFilePath }, manager.GetValidCentroIdFiles(files, filePath));
            Assert.Equal(idFilePath, SpinFire.IO.Managers.CentroManager.GetCentroIdFilePath("r1", filePath, true));
            Assert.Equal("v2", CentroManager.ReadCentroIdFile(idFilePath).Data.Key);
        }

        [Fact]
        public void UnknownVersionWritesNoIdFileAndGivesTheError()
        {
            var manager = new CentroManager(_baseAddress, "user", new SecureString());

            var files = manager.ExtractCentroFile(Path.Combine(_folder, "bracket.step"), "missing", _folder, out var idFilePath, out _, out var error);

            Assert.Empty(files);
            Assert.False(error.IsEmpty);
            Assert.False(File.Exists(idFilePath));
        }

        [Fact]
        public async Task ACheckOutThatCannotReachTheServerGivesAFailedResult()
        {
            var manager = new CentroManager($"http://127.0.0.1:{Loopback.FreePort()}/", "user", new SecureString());

            var result = await manager.CheckOutPartAsync("p1", "d1", new System.Threading.CancellationTokenSource());

            Assert.False(result.IsSuccess);
            Assert.False(result.ErrorData.IsEmpty);
        }

        [Fact]
        public void DataDocTimeWithSubMillisecondTicksReadsBack()
        {
            var doc = new DataDocContainerModel<ResourceFileInfoModel>("bracket.step", "model/step", new ResourceFileInfoModel { Key = "v2" })
            {
                TimeFrom = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc).AddTicks(5000),
            };

            var read = JsonConvert.DeserializeObject<DataDocContainerModel<ResourceFileInfoModel>>(JsonConvert.SerializeObject(doc));

            Assert.True(Math.Abs((read.TimeFrom - doc.TimeFrom).TotalMilliseconds) < 1);
        }

        [Fact]
        public void DataDocLocalTimeIsWrittenAsTheSameInstant()
        {
            var zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            TimeZoneInfo.ClearCachedData();
            try
            {
                var doc = new DataDocContainerModel<ResourceFileInfoModel>("bracket.step", "model/step", new ResourceFileInfoModel { Key = "v2" })
                {
                    TimeFrom = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Local),
                };

                var read = JsonConvert.DeserializeObject<DataDocContainerModel<ResourceFileInfoModel>>(JsonConvert.SerializeObject(doc));

                Assert.Equal(doc.TimeFrom.ToUniversalTime(), read.TimeFrom);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void CustomPropertiesKeepTheirKeyWhenWrittenAgain()
        {
            var properties = JsonConvert.DeserializeObject<CustomPropertiesModel>("{\"_key\":\"p1\",\"Material\":\"Steel\"}");

            var json = JsonConvert.SerializeObject(properties);

            Assert.Contains("\"_key\":\"p1\"", json);
            Assert.Contains("\"Material\":\"Steel\"", json);
        }

        public void Dispose()
        {
            _listener.Close();
            Directory.Delete(_folder, true);
        }
    }
}
