using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Helpers;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Specific.Logic.ObvaDex;
using Newtonsoft.Json;
using SkiaSharp;
using WelvaVan.DataObjects.Business;
using Xunit;
using ZXing;

namespace Telmerix.Tests
{
    public class EngineTests
    {
        public EngineTests()
        {
            TestDevice.Start();
            Settings.IsDemo = false;
        }

        private static DataContentPageElement Element(int id, string title, params string[] tags) =>
            new DataContentPageElement { Id = id, Title = title, Type = (int)ElementType.Text, Tags = tags, Childs = new DataContentPageElement[0] };

        private static DataContent Content(params DataContentPage[] pages) =>
            new DataContent { Id = 75, Hash = "h1", Name = "Demo", Pages = pages, LinkablePages = new DataContentPage[0], Roles = new List<string>() };

        private static DataContentPage Page(int id, int position, DataContentPageElement element) =>
            new DataContentPage { Id = id, Title = "Page " + id, Position = position, Type = (int)PageType.Normal, Element = element };

        [Fact]
        public async Task TEL_1_StartChecksTheHashThenDownloadsTheContent()
        {
            var requests = new List<string>();
            using (var server = new LocalServer((method, path, body) =>
            {
                requests.Add(method + " " + path);
                if (path.StartsWith("/api/v1/fr/App/Hash?id=75&version=36"))
                    return (200, JsonConvert.SerializeObject(new DataVersion { Hash = "h1" }));
                if (method == "POST" && path == "/api/v2/fr/App/Get")
                    return (200, JsonConvert.SerializeObject(Content(Page(1, 0, Element(10, "Welcome")))));
                return (404, string.Empty);
            }))
            {
                Environment.SetEnvironmentVariable("TELMERIX_API_ROOT", server.Root);
                var hash = await new CallRecorder().Run(new CallerWaiting(CallKind.DataVersion, Language.French, true, "device", "name"));
                var content = await new CallRecorder().Run(new CallerWaiting(CallKind.GetApp, Language.French));

                Assert.Equal("h1", Assert.IsType<DataVersion>(hash.Result).Hash);
                var dataContent = Assert.IsType<DataContent>(content.Result);
                Assert.Equal("Welcome", dataContent.Pages.Single().Element.Title);
                Assert.Equal(new[] { "GET", "POST" }, requests.Select(r => r.Split(' ')[0]));
            }
        }

        [Fact]
        public async Task CallQueue_ServerErrorReachesThePageAsAnException()
        {
            using (var server = new LocalServer((method, path, body) => (500, "down")))
            {
                Environment.SetEnvironmentVariable("TELMERIX_API_ROOT", server.Root);
                var outcome = await new CallRecorder().Run(new CallerWaiting(CallKind.GetApp, Language.German));

                Assert.Null(outcome.Result);
                Assert.IsType<HttpRequestException>(outcome.Error);
            }
        }

        [Fact]
        public async Task TEL_15_WorkTimeOfTheYearIsPostedToTheCustomerApi()
        {
            string posted = null;
            using (var server = new LocalServer((method, path, body) =>
            {
                if (method != "POST" || path != "/fr/api/v1/WorkTime/ListByYear")
                    return (404, string.Empty);
                posted = body;
                return (200, JsonConvert.SerializeObject(new WorkTimeListByYearResponse { GoPreviousYear = true, PreviousYear = 2023 }));
            }))
            {
                LogicState.CurrentDataContent = new DataContent { CustomApiLink = server.Root, Roles = new List<string>() };
                var request = new WorkTimeListByYearRequest { EmployeeUser = "ana@example.org", Year = 2024 };

                var outcome = await new CallRecorder().Run(new CallerWaiting(CallKind.ObvaDexWorkTimeListByYear, Language.French, false, request));

                var response = Assert.IsType<WorkTimeListByYearResponse>(outcome.Result);
                Assert.Equal(2023, response.PreviousYear);
                var sent = JsonConvert.DeserializeObject<WorkTimeListByYearRequest>(posted);
                Assert.Equal(2024, sent.Year);
                Assert.Equal(4, sent.ApiVersion);
                Assert.False(string.IsNullOrEmpty(sent.DeviceId));
            }
        }

