/*
 * Turns the body of a successful API response into an object for the caller. Media downloads
 * (picture, video, sound) are streamed to a file under a temporary name and then renamed, and a
 * FileDownload object is returned instead of parsed data. Every other kind is read as text and
 * deserialized with Newtonsoft.Json into the type chosen by its CallKind. ApiCaller awaits the
 * public ParseJson inside its try block, so any exception thrown here reaches the UI callback as
 * the call's error.
 */
namespace MobileApp.Logic.Services;

using System;
using System.IO;
using System.Threading.Tasks;

using Microsoft.Maui.Controls;
using MobileApp.Common.ApiContainer;
using MobileApp.DataObjects.Helper;
using MobileApp.PlatformsHooks;
using Newtonsoft.Json;

/// <summary>
/// Provides the parsing facilities for API's call results.
/// </summary>
public static class DownloadParser
{
    /// <summary>
    /// Parses the json recieved from the call.
    /// </summary>
    /// <param name="call">The original call parameters.</param>
    /// <param name="responseStream">The response stream.</param>
    public static async Task<object?> ParseJson(CallerWaiting call, Stream responseStream)
    {
        // Media kinds need Parameters[1] (passed to the hook as the first argument) and
        // Parameters[2] (the final name) to be strings. A shorter array or a non-string entry
        // throws on the casts below.
        if (call.CallKind is
            CallKind.DownloadPicture or
            CallKind.DownloadVideo or
            CallKind.DownloadSound)
        {
            IFileSystemHook fileSystemHook = DependencyService.Get<IFileSystemHook>();
            // The file system hook is resolved on each call through the MAUI DependencyService, so
            // a platform implementation must be registered.
            await fileSystemHook.CheckAndCreateFolderAsync(string.Empty, "temp");

            // having an already existing file of the same name must be completely unlikely
            string temporaryFile = Guid.NewGuid().ToString() + ".tmp";

            // download the file
            await fileSystemHook.WriteStreamAsync((string)call.Parameters![1]!, temporaryFile, responseStream);

            // move the file to its destination, if it exists
            if (fileSystemHook.Exists((string)call.Parameters![1]!, temporaryFile))
            {
                // The rename runs only when the write left a file behind.
                await fileSystemHook.RenameFileAsync((string)call.Parameters![1]!, temporaryFile, (string)call.Parameters![2]!);
            }

            // A FileDownload is returned even when the rename was skipped.
            return new FileDownload();
        }
        else
        {
            using StreamReader sr = new StreamReader(responseStream);

            // Non-media bodies are read fully into memory before any parsing starts.
            string responseJson = await sr.ReadToEndAsync();

            return ParseJson(call, responseJson);
        }
    }

    /// <summary>
    /// Logs completion with the call id so it can be matched to the "Call [id]" line ApiCaller
    /// writes before the request.
    /// </summary>
    private static object? ParseJson(CallerWaiting callerWaiting, string responseJson)
    {
        ArgumentNullException.ThrowIfNull(callerWaiting, nameof(callerWaiting));

        Logger.LogDebug("Call [" + callerWaiting.Id + "] " + callerWaiting.CallKind + " done");

        return DecodeKind(callerWaiting, responseJson);
    }

    /// <summary>
    /// Kinds without a case fall to default and return null. A body that Newtonsoft reads as JSON
    /// null also returns null.
    /// </summary>
    private static object? DecodeKind(CallerWaiting call, string content)
    {
        object? decodedObj = null;

        switch (call.CallKind)
        {
            case CallKind.DataVersion:
                decodedObj = JsonConvert.DeserializeObject<DataVersion>(content);
                break;

            // Both app-list kinds deserialize into the same AppsList shape.
            case CallKind.AllApps:
            case CallKind.AllDemoApps:
                decodedObj = JsonConvert.DeserializeObject<AppsList>(content);
                break;

            case CallKind.CreateNotification:
                decodedObj = JsonConvert.DeserializeObject<CreateNotificationResult>(content);
                break;

            case CallKind.SendForm:
                decodedObj = JsonConvert.DeserializeObject<SendFormResult>(content);
                break;

            // Three kinds share the DataContent result type.
            case CallKind.GetApp:
            case CallKind.DataContent:
            case CallKind.GetDemoApp:
                decodedObj = JsonConvert.DeserializeObject<DataContent>(content);
                break;

            case CallKind.GetMapRoute:
                decodedObj = JsonConvert.DeserializeObject<GetMapRouteResponse>(content);
                break;

            case CallKind.GetAvailableLinkablePages:
                decodedObj = JsonConvert.DeserializeObject<AvailableLinkablePagesResponse>(content);
                break;

            default:
                break;
        }

        Logger.LogDebug("Call [" + call.Id + "] " + call.CallKind + " deserialized");

        return decodedObj;
    }
}
