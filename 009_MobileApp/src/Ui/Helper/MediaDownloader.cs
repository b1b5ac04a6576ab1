/*
 * Keeps the device's offline media folders in step with the picture, video and sound lists held by
 * UiHelper, and also fetches single audio files on demand. A sync runs in three chained phases:
 * pictures, then videos, then sounds. Each phase makes sure its folder exists, deletes local files
 * that are no longer listed (except bundled initial assets), builds a queue of missing files and
 * hands only the head of that queue to the page's caller queue. FileDownloaded is the re-entry
 * point after each finished download: it pops the queue, then enqueues the next file or starts the
 * next phase. The queues, counters and downloadingMedia field are shared by these steps and drive
 * the progress properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Net.Http;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using Xamarin.Forms;
using MobileApp.Helpers;
using MobileApp.Specific.Logic;
using MobileApp.Common.ApiContainer;
using MobileApp.Ui.Container;
using MobileApp.Logic.Platform.Hook;
using MobileApp.Resources;
using System.Net.Http.Headers;
using Plugin.Connectivity;
using MobileApp.Common.Helper;

namespace MobileApp.Ui.Helper
{
    /// <summary>
    /// One instance holds the state of one sync at a time; starting a phase replaces that phase's
    /// queue and counters, so two syncs running on the same instance would share and overwrite the
    /// same lists.
    /// </summary>
    public class MediaDownloader
    {
        /// <summary>
        /// These names are joined with Path.Combine into relative paths such as medias/pictures.
        /// FileDownloaded tells media kinds apart by comparing against those same combined paths,
        /// so renaming one changes both where files are stored and that match.
        /// </summary>
        public const string MediasFolder = "medias";
        public const string PicturesFolder = "pictures";
        public const string VideosFolder = "videos";
        public const string SoundsFolder = "audios";
        /// <summary>
        /// Holds subfolders whose own pictures, videos and audios folders are emptied by
        /// ClearAllMedias; the sync phases never read or write it.
        /// </summary>
        public const string SpecificFolder = "specific";
        public const string ApplicationFolder = "app";

        private AnalyticsTrackingHelper analyticsTrackers = AnalyticsTrackingHelper.SharedAnalyticsTrackingHelper;

        //dependency service for file managing
        IFileSystemHook fileSystemHook = DependencyService.Get<IFileSystemHook>();

        /// <summary>
        /// Set to true once a download is allowed, whether by Wi-Fi or by the user's answer, and
        /// never reset here. Later phases and later syncs on this instance therefore start
        /// downloading without asking again, even off Wi-Fi.
        /// </summary>
        private bool downloadProcessAccepted;

        /// <summary>
        /// Which phase is enqueuing downloads. It stays null until the first Confirmed method runs,
        /// and while null the progress properties report 100 percent and 0 of 0.
        /// </summary>
        private CallKind? downloadingMedia = null;

        /// <summary>
        /// Pending files of the picture phase. The head is the file currently queued for download
        /// and is removed in FileDownloaded when it completes. Each scan assigns a new list rather
        /// than clearing this one.
        /// </summary>
        private volatile IList<ImageDownloadRequest> picturesToDownload = new List<ImageDownloadRequest>();
        /// <summary>
        /// Count and total are reset only when a phase has something to download, and they feed
        /// PercentageDownload, ProgressCount and ProgressTotal.
        /// </summary>
        private volatile int pictureDownloadedCount;
        private volatile int pictureTotalCount;
        private volatile IList<string> videosToDownload = new List<string>();
        private volatile int videoDownloadedCount;
        private volatile int videoTotalCount;
        private volatile IList<string> soundsToDownload = new List<string>();
        private volatile int soundDownloadedCount;
        private volatile int soundTotalCount;
        /// <summary>
        /// Reset to false by DownloadAllMedias. When true, IsBusy reports false and FileDownloaded
        /// ends the chain without enqueuing anything further.
        /// </summary>
        private volatile bool isDownloadCancelled; // abort the current media synchronization

        public bool IsDownloadCancelled
        {
            get { return isDownloadCancelled; }
            set { isDownloadCancelled = value; }
        }

        /// <summary>
        /// Supplies the progress dialog, the caller queue and the fallback page for the download
        /// prompt. The sync methods dereference it, so only the single audio file methods work on
        /// an instance built without a page.
        /// </summary>
        private PageBase pageBase;

        /// <summary>
        /// Raised only by the single audio file path: after a successful download, and also when
        /// the file name is empty or the file is already present. OnFileError carries the source
        /// name in StringEventArgs.
        /// </summary>
        public EventHandler OnFileDownloaded;
        public EventHandler OnFileError;

        public MediaDownloader(PageBase pageBase = null)
        {
            this.pageBase = pageBase;
        }

        /// <summary>
        /// True while any of the three pending queues still holds an item, unless the sync has been
        /// cancelled.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                if (isDownloadCancelled)
                    return false;
                return picturesToDownload.Count > 0 || videosToDownload.Count > 0 || soundsToDownload.Count > 0;
            }
        }

        /// <summary>
        /// Integer percentage of the active phase, truncated: 3 of 8 pictures gives 300 / 8 = 37.
        /// The phase is chosen by downloadingMedia, so the value starts again from 0 when the next
        /// phase begins downloading.
        /// </summary>
        public int PercentageDownload
        {
            get
            {
                switch (downloadingMedia)
                {
                    case CallKind.DownloadPicture:
                        return pictureDownloadedCount * 100 / pictureTotalCount;
                    case CallKind.DownloadVideo:
                        return videoDownloadedCount * 100 / videoTotalCount;
                    case CallKind.DownloadSound:
                        return soundDownloadedCount * 100 / soundTotalCount;
                }

                return 100;
            }
        }

        /// <summary>
        /// Uses the same phase selection as PercentageDownload; FileDownloaded passes it with
        /// ProgressTotal to the dialog's progress display.
        /// </summary>
        public int ProgressCount
        {
            get
            {
                switch (downloadingMedia)
                {
                    case CallKind.DownloadPicture:
                        return pictureDownloadedCount;
                    case CallKind.DownloadVideo:
                        return videoDownloadedCount;
                    case CallKind.DownloadSound:
                        return soundDownloadedCount;
                }

                return 0;
            }
        }

        public int ProgressTotal
        {
            get
            {
                switch (downloadingMedia)
                {
                    case CallKind.DownloadPicture:
                        return pictureTotalCount;
                    case CallKind.DownloadVideo:
                        return videoTotalCount;
                    case CallKind.DownloadSound:
                        return soundTotalCount;
                }

                return 0;
            }
        }

        /// <summary>
        /// Entry point of a full sync: it clears any earlier cancellation and starts the picture
        /// phase, which chains into videos and sounds. Returns true when the chain ended with
        /// nothing left to fetch or the user declined. Returns false when a download was handed to
        /// the caller queue and the rest proceeds through FileDownloaded, or when no data content
        /// is loaded.
        /// </summary>
        public async Task<bool> DownloadAllMedias()
        {
            isDownloadCancelled = false;
            return await DownloadAllPictures();
        }

        private async Task<bool> DownloadAllPictures()
        {
            // Without loaded content nothing is scanned, deleted or downloaded, and the result is
            // false.
            if (LogicState.CurrentDataContent == null)
                return false;

            // Dialog labels are set through the main-thread helper; this phase labels the dialog
            // as pictures.
            UiHelper.BeginInvokeOnMainThreadSafe(delegate
            {
                pageBase.ProgressDialogHook.DisplayLabels(GlobalResources.DownloadInProgress, GlobalResources.MediaPictures);
            });

            // Server names and requests are kept in parallel lists: names for matching against
            // local files, requests for what to enqueue.
            IList<string> neededPictureNames = new List<string>();
            List<ImageDownloadRequest> neededPictureRequests = new List<ImageDownloadRequest>();

            picturesToDownload = new List<ImageDownloadRequest>();
            IList<string> picturesToDelete = new List<string>();

            //check and create medias folder if it doesn't exist
            await fileSystemHook.CheckAndCreateFolderAsync(string.Empty, MediasFolder);

            //check and create picture folder if it doesn't exist
            await fileSystemHook.CheckAndCreateFolderAsync(MediasFolder, PicturesFolder);

            //list all picture files already in device folder
            var localPictures = (await fileSystemHook.GetFilesAsync(Path.Combine(MediasFolder, PicturesFolder))).ToList();

            //list all pictures from server
            foreach (var picture in UiHelper.AllOfflinePictures)
            {
                if (!string.IsNullOrEmpty(picture.FileName))
                {
                    // The local file name is the text after the last slash, so pics/a/cat.jpg
                    // gives cat.jpg. A name with no slash is used whole, because LastIndexOf
                    // returns -1 and adding 1 starts at 0. Two server entries ending in the same
                    // name map to one local file.
                    var neededFile = picture.FileName.Substring(picture.FileName.LastIndexOf("/", StringComparison.Ordinal) + 1);
                    neededPictureNames.Add(neededFile);
                    neededPictureRequests.Add(picture);
                }
            }

            // Local files whose names match no server entry are stale; List.Contains compares them
            // as exact, case-sensitive strings.
            foreach (var localPicture in localPictures)
            {
                if (!neededPictureNames.Contains(localPicture))
                {
                    picturesToDelete.Add(localPicture);
                }
            }

            //check if pictures from server not already in device
            foreach (var neededPictureRequest in neededPictureRequests)
            {
                var neededFile =
                    neededPictureRequest.FileName.Substring(neededPictureRequest.FileName.LastIndexOf("/",
                        StringComparison.Ordinal) + 1);
                // Presence is decided by file name alone; the contents and size of an existing
                // file are not checked.
                if (!localPictures.Contains(neededFile))
                {
                    picturesToDownload.Add(neededPictureRequest);
                }
            }

            //delete local files that are not on server anymore
            foreach (var pictureToDelete in picturesToDelete)
            {
                // Files listed as keys of InitialAssetsToCopy are kept even when the server no
                // longer lists them.
                if (!SpecificLogicConstants.InitialAssetsToCopy.Keys.Contains(pictureToDelete))
                {
                    await
                        fileSystemHook.DeleteFileAsync(Path.Combine(MediasFolder, PicturesFolder),
                            pictureToDelete);
                }
            }


            // Counters are reset only when there is work; a phase with nothing missing falls
            // straight through to the next one.
            if (picturesToDownload.Count > 0)
            {
                pictureTotalCount = picturesToDownload.Count;
                pictureDownloadedCount = 0;

                // If the user declines, the expression short-circuits to true and nothing is
                // enqueued. If downloads are allowed, the Confirmed method enqueues the first
                // picture and yields false.
                return !await CheckForDownloadAuthorization() || DownloadAllPicturesConfirmed();
            }

            return await DownloadAllVideos();
        }

        /// <summary>
        /// Marks pictures as the active phase for progress and enqueues only the head of the queue.
        /// It returns false because that download is still pending. The empty-queue branch passes
        /// straight on to the video Confirmed step.
        /// </summary>
        private bool DownloadAllPicturesConfirmed()
        {
            downloadingMedia = CallKind.DownloadPicture;

            //download each picture
            if (picturesToDownload != null && picturesToDownload.Count > 0)
            {
                var filename =
                    picturesToDownload[0].FileName.Substring(picturesToDownload[0].FileName.LastIndexOf("/",
                        StringComparison.Ordinal) + 1);
                var callerWaiting = new CallerWaiting(CallKind.DownloadPicture, UiHelper.LanguageForApiCall, true,
                    picturesToDownload[0], Path.Combine(MediasFolder, PicturesFolder), filename);
                // The enqueue is not awaited here; the result false tells callers that the phase
                // is still in progress.
                pageBase.EnqueueCaller(callerWaiting);

                return false;
            }

            return DownloadAllVideosConfirmed();
        }

        /// <summary>
        /// Runs the same scan, prune and enqueue steps as the picture phase, applied to the plain
        /// URL strings of UiHelper.AllOfflineVideos.
        /// </summary>
        private async Task<bool> DownloadAllVideos()
        {
            UiHelper.BeginInvokeOnMainThreadSafe(delegate
            {
                pageBase.ProgressDialogHook.DisplayLabels(GlobalResources.DownloadInProgress, GlobalResources.MediaVideos);
            });

            IList<string> localVideos = new List<string>();
            IList<string> neededVideoNames = new List<string>();
            IList<string> neededVideoUrls = new List<string>();

            videosToDownload = new List<string>();
            IList<string> videosToDelete = new List<string>();

            //check and create medias folder if it doesn't exist
            await fileSystemHook.CheckAndCreateFolderAsync(string.Empty, MediasFolder);


            //check and create video folder if it doesn't exist
            await fileSystemHook.CheckAndCreateFolderAsync(MediasFolder, VideosFolder);

            //list all video files already in device folder
            var localFolderNames = await fileSystemHook.GetFilesAsync(Path.Combine(MediasFolder, VideosFolder));
            foreach (var localFileName in localFolderNames)
            {
                localVideos.Add(localFileName);
            }

            foreach (var video in UiHelper.AllOfflineVideos)
            {
                var neededFile = video.Substring(video.LastIndexOf("/") + 1);
                neededVideoNames.Add(neededFile);
                neededVideoUrls.Add(video);
            }

            foreach (var localVideo in localVideos)
            {
                if (!neededVideoNames.Contains(localVideo))
                {
                    videosToDelete.Add(localVideo);
                }
            }

            //check if videos from server not already in device
            foreach (var neededVideoUrl in neededVideoUrls)
            {
                var neededFile = neededVideoUrl.Substring(neededVideoUrl.LastIndexOf("/") + 1);
                if (!localVideos.Contains(neededFile))
                {
                    videosToDownload.Add(neededVideoUrl);
                }
            }

            //delete local files that are not on server anymore
            foreach (var videoToDelete in videosToDelete)
            {
                if (!SpecificLogicConstants.InitialAssetsToCopy.Keys.Contains(videoToDelete))
                {
                    await fileSystemHook.DeleteFileAsync(Path.Combine(MediasFolder, VideosFolder), videoToDelete);
                }
            }


            if (videosToDownload.Count > 0)
            {
                videoTotalCount = videosToDownload.Count;
                videoDownloadedCount = 0;

                return !await CheckForDownloadAuthorization() || DownloadAllVideosConfirmed();
            }

            // No video to fetch, so the sound phase starts within the same call.
            return await DownloadAllSounds();
        }

        private bool DownloadAllVideosConfirmed()
        {
            downloadingMedia = CallKind.DownloadVideo;

            //download each video
            if (videosToDownload != null && videosToDownload.Count > 0)
            {
                var filename = videosToDownload[0].Substring(videosToDownload[0].LastIndexOf("/", StringComparison.Ordinal) + 1);
                var callerWaiting = new CallerWaiting(CallKind.DownloadVideo, UiHelper.LanguageForApiCall, true,
                    videosToDownload[0], Path.Combine(MediasFolder, VideosFolder), filename);
                pageBase.EnqueueCaller(callerWaiting);

                return false;
            }

            return DownloadAllSoundsConfirmed();
        }

        /// <summary>
        /// Third and last phase of the chain, using the same pattern as the other two.
        /// </summary>
        private async Task<bool> DownloadAllSounds()
        {
            UiHelper.BeginInvokeOnMainThreadSafe(delegate
            {
                pageBase.ProgressDialogHook.DisplayLabels(GlobalResources.DownloadInProgress, GlobalResources.MediaSounds);
            });

            IList<string> neededSoundNames = new List<string>();
            IList<string> neededSoundUrls = new List<string>();

            soundsToDownload = new List<string>();

            //check and create medias folder if it doesn't exist
            await fileSystemHook.CheckAndCreateFolderAsync(string.Empty, MediasFolder);


            //check and create sound folder if it doesn't exist
            await fileSystemHook.CheckAndCreateFolderAsync(MediasFolder, SoundsFolder);

            //list all sound files already in device folder
            var localSounds = (await fileSystemHook.GetFilesAsync(Path.Combine(MediasFolder, SoundsFolder))).ToList();

            //list all sounds from server
            foreach (var sound in UiHelper.AllOfflineSounds)
            {
                var neededFile = sound.Substring(sound.LastIndexOf("/", StringComparison.Ordinal) + 1);
                neededSoundNames.Add(neededFile);
                neededSoundUrls.Add(sound);
            }

            // Same stale-file selection as the other phases, written as a LINQ filter.
            var soundsToDelete = localSounds.Where(sound => !neededSoundNames.Contains(sound)).ToList();

            //check if sounds from server not already in device
            foreach (var neededSoundUrl in neededSoundUrls)
            {
                var neededFile = neededSoundUrl.Substring(neededSoundUrl.LastIndexOf("/", StringComparison.Ordinal) + 1);
                if (!localSounds.Contains(neededFile))
                {
                    soundsToDownload.Add(neededSoundUrl);
                }
            }

            //delete local files that are not on server anymore
            foreach (var soundToDelete in soundsToDelete)
            {
                if (!SpecificLogicConstants.InitialAssetsToCopy.Keys.Contains(soundToDelete))
                {
                    await fileSystemHook.DeleteFileAsync(Path.Combine(MediasFolder, SoundsFolder), soundToDelete);
                }
            }

            if (soundsToDownload.Count > 0)
            {
                soundTotalCount = soundsToDownload.Count;
                soundDownloadedCount = 0;

                return !await CheckForDownloadAuthorization() || DownloadAllSoundsConfirmed();
            }

            // Nothing is missing in the last phase, so the whole sync is complete.
            return true;
        }

        /// <summary>
        /// Unlike the other Confirmed methods there is no next phase, so an empty queue returns
        /// true.
        /// </summary>
        private bool DownloadAllSoundsConfirmed()
        {
            downloadingMedia = CallKind.DownloadSound;

            //download each sound
            if (soundsToDownload != null && soundsToDownload.Count > 0)
            {
                var filename = soundsToDownload[0].Substring(soundsToDownload[0].LastIndexOf("/", StringComparison.Ordinal) + 1);
                var callerWaiting = new CallerWaiting(CallKind.DownloadSound, UiHelper.LanguageForApiCall, true,
                    soundsToDownload[0], Path.Combine(MediasFolder, SoundsFolder), filename);
                pageBase.EnqueueCaller(callerWaiting);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Continues a sync after one queued download finishes, taking the CallerWaiting that was
        /// enqueued. It counts the file and removes it from its phase queue. It then either
        /// enqueues the next file of that phase and returns false, or runs the scan of the
        /// following phase; true means the chain has ended. Example: with pictures [a, b] pending,
        /// finishing a enqueues b and returns false, and finishing b then runs DownloadAllVideos.
        /// </summary>
        public async Task<bool> FileDownloaded(CallerWaiting callerWaiting)
        {
            // A cancelled sync ends here: nothing is counted or enqueued, and true reports the
            // chain as finished.
            if (IsDownloadCancelled)
            {
                return true;
            }

            UiHelper.BeginInvokeOnMainThreadSafe(delegate
            {
                pageBase.ProgressDialogHook.CurrentProgress(ProgressCount, ProgressTotal);
            });

            // The media kind is recognised from the folder path parameter set when the caller was
            // built; a caller with any other folder falls through to the final return true.
            if ((string)callerWaiting.Parameters[1] == Path.Combine(MediasFolder, PicturesFolder))
            {
                pictureDownloadedCount++;
                // Parameters[0] is the queued item itself, so this removes the picture that was
                // just downloaded.
                picturesToDownload.Remove((ImageDownloadRequest)callerWaiting.Parameters[0]);

                if (picturesToDownload.Count > 0)
                {
                    var filename =
                        picturesToDownload[0].FileName.Substring(picturesToDownload[0].FileName.LastIndexOf("/",
                            StringComparison.Ordinal) + 1);
                    var newCallerWaiting = new CallerWaiting(CallKind.DownloadPicture, UiHelper.LanguageForApiCall, true,
                        picturesToDownload[0], Path.Combine(MediasFolder, PicturesFolder), filename);
                    await pageBase.EnqueueCaller(newCallerWaiting);

                    return false;
                }

                // Last picture done: the video phase is scanned and started, and its result
                // becomes this call's result.
                return await DownloadAllVideos();
            }

            if ((string)callerWaiting.Parameters[1] == Path.Combine(MediasFolder, VideosFolder))
            {
                videoDownloadedCount++;
                videosToDownload.Remove((string)callerWaiting.Parameters[0]);

                if (videosToDownload.Count > 0)
                {
                    var filename = videosToDownload[0].Substring(videosToDownload[0].LastIndexOf("/", StringComparison.Ordinal) + 1);
                    var newCallerWaiting = new CallerWaiting(CallKind.DownloadVideo, UiHelper.LanguageForApiCall, true,
                        videosToDownload[0], Path.Combine(MediasFolder, VideosFolder), filename);
                    await pageBase.EnqueueCaller(newCallerWaiting);

                    return false;
                }

                // Last video done: the sound phase is scanned and started in the same way.
                return await DownloadAllSounds();
            }

            if ((string)callerWaiting.Parameters[1] == Path.Combine(MediasFolder, SoundsFolder))
            {
                soundDownloadedCount++;
                soundsToDownload.Remove((string)callerWaiting.Parameters[0]);

                if (soundsToDownload.Count > 0)
                {
                    var filename = soundsToDownload[0].Substring(soundsToDownload[0].LastIndexOf("/", StringComparison.Ordinal) + 1);
                    var newCallerWaiting = new CallerWaiting(CallKind.DownloadSound, UiHelper.LanguageForApiCall, true,
                        soundsToDownload[0], Path.Combine(MediasFolder, SoundsFolder), filename);
                    await pageBase.EnqueueCaller(newCallerWaiting);

                    return false;
                }

                // Last sound done, so the sync chain is complete.
                return true;
            }

            return true;
        }

        /// <summary>
        /// Clear all media folders on device
        /// </summary>
        public async Task ClearAllMedias()
        {
            //check and create medias folder if it doesn't exist
            await fileSystemHook.CheckAndCreateFolderAsync(string.Empty, MediasFolder);


            //check and create each media folder if it doesn't exist
            string[] mediaFolders = { PicturesFolder, VideosFolder, SoundsFolder };

            // Every file in each media folder is deleted, including the initial assets that the
            // sync phases keep. Each folder is created first if missing, so listing never targets
            // an absent folder.
            foreach (var mediaFolder in mediaFolders)
            {
                await fileSystemHook.CheckAndCreateFolderAsync(MediasFolder, mediaFolder);
                //list all files already in device folder
                var localPictures = (await fileSystemHook.GetFilesAsync(Path.Combine(MediasFolder, mediaFolder)));

                foreach (var localPicture in localPictures)
                {
                    await fileSystemHook.DeleteFileAsync(Path.Combine(MediasFolder, mediaFolder),
                        localPicture);
                }
            }

            // Each subfolder of the specific folder has its pictures, videos and audios files
            // emptied in the same way; the subfolders themselves are left in place.
            await fileSystemHook.CheckAndCreateFolderAsync(string.Empty, SpecificFolder);
            var specificFolders = await fileSystemHook.GetSubFoldersAsync(SpecificFolder);
            foreach (var specificFolder in specificFolders)
            {
                foreach (var mediaFolder in mediaFolders)
                {
                    await fileSystemHook.CheckAndCreateFolderAsync(specificFolder, mediaFolder);

                    var localFiles = await fileSystemHook.GetFilesAsync(Path.Combine(specificFolder, mediaFolder));
                    foreach (var localFile in localFiles)
                    {
                        await
                            fileSystemHook.DeleteFileAsync(Path.Combine(specificFolder, mediaFolder),
                                localFile);
                    }
                }
            }
        }

        /// <summary>
        /// Prefers the current navigation page and falls back to the owning page; this page hosts
        /// the download confirmation alert.
        /// </summary>
        Page SafePage => NavigationState.NavigationPage ?? pageBase.Page;

        /// <summary>
        /// Decides whether downloads may start. The answer is yes at once on a Wi-Fi or desktop
        /// connection or after an earlier acceptance; otherwise the user is asked. A yes from any
        /// of these sources is remembered in downloadProcessAccepted.
        /// </summary>
        private async Task<bool> CheckForDownloadAuthorization()
        {
            // A missing connectivity plugin instance or no connection counts as not Wi-Fi, which
            // leads to the prompt.
            var isWifi = CrossConnectivity.Current != null && CrossConnectivity.Current.IsConnected
                    && (CrossConnectivity.Current.ConnectionTypes.Contains(Plugin.Connectivity.Abstractions.ConnectionType.WiFi)
                    || CrossConnectivity.Current.ConnectionTypes.Contains(Plugin.Connectivity.Abstractions.ConnectionType.Desktop));

            bool willDownload = downloadProcessAccepted || isWifi;
            if (!willDownload)
            {

                // Awaits the user's answer; DisplayAlert returns true for the Yes button.
                willDownload = await SafePage.DisplayAlert(GlobalResources.GlobalConfirm, GlobalResources.DownloadAllMediasQuestion, GlobalResources.Yes, GlobalResources.No);
            }

            if (willDownload)
            {
                downloadProcessAccepted = true;
                return true;
            }

            return false;
        }

        public async Task LogAllFiles()
        {
            await fileSystemHook.LogAllFiles(string.Empty);
        }

        /// <summary>
        /// Fire-and-forget variant of DownloadAudioFileAsync with the same steps. Being async void
        /// it can't be awaited, so callers learn the outcome only through OnFileDownloaded or
        /// OnFileError.
        /// </summary>
        public async void DownloadAudioFile(string fileSourceName, string soundFolderPath)
        {
            // Strips any path before the last slash, so sounds/intro.mp3 gives intro.mp3; a null,
            // empty or slash-free name is kept as it is.
            string fileName = (!string.IsNullOrEmpty(fileSourceName) && fileSourceName.Contains("/"))
                            ? fileSourceName.Substring(fileSourceName.LastIndexOf("/", StringComparison.Ordinal) + 1)
                            : fileSourceName;

            //check and create medias folder if it doesn't exist
            await fileSystemHook.CheckAndCreateFolderAsync(string.Empty, MediasFolder);

            //check and create sound folder if it doesn't exist
            await fileSystemHook.CheckAndCreateFolderAsync(MediasFolder, SoundsFolder);

            // An empty name is treated as done: the success event is raised and no request is
            // made.
            if (string.IsNullOrEmpty(fileName))
            {
                OnFileDownloaded?.Invoke(this, new EventArgs());
                return;
            }

            // A file already present in soundFolderPath is not fetched again and is reported as
            // downloaded. This check uses soundFolderPath, while the folders created above are
            // always medias/audios.
            if (fileSystemHook.Exists(soundFolderPath, fileName))
            {
                OnFileDownloaded?.Invoke(this, new EventArgs());
                return;
            }

            await DownloadFileAndStoreLocally(fileSourceName, fileName, soundFolderPath);
        }

        /// <summary>
        /// Awaitable form of DownloadAudioFile. It completes after OnFileDownloaded or OnFileError
        /// has been invoked for this file, unless folder creation throws first.
        /// </summary>
        public async Task DownloadAudioFileAsync(string fileSourceName, string soundFolderPath)
        {
            string fileName = (!string.IsNullOrEmpty(fileSourceName) && fileSourceName.Contains("/"))
                            ? fileSourceName.Substring(fileSourceName.LastIndexOf("/", StringComparison.Ordinal) + 1)
                            : fileSourceName;

            //check and create medias folder if it doesn't exist
            await fileSystemHook.CheckAndCreateFolderAsync(string.Empty, MediasFolder);

            //check and create sound folder if it doesn't exist
            await fileSystemHook.CheckAndCreateFolderAsync(MediasFolder, SoundsFolder);

            if (string.IsNullOrEmpty(fileName))
            {
                OnFileDownloaded?.Invoke(this, new EventArgs());
                return;
            }

            if (fileSystemHook.Exists(soundFolderPath, fileName))
            {
                OnFileDownloaded?.Invoke(this, new EventArgs());
                return;
            }

            await DownloadFileAndStoreLocally(fileSourceName, fileName, soundFolderPath);
        }

        /// <summary>
        /// Downloads one sound outside the caller queue. The URL comes from
        /// ExternalApi.BuildCallUrl for a DownloadSound CallerWaiting, and the response stream goes
        /// to DownloadParser.ParseJson together with that caller, which carries the folder and file
        /// name. No exception escapes: every failure raises OnFileError with the source name.
        /// </summary>
        private async Task DownloadFileAndStoreLocally(string fileSourceName, string fileName, string soundFolderPath)
        {
            try
            {
                var callerWaiting = new CallerWaiting(CallKind.DownloadSound, UiHelper.LanguageForApiCall, true,
                    fileSourceName, soundFolderPath, fileName);
                var url = ExternalApi.BuildCallUrl(callerWaiting.CallKind, callerWaiting.Language,
                                                                 callerWaiting.Parameters);
                WebRequest httpWebrequest = WebRequest.Create(url);
                httpWebrequest.Method = "GET";
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
                    // A 30 second limit; a timeout surfaces as an exception and so ends in
                    // OnFileError.
                    client.Timeout = new TimeSpan(0, 0, 30);

                    try
                    {
                        using (HttpResponseMessage response = await client.GetAsync(url))
                        {
                            if (response.IsSuccessStatusCode)
                            {
                                await DownloadParser.ParseJson(callerWaiting, await response.Content.ReadAsStreamAsync());
                                OnFileDownloaded?.Invoke(this, new EventArgs());
                            }
                            else
                            {
                                // For a failure status this throws HttpRequestException, which
                                // sends the case into the catch below and so to OnFileError.
                                response.EnsureSuccessStatusCode();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        OnFileError?.Invoke(this, new StringEventArgs(fileSourceName));
                    }
                }
            }
            catch (Exception)
            {
                // Catches failures that happen before the request is sent, such as building the
                // caller or the URL.
                OnFileError?.Invoke(this, new StringEventArgs(fileSourceName));
            }
        }

        public void OnAppearing()
        {
        }

        public void OnDisappearing()
        {
        }
    }
}