        [Fact]
        public void TimeClockMode_ShowsOnlyTheConfiguredPagesInMenuOrder()
        {
            var content = Content(
                Page(1, 2, Element(10, "Clock", "obvadex.timeclock", "obvadexinfo.visiblemenupages=3,1")),
                Page(2, 1, Element(20, "Hidden")),
                Page(3, 0, Element(30, "Projects")));
            LogicState.CurrentDataContent = content;

            Assert.Equal(new[] { 1, 2, 3 }, content.PagesSorted().Select(p => p.Id).Reverse());
            content.Roles.Add(ObvaDexManager.TimeClockRole);

            Assert.Equal(new[] { 3, 1 }, content.PagesSorted().Select(p => p.Id));
        }

        [Fact]
        public void TEL_11_FavoritesLinkTheirElementAndDropVanishedOnes()
        {
            FavoritesHandler.RemoveAllFavorites();
            LogicState.CurrentDataContent = Content(Page(1, 0, new DataContentPageElement
            {
                Id = 10, Title = "Museums", Type = (int)ElementType.List,
                Childs = new[] { Element(11, "Old town"), Element(12, "Castle") }
            }));
            FavoritesHandler.AddToFavorites(12);
            FavoritesHandler.AddToFavorites(99);

            var favorites = FavoritesHandler.BuildPageElementFavoriteArray();

            Assert.True(FavoritesHandler.IsFavoriteAlreadyAdded(12));
            Assert.Equal("Castle", Assert.Single(favorites).Title);
            Assert.Equal(12, favorites[0].LinkedPageId);
            Assert.False(FavoritesHandler.IsFavoriteAlreadyAdded(99));
        }

        [Fact]
        public void TEL_11_SearchFindsElementsByAnyTextAndByTag()
        {
            var cafe = Element(21, "Le Café du Port", "menu.bottomcenter");
            var content = Content(Page(1, 0, new DataContentPageElement
            {
                Id = 20, Title = "Food", Type = (int)ElementType.List, Tags = new string[0], Childs = new[] { cafe, Element(22, "Bakery") }
            }));

            Assert.Equal(new[] { 21 }, DataContentSearchHelper.GetDataContentPageElementsFromContent(content, "cafe").Select(e => e.Id));
            Assert.Equal(21, DataContentSearchHelper.GetDataContentPageElementFromId(content, 21).Element.Id);
            Assert.Same(cafe, DataContentSearchHelper.GetDataContentPageElementFromTagName(content, "menu.bottomcenter").Element);
        }

        [Fact]
        public void TEL_16_TimeClockQrCodeCarriesTheSignedPunch()
        {
            var parameters = new TimeClockParametersResponse { TimeClockId = 7, CompanyId = 3, ProjectId = 11, SignatureKey = "secret" };

            var png = ObvaDexManager.TimeClockQRCodeImage(parameters, new DateTime(2024, 5, 6, 7, 8, 9), true, false);

            using (var bitmap = SKBitmap.Decode(png))
            {
                var pixels = bitmap.Pixels.SelectMany(p => new[] { p.Red, p.Green, p.Blue }).ToArray();
                var text = new BarcodeReaderGeneric().Decode(new RGBLuminanceSource(pixels, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.RGB24)).Text;
                var parts = text.Split('#');
                Assert.Equal("SWT.1.0", parts[0]);
                Assert.Contains("\"t\":\"20240506070809\"", parts[1]);
                Assert.Equal(TelmerixHelper.BuildMd5Hash(parts[1] + ":secret"), parts[2]);
            }
        }
    }
}
