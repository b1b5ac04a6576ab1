/*
 * Turns a finished API response stream into a result object chosen by the call's CallKind.
 * Picture, video and sound downloads are written to a temporary file and then renamed into place,
 * and an empty FileDownload is returned as the success marker. Every other kind is read whole as
 * text and passed to the private ParseJson overload, which logs the call and hands it to
 * DecodeKind for Json.NET deserialization into the response type for that kind. Kinds with no case
 * there give null, so callers must cast the result to the type they expect for the kind they sent.
 */
using System;
using MobileApp.Common;
using MobileApp.Common.ApiContainer;
using WelvaVan.DataObjects.Business;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MobileApp.Common.Enums;
using Xamarin.Forms;
using MobileApp.Logic.Platform.Hook;
using MobileApp.DataObjects.Helper;

namespace MobileApp.Logic.Service
{
    /// <summary>
    /// Download parser
    /// </summary>
    public static class DownloadParser
    {
        /// <summary>
        /// For media kinds, Parameters[1] and Parameters[2] are cast to string, so such calls must
        /// carry at least three parameters with strings in those slots, or the index or the cast
        /// throws.
        /// </summary>
        public static async Task<object> ParseJson(CallerWaiting call, Stream responseStream)
        {
            if (call.CallKind == CallKind.DownloadPicture || 
                call.CallKind == CallKind.DownloadVideo || 
                call.CallKind == CallKind.DownloadSound)
            {
                // Need to stream file to disk
                var fileSystemService = DependencyService.Get<IFileSystemHook>(DependencyFetchTarget.GlobalInstance);
                // Makes sure the temp folder exists before any stream is written.
                await fileSystemService.CheckAndCreateFolderAsync("", "temp");

                // A fresh GUID name for each download keeps concurrent downloads into the same
                // folder from writing over each other's partial files.
                var temporaryFile = System.Guid.NewGuid().ToString() + ".tmp";
                // The whole response is copied into the temporary file in the folder given by
                // Parameters[1], not under its final name.
                await fileSystemService.WriteStreamAsync((string)call.Parameters[1], temporaryFile, responseStream);

                // Rename at the end of file to avoid error because already stream in webused for example
                if (fileSystemService.Exists((string)call.Parameters[1], temporaryFile))
                    await fileSystemService.RenameFileAsync((string)call.Parameters[1], temporaryFile, (string)call.Parameters[2]);

                // Success => FileDownload but nothing in it
                return new FileDownload();
            }
            else
            {
                // Disposing the StreamReader also disposes the response stream, so the stream
                // cannot be read again after this block.
                using (var sr = new StreamReader(responseStream))
                {
                    // The full response body is buffered in memory as one string before parsing
                    // starts.
                    var json = await sr.ReadToEndAsync();
                    // With a string argument this resolves to the private synchronous overload
                    // below, not a recursive call to this async method.
                    return ParseJson(call, json);
                }
            }
        }

        /// <summary>
        /// Parses the json.
        /// </summary>
        /// <returns>The json.</returns>
        /// <param name="callerWaiting">Call waiting.</param>
        /// <param name="responseJson">Response json.</param>
        private static object ParseJson(CallerWaiting callerWaiting, string responseJson)
        {
            // Rejects a null call before the log line below reads its Id.
            if (callerWaiting == null)
                throw new ArgumentNullException(nameof(callerWaiting));

            // This is logged before decoding, so a failed deserialization still leaves a record
            // that the call reached the parser.
            Logger.LogDebug("Call [" + callerWaiting.Id + "] " + callerWaiting.CallKind + " done");

            return DecodeKind(callerWaiting, responseJson);
        }

        static object DecodeKind(CallerWaiting call, string content)
        {
            // Stays null for any CallKind with no case below, because there is no default branch
            // that throws.
            object obj = null;

            switch (call.CallKind)
            {
                case CallKind.DataVersion:
                    // Malformed JSON makes Json.NET throw, and nothing here catches it, so the
                    // exception reaches the caller of ParseJson and the deserialized log line is
                    // skipped.
                    obj = JsonConvert.DeserializeObject<DataVersion>(content);
                    break;
                // The full app list and the demo app list share the AppsList shape.
                case CallKind.AllApps:
                case CallKind.AllDemoApps:
                    obj = JsonConvert.DeserializeObject<AppsList>(content);
                    break;
                // Call notification
                case CallKind.CreateNotification:
                    obj = JsonConvert.DeserializeObject<CreateNotificationResult>(content);
                    break;
                // Form sending
                case CallKind.SendForm:
                    obj = JsonConvert.DeserializeObject<SendFormResult>(content);
                    break;
                // App
                case CallKind.GetApp:
                // App content, data content and demo app content all decode into DataContent.
                case CallKind.DataContent:
                case CallKind.GetDemoApp:
                    obj = JsonConvert.DeserializeObject<DataContent>(content);
                    break;
                // Google direction api
                case CallKind.GetMapRoute:
                    obj = JsonConvert.DeserializeObject<GetMapRouteResponse>(content);
                    break;
                // Linkable pages
                case CallKind.GetAvailableLinkablePages:
                    obj = JsonConvert.DeserializeObject<AvailableLinkablePagesResponse>(content);
                    break;
                // ObvaDex
                case CallKind.ObvaDexGlobalConfiguration:
                    obj = JsonConvert.DeserializeObject<GlobalConfigurationResponse>(content);
                    break;
                case CallKind.ObvaDexWorkTimeListByYear:
                    obj = JsonConvert.DeserializeObject<WorkTimeListByYearResponse>(content);
                    break;
                case CallKind.ObvaDexWorkTimeListByMonth:
                    obj = JsonConvert.DeserializeObject<WorkTimeListByMonthResponse>(content);
                    break;
                case CallKind.ObvaDexWorkTimeListByWeek:
                    obj = JsonConvert.DeserializeObject<WorkTimeListByWeekResponse>(content);
                    break;
                // Reading a day, modifying it and copying a day all return WorkTimeByDayResponse,
                // so callers cannot tell these results apart by type alone.
                case CallKind.ObvaDexWorkTimeByDay:
                    obj = JsonConvert.DeserializeObject<WorkTimeByDayResponse>(content);
                    break;
                case CallKind.ObvaDexWorkTimeModify:
                    obj = JsonConvert.DeserializeObject<WorkTimeByDayResponse>(content);
                    break;
                case CallKind.ObvaDexModifyExpense:
                    obj = JsonConvert.DeserializeObject<ExpenseModifyResponse>(content);
                    break;
                case CallKind.ObvaDexPlanificationProjectList:
                    obj = JsonConvert.DeserializeObject<ProjectListResponse>(content);
                    break;
                case CallKind.ObvaDexProjectDetail:
                    obj = JsonConvert.DeserializeObject<ProjectInfoResponse>(content);
                    break;
                case CallKind.ObvaDexValidationEmployees:
                    obj = JsonConvert.DeserializeObject <ValidationEmployeesResponse> (content);
                    break;
                case CallKind.ObvaDexValidationDays:
                    obj = JsonConvert.DeserializeObject <ValidationDaysEntriesResponse> (content);
                    break;
                case CallKind.ObvaDexValidationDay:
                    obj = JsonConvert.DeserializeObject <ValidationDayChangeResponse> (content);
                    break;
                case CallKind.ObvaDexValidationDaysEntriesForCheckRequest:
                    obj = JsonConvert.DeserializeObject<ValidationDaysEntriesForCheckResponse>(content);
                    break;
                case CallKind.ObvaDexValidationAgain:
                    obj = JsonConvert.DeserializeObject<ValidationAgainResponse>(content);
                    break;
                case CallKind.ObvaDexValidationProjectsForPm:
                    obj = JsonConvert.DeserializeObject<ValidationProjectsForPmResponse>(content);
                    break;
                case CallKind.ObvaDexProjectsForFurniture:
                    obj = JsonConvert.DeserializeObject<ProjectsForFurnitureResponse>(content);
                    break;
                // Reading and changing a project's furniture share FurnitureForProjectResponse.
                case CallKind.ObvaDexFurnitureForProject:
                    obj = JsonConvert.DeserializeObject<FurnitureForProjectResponse>(content);
                    break;
                case CallKind.ObvaDexChangeFurnitureForProject:
                    obj = JsonConvert.DeserializeObject<FurnitureForProjectResponse>(content);
                    break;
                case CallKind.ObvaDexModifyTravelTime:
                    obj = JsonConvert.DeserializeObject<TravelTimeModifyResponse>(content);
                    break;
                // Creating or modifying a project and saving that change both decode to
                // ProjectCreateOrModifyResponse.
                case CallKind.ObvaDexCreateOrModifyProject:
                    obj = JsonConvert.DeserializeObject<ProjectCreateOrModifyResponse>(content);
                    break;
                case CallKind.ObvaDexSaveCreateOrModifyProject:
                    obj = JsonConvert.DeserializeObject<ProjectCreateOrModifyResponse>(content);
                    break;
                case CallKind.ObvaDexGeoLocalization:
                    obj = JsonConvert.DeserializeObject<GeolocalizationResponse>(content);
                    break;
                case CallKind.ObvaDexCopyDay:
                    obj = JsonConvert.DeserializeObject<WorkTimeByDayResponse>(content);
                    break;
                case CallKind.ObvaDexTimeClockParameters:
                    obj = JsonConvert.DeserializeObject<TimeClockParametersResponse>(content);
                    break;
                case CallKind.ObvaDexTimeClockServerTime:
                    obj = JsonConvert.DeserializeObject<TimeClockServerTimeResponse>(content);
                    break;
                case CallKind.ObvaDexIsDateToday:
                    obj = JsonConvert.DeserializeObject<IsDateTodayResponse>(content);
                    break;
                case CallKind.PrinoVexScanId:
                    obj = JsonConvert.DeserializeObject<ScanIdResponse>(content);
                    break;
            }

            // This is logged whether or not a case matched, so the line alone does not mean obj is
            // non-null.
            Logger.LogDebug("Call [" + call.Id + "] " + call.CallKind + " deserialized");
            return obj;
        }
    }
}
