/*
 * Keeps the local media folders in step with the offline picture, video and sound lists and
 * downloads whatever is missing, one file at a time. DownloadAllMedias runs three stages in order:
 * pictures, then videos, then sounds. Each stage lists the needed file names, deletes local files
 * that are no longer needed, queues the missing ones, asks once for permission, and hands only the
 * first file to the page. The page reports each finished file through FileDownloaded, which
 * removes it, raises the stage counter, and enqueues the next file or scans the next stage. A
 * separate single-file path fetches one sound directly over HTTP and reports through the
 * OnFileDownloaded and OnFileError handlers.
 */
namespace MobileApp.Logic.Services
{
    using MobileApp.Common.ApiContainer;
    using MobileApp.Common.CustomEventArgs;
    using MobileApp.Logic.Helpers;
    using MobileApp.PlatformsHooks;
    using MobileApp.Translations;
    using MobileApp.Ui.Helpers;
    using MobileApp.Ui.Navigation;
    using MobileApp.Ui.Pages;

    /// <summary>
    /// One instance holds the state of a download run: the three queues, their counters, the
    /// current stage and the cached download consent. The page passed in receives the enqueued
    /// calls and the progress labels.
    /// </summary>
    public class MediaDownloader
    {
        /// <summary>
        /// Set from outside to stop the chain: FileDownloaded then returns true without enqueueing
        /// more, but a call already handed to the page is not withdrawn here. DownloadAllMedias
        /// resets it to false.
        /// </summary>
        public bool IsDownloadCancelled
        {
            get { return isDownloadCancelled; }
            set { isDownloadCancelled = value; }
        }
        /// <summary>
        /// These names are combined into medias/pictures, medias/videos and medias/audios.
        /// Parameters[1] of each queued call holds one of these combined paths, and FileDownloaded
        /// uses it to tell which stage a finished file belongs to.
        /// </summary>
        public const string MediasFolder = "medias";
        public const string PicturesFolder = "pictures";
        public const string VideosFolder = "videos";
        public const string SoundsFolder = "audios";
        /// <summary>
        /// Parent folder whose subfolders each get their pictures, videos and audios folders
        /// emptied by ClearAllMedias.
        /// </summary>
        public const string SpecificFolder = "specific";
        public const string ApplicationFolder = "app";

        /// <summary>
        /// Cached consent. Once the user says yes, or a check runs while on Wi-Fi, it stays true
        /// for the life of this instance, so later stages and later runs do not ask again.
        /// </summary>
        private bool downloadProcessAccepted = false;
        /// <summary>
        /// Current stage, null until one of the Confirmed methods runs. It selects which counters
        /// the three progress properties read.
        /// </summary>
        private CallKind? downloadingMedia = null;
        /// <summary>
        /// Each queue is replaced by a new list when its stage scans, and its head element is the
        /// one handed to the page for download. The fields are volatile, so every read fetches the
        /// current reference or count instead of a cached one.
        /// </summary>
        volatile private List<ImageDownloadRequest> picturesToDownload = new List<ImageDownloadRequest>();
        /// <summary>
        /// The total is set only when a stage finds at least one missing file, so it is non-zero
        /// for a stage that starts downloading through its own scan.
        /// </summary>
        volatile int pictureDownloadedCount = 0;
        volatile int pictureTotalCount = 0;

        volatile private List<string> videosToDownload = new List<string>();
        volatile int videoDownloadedCount = 0;
        volatile int videoTotalCount = 0;

        volatile private List<string> soundsToDownload = new List<string>();
        volatile int soundDownloadedCount = 0;
        volatile int soundTotalCount = 0;

        volatile private bool isDownloadCancelled = false;
        /// <summary>
        /// Platform file-system service, resolved once per instance. All folder creation, listing,
        /// existence checks and deletions go through it.
        /// </summary>
        IFileSystemHook fileSystemHook = DependencyService.Get<IFileSystemHook>();
        /// <summary>
        /// Null when the constructor default is used. The progress labels use null-conditional
        /// calls on it, but enqueueing downloads calls it directly.
        /// </summary>
        private PageBase pageBase;

        public MediaDownloader(PageBase pageBase = null)
        {
            this.pageBase = pageBase;
        }

        /// <summary>
        /// Busy means any of the three queues still holds an item. A set cancellation flag reports
        /// idle even when items are left.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                if (isDownloadCancelled)
                {
                    return false;
                }
                if ((picturesToDownload.Count > 0) || (videosToDownload.Count > 0) || (soundsToDownload.Count > 0))
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Integer percentage of the current stage only, rounded down by integer division: 3 of 12
        /// pictures gives 3*100/12 = 25. Before any stage has started, downloadingMedia is null and
        /// it reports 100.
        /// </summary>
        public int PercentageDownload
        {
            get
            {
                switch (downloadingMedia)
                {
                    case CallKind.DownloadPicture:
                        return  (pictureDownloadedCount * 100 / pictureTotalCount);
                    case CallKind.DownloadVideo:
                        return (videoDownloadedCount * 100 / videoTotalCount);
                    case CallKind.DownloadSound:
                        return (soundDownloadedCount * 100 / soundTotalCount);
                    default:
                        break;
                }

                return 100;
            }
        }
        /// <summary>
        /// Count of the current stage only, not of all three stages together; 0 before any stage
        /// has started.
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
                    default:
                        break;
                }

                return 0;
            }
        }
        /// <summary>
        /// Size of the current stage's queue as counted at its scan; 0 before any stage has
        /// started.
        /// </summary>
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
                    default:
                        break;
                }

                return 0;
            }
        }
        /// <summary>
        /// Entry point for a full run. It clears cancellation, then starts the picture stage, which
        /// chains on to videos and sounds. A false result usually means a download was enqueued and
        /// the rest continues through FileDownloaded; it is also false when there is no current
        /// data content. True means the chain ended, either with nothing to fetch or after the user
        /// refused.
        /// </summary>
        public async Task<bool> DownloadAllMedias()
        {
            isDownloadCancelled = false;
            return await DownloadAllPictures();
        }


        private async Task<bool> DownloadAllPictures()
        {
            // With no current data content it stops before creating or scanning any folder and
            // returns false.
            if (LogicState.CurrentDataContent == null)
            {
                return false;
            }

            // The label update is posted to the main thread; the scan continues without waiting
            // for it.
            UiHelper.BeginInvokeOnMainThreadSafe(() => 
                {
                    pageBase?.ProgressDialogDisplayLabels(GlobalResources.DownloadInProgress, GlobalResources.MediaPictures);
                });

            List<string> neededPictureNames = new List<string>();
            List<ImageDownloadRequest> neededPictureRequests = new List<ImageDownloadRequest>();
            picturesToDownload = new List<ImageDownloadRequest>();
            List<string> picturesToDelete = new List<string>();

            // Both folder levels are created before the listing below reads the pictures folder.
            await fileSystemHook.CheckAndCreateFolderAsync(string.Empty, MediasFolder);
            await fileSystemHook.CheckAndCreateFolderAsync(MediasFolder, PicturesFolder);
            var existingPictures = (await fileSystemHook.GetFilesAsync(Path.Combine(MediasFolder, PicturesFolder))).ToList<string>();
            // Local files are matched by the part of FileName after the last '/': a FileName of
            // a/b/cat.jpg gives cat.jpg. Requests with an empty FileName are skipped entirely.
            foreach (var picture in UiHelper.AllOfflinePictures)
            {
                if (!string.IsNullOrEmpty(picture.FileName))
                {
                    var picturefile = picture.FileName.Substring(picture.FileName.LastIndexOf('/') + 1);
                    neededPictureNames.Add(picturefile);
                    neededPictureRequests.Add(picture);
                }
            }

            // Stale files are those on disk whose names match no needed picture.
            foreach (string existingPicture in existingPictures)
            {
                if (!neededPictureNames.Contains(existingPicture))
                {
                    picturesToDelete.Add(existingPicture);
                }
            }

            // Missing pictures keep the whole request object, because the download call carries
            // the request rather than a name.
            foreach (var picreq in neededPictureRequests)
            {
                var picturefile = picreq.FileName.Substring(picreq.FileName.LastIndexOf('/') + 1);
                if (!existingPictures.Contains(picturefile))
                {
                    picturesToDownload.Add(picreq);
                }
            }

            // Files listed as keys of InitialAssetsToCopy are kept even when no longer needed.
            foreach (string pictureToDelete in picturesToDelete)
            {
                if (!MobileApp.Specific.Logic.SpecificLogicConstants.InitialAssetsToCopy.ContainsKey(pictureToDelete))
                {
                    await fileSystemHook.DeleteFileAsync(Path.Combine(MediasFolder, PicturesFolder), pictureToDelete);
                }
            }

            // Counters are reset before asking permission, so progress starts at 0 of N. If the
            // user refuses, the run ends here with true and the video and sound stages are not
            // scanned.
            if (picturesToDownload.Count > 0)
            {
                pictureTotalCount = picturesToDownload.Count;
                pictureDownloadedCount = 0;
                if (await CheckForDownloadAuthorization())
                {
                    return DownloadAllPicturesConfirmed();
                }
                else
                {
                    return true;
                }
                
            }

            // Nothing missing, so the run goes straight to the video stage.
            return await DownloadAllVideos();
        }

        /// <summary>
        /// Marks the picture stage as current and hands only the first queued request to the page;
        /// the others follow one by one as FileDownloaded reports each completion. The call
        /// parameters are the request, the target folder path and the bare file name, and
        /// FileDownloaded reads them back by position. With an empty queue it falls through to the
        /// video stage's Confirmed method.
        /// </summary>
        private bool DownloadAllPicturesConfirmed()
        {
            downloadingMedia = CallKind.DownloadPicture;
            if (picturesToDownload != null && picturesToDownload.Count > 0)
            {
                var picturefile = picturesToDownload[0].FileName.Substring(picturesToDownload[0].FileName.LastIndexOf('/') + 1);
                var callerWaiting = new CallerWaiting(CallKind.DownloadPicture, UiHelper.LanguageForApiCall, true, picturesToDownload[0], Path.Combine(MediasFolder, PicturesFolder), picturefile);
                pageBase.EnqueueCaller(callerWaiting);
                return false;
            }
            else
            {
                return DownloadAllVideosConfirmed();
            }
        }



        /// <summary>
        /// Same scan as for pictures, over UiHelper.AllOfflineVideos, whose entries are URL strings
        /// rather than request objects. Needed names are the text after the last '/', stale local
        /// files are deleted except initial assets, and missing URLs are queued.
        /// </summary>
        private async Task<bool> DownloadAllVideos()
        {
            UiHelper.BeginInvokeOnMainThreadSafe(() =>
            {
                pageBase?.ProgressDialogDisplayLabels(GlobalResources.DownloadInProgress, GlobalResources.MediaVideos);
            });
            List<string> localVideos = new List<string>();
            List<string> neededVideoNames = new List<string>();
            List<string> neededVideoUrls = new List<string>();
            videosToDownload = new List<string>();
            List<string> videosToDelete = new List<string>();

            await fileSystemHook.CheckAndCreateFolderAsync(string.Empty, MediasFolder);
            await fileSystemHook.CheckAndCreateFolderAsync(MediasFolder, VideosFolder);
            var existingVideos = await fileSystemHook.GetFilesAsync(Path.Combine(MediasFolder, VideosFolder));
            foreach (var existingVideo in existingVideos)
            {
                localVideos.Add(existingVideo);
            }

            foreach (var video in UiHelper.AllOfflineVideos)
            {
                string fileName = video.Substring(video.LastIndexOf('/') + 1);
                neededVideoNames.Add(fileName);
                neededVideoUrls.Add(video);
            }

            // Detect deleted videos, for example when we finish media or type of segment media list edition ,;
            // we delete from the server some videos which are no more required
            // if this video was downloaded locally and is no more required ==> we remove it from the device
            foreach (var localVideoName in localVideos)
            {
                if (!neededVideoNames.Contains(localVideoName))
                {
                    videosToDelete.Add(localVideoName);
                }
            }

            //load all video url which are not yet downloaded
            foreach (var neededVideoUrl in neededVideoUrls)
            {
                //Extract the video name from the video url
                string videoName = neededVideoUrl.Substring(neededVideoUrl.LastIndexOf('/') + 1);
                if (!localVideos.Contains(videoName))
                {
                    //this video is not yet downloaded 
                    //we add it to the list of vidoe which will be filled in the following step
                    videosToDownload.Add(neededVideoUrl);
                }
            }

            foreach (var videoToDelete in videosToDelete)
            {
                if (!MobileApp.Specific.Logic.SpecificLogicConstants.InitialAssetsToCopy.ContainsKey(videoToDelete))
                {
                    await fileSystemHook.DeleteFileAsync(Path.Combine(MediasFolder, VideosFolder), videoToDelete);
                }
                
            }

            // videos urls are already loaded from previous step
            // now, we start the actual download and save locally the downloaded video , based on the list we prepared!
            if (videosToDownload.Count > 0)
            {
                videoTotalCount = videosToDownload.Count;
                videoDownloadedCount = 0;
                // A refusal yields true and stops the run; otherwise the first video is enqueued
                // and false is returned.
                return !await CheckForDownloadAuthorization() || DownloadAllVideosConfirmed();
            }
            else
            {
                return await DownloadAllSounds();
            }
        }

        /// <summary>
        /// Video counterpart of the picture method. It marks the video stage as current and
        /// enqueues the first queued URL with the videos folder path, or falls through to the sound
        /// stage when the queue is empty.
        /// </summary>
        private bool DownloadAllVideosConfirmed()
        {
            downloadingMedia = CallKind.DownloadVideo;
            if (videosToDownload != null && videosToDownload.Count > 0)
            {
                var videoFile = videosToDownload[0].Substring(videosToDownload[0].LastIndexOf('/') + 1);
                var callerWaiting = new CallerWaiting(CallKind.DownloadVideo, UiHelper.LanguageForApiCall, true, videosToDownload[0], Path.Combine(MediasFolder, VideosFolder), videoFile);
                pageBase.EnqueueCaller(callerWaiting);
                return false;
            }
            else
            {
                return DownloadAllSoundsConfirmed();
            }
        }

        /// <summary>
        /// Permission is granted without asking when consent was given earlier or the device is on
        /// Wi-Fi; otherwise a yes/no alert is shown on SafePage. A yes is remembered in
        /// downloadProcessAccepted. A no is not remembered, so the next run asks again.
        /// </summary>
        private async Task<bool> CheckForDownloadAuthorization()
        {
            bool onWifi = TelmerixHelper.DeviceNetworkAccessOnWifi();
            // Non-short-circuit OR; both operands are already computed, so the result equals that
            // of ||.
            bool downloadProcess = downloadProcessAccepted | onWifi;
            if (!downloadProcess)
            {                    
                downloadProcess = await SafePage.DisplayAlert(GlobalResources.GlobalConfirm, GlobalResources.DownloadAllMediasQuestion, GlobalResources.Yes, GlobalResources.No);
            }

            if (downloadProcess)
            {
                downloadProcessAccepted = true;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Asks the file-system hook to log the files it finds, passing an empty string as the
        /// folder argument.
        /// </summary>
        public async Task LogAllFiles()
        {
            await fileSystemHook.LogAllFiles(string.Empty);
        }

        /// <summary>
        /// Last stage. It enqueues the first sound with the audios folder path and returns false,
        /// or returns true when no sound is queued, which ends the chain.
        /// </summary>
        private bool DownloadAllSoundsConfirmed()
        {
            downloadingMedia = CallKind.DownloadSound;
            if (soundsToDownload != null && soundsToDownload.Count > 0)
            {
                var soundFile = soundsToDownload[0].Substring(soundsToDownload[0].LastIndexOf('/') + 1);
                var callerWaiting = new CallerWaiting(CallKind.DownloadSound, UiHelper.LanguageForApiCall, true, soundsToDownload[0], Path.Combine(MediasFolder, SoundsFolder), soundFile);
                pageBase.EnqueueCaller(callerWaiting);
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Sound stage, with the same scan, delete and queue steps as videos, over
        /// UiHelper.AllOfflineSounds. No stage follows it, so an empty queue and a refusal both
        /// return true.
        /// </summary>
        private async Task<bool> DownloadAllSounds()
        {
            UiHelper.BeginInvokeOnMainThreadSafe(() =>
                {
                    pageBase?.ProgressDialogDisplayLabels(GlobalResources.DownloadInProgress, GlobalResources.MediaSounds);
                });
            List<string> neededSoundNames = new List<string>();
            List<string> neededSoundUrls = new List<string>();
            soundsToDownload = new List<string>();

            await fileSystemHook.CheckAndCreateFolderAsync(string.Empty, MediasFolder);
            await fileSystemHook.CheckAndCreateFolderAsync(MediasFolder, SoundsFolder);
            var existingSounds = (await fileSystemHook.GetFilesAsync(Path.Combine(MediasFolder, SoundsFolder))).ToList();
            foreach (var sound in UiHelper.AllOfflineSounds)
            {
                string fileName = sound.Substring(sound.LastIndexOf('/') + 1);
                neededSoundNames.Add(fileName);
                neededSoundUrls.Add(sound);
            }

            //Detect also sounds which are no more required, and then we proceed with the deletion
            var soundsToDelete = existingSounds.Where(sound => !neededSoundNames.Contains(sound)).ToList();
            // Missing sounds are queued by full URL, while the presence test compares only the
            // text after the last '/'.
            foreach( string neededSoundUrl in neededSoundUrls )
            {
                string soundName = neededSoundUrl.Substring(neededSoundUrl.LastIndexOf('/') + 1);
                if( !existingSounds.Contains(soundName ) )
                {
                    soundsToDownload.Add(neededSoundUrl);
                }
            }

            foreach (var soundToDelete in soundsToDelete)
            {
                if (!MobileApp.Specific.Logic.SpecificLogicConstants.InitialAssetsToCopy.ContainsKey(soundToDelete))
                {
                    await fileSystemHook.DeleteFileAsync(Path.Combine(MediasFolder, SoundsFolder), soundToDelete);
                }
            }

            if (soundsToDownload.Count > 0)
            {
                soundTotalCount = soundsToDownload.Count;
                soundDownloadedCount = 0;
                if (await CheckForDownloadAuthorization())
                {
                    return DownloadAllSoundsConfirmed();
                }
                else
                {
                    //Download canceled
                    return true;
                }

            }

            return true;
        }

        /// <summary>
        /// Completion callback for one downloaded file, and the driver of the chain. The stage is
        /// picked by Parameters[1], the folder path set when the call was built. For the pictures
        /// path, the request in Parameters[0] is removed, the counter rises, and then either the
        /// new queue head is enqueued (false) or the video stage is scanned. Videos move on to
        /// sounds in the same way, and sounds end with true. A folder path matching no stage, or a
        /// set cancellation flag, returns true without enqueueing anything.
        /// </summary>
        public async Task<bool> FileDownloaded(CallerWaiting callerWaiting)
        {
            if (IsDownloadCancelled)
            {
                return true;
            }
            else
            {
                // The posted action reads ProgressCount and ProgressTotal when it runs on the main
                // thread, not at this line.
                UiHelper.BeginInvokeOnMainThreadSafe(() => pageBase?.ProgressDialogCurrentProgress(ProgressCount, ProgressTotal));
                if ((string)callerWaiting.Parameters[1] == Path.Combine(MediasFolder, PicturesFolder))
                {
                    pictureDownloadedCount++;
                    picturesToDownload.Remove((ImageDownloadRequest)callerWaiting.Parameters[0]);
                    if (picturesToDownload.Count > 0)
                    {
                        var picturefile = picturesToDownload[0].FileName.Substring(picturesToDownload[0].FileName.LastIndexOf('/') + 1);
                        var nextCallerWaiting = new CallerWaiting(CallKind.DownloadPicture, UiHelper.LanguageForApiCall, true, picturesToDownload[0], Path.Combine(MediasFolder, PicturesFolder), picturefile);
                        await pageBase.EnqueueCaller(nextCallerWaiting);
                        return false;
                    }
                    else
                    {
                        // The picture queue is drained. The video stage rescans its folder and
                        // asks for consent only if none was given.
                        return await DownloadAllVideos();
                    }
                }
                else if ((string)callerWaiting.Parameters[1] == Path.Combine(MediasFolder, VideosFolder))
                {
                    videoDownloadedCount++;
                    videosToDownload.Remove((string)callerWaiting.Parameters[0]);
                    if (videosToDownload.Count > 0)
                    {
                        var videoFile = videosToDownload[0].Substring(videosToDownload[0].LastIndexOf('/') + 1);
                        var nextCallerWaiting = new CallerWaiting(CallKind.DownloadVideo, UiHelper.LanguageForApiCall, true, videosToDownload[0], Path.Combine(MediasFolder, VideosFolder), videoFile);
                        await pageBase.EnqueueCaller(nextCallerWaiting);
                        return false;
                    }
                    else
                    {
                        // The video queue is drained. The sound stage rescans its folder and may
                        // end the chain at once.
                        return await DownloadAllSounds();
                    }
                }
                else if ((string)callerWaiting.Parameters[1] == Path.Combine(MediasFolder, SoundsFolder))
                {
                    soundDownloadedCount++;
                    soundsToDownload.Remove((string)callerWaiting.Parameters[0]);
                    if (soundsToDownload.Count > 0)
                    {
                        var soundFile = soundsToDownload[0].Substring(soundsToDownload[0].LastIndexOf('/') + 1);
                        var callerWaitingNext = new CallerWaiting(CallKind.DownloadSound, UiHelper.LanguageForApiCall, true, soundsToDownload[0], Path.Combine(MediasFolder, SoundsFolder), soundFile);
                        await pageBase.EnqueueCaller(callerWaitingNext);
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                return true;
            }
        }
                

        /// <summary>
        /// Deletes every file in medias/pictures, medias/videos and medias/audios, then in the
        /// pictures, videos and audios folders under each subfolder listed in the specific folder.
        /// Unlike the stage scans, it does not spare initial assets. Each folder is created first
        /// if absent, before it is listed.
        /// </summary>
        public async Task ClearAllMedias()
        {
            await fileSystemHook.CheckAndCreateFolderAsync(string.Empty, MediasFolder);
            List<string> mediaFolders = new List<string>();
            mediaFolders.Add(PicturesFolder);
            mediaFolders.Add(VideosFolder);
            mediaFolders.Add(SoundsFolder);
            foreach (var mediaFolder in mediaFolders)
            {
                await fileSystemHook.CheckAndCreateFolderAsync(MediasFolder, mediaFolder);
                var allMedias = await fileSystemHook.GetFilesAsync(Path.Combine(MediasFolder, mediaFolder));
                foreach (var media in allMedias)
                {
                    await fileSystemHook.DeleteFileAsync(Path.Combine(MediasFolder, mediaFolder), media);
                }
            }

            await fileSystemHook.CheckAndCreateFolderAsync(string.Empty, SpecificFolder);
            // Each returned subfolder is used directly as the parent path for its three media
            // folders.
            var specificProjectFolders = await fileSystemHook.GetSubFoldersAsync(SpecificFolder);
            foreach (var specificProjectFolder in specificProjectFolders)
            {
                mediaFolders = new List<string>();
                mediaFolders.Add(PicturesFolder);
                mediaFolders.Add(VideosFolder);
                mediaFolders.Add(SoundsFolder);
                foreach (var mediaFolder in mediaFolders)
                {
                    await fileSystemHook.CheckAndCreateFolderAsync(specificProjectFolder, mediaFolder);
                    var allMedias = await fileSystemHook.GetFilesAsync(Path.Combine(specificProjectFolder, mediaFolder));
                    foreach (var media in allMedias)
                    {
                        await fileSystemHook.DeleteFileAsync(Path.Combine(specificProjectFolder, mediaFolder), media);
                    }
                }
            }
        }
        
        /// <summary>
        /// Host for the consent alert: the navigation page when one is set, otherwise the page of
        /// pageBase.
        /// </summary>
        private Page SafePage => NavigationState.NavigationPage ?? pageBase.Page;
        /// <summary>
        /// Downloads a single sound outside the staged run. The file name is the text after the
        /// last '/' of fileSourceName, or the whole value when it has no '/': sounds/x/bell.mp3
        /// gives bell.mp3. An empty name, or a file already present in soundFolderPath, raises
        /// OnFileDownloaded at once. Otherwise the fetch runs and reports through OnFileDownloaded
        /// or OnFileError.
        /// </summary>
        public async Task DownloadAudioFileAsync(string fileSourceName, string soundFolderPath)
        {
            string fileName = (!string.IsNullOrEmpty(fileSourceName) && fileSourceName.Contains('/')) ?
                                fileSourceName.Substring(fileSourceName.LastIndexOf('/') + 1) :
                                fileSourceName;
            // medias/audios is created even when soundFolderPath names another folder.
            await fileSystemHook.CheckAndCreateFolderAsync(string.Empty, MediasFolder);
            await fileSystemHook.CheckAndCreateFolderAsync(MediasFolder, SoundsFolder);
            if (string.IsNullOrEmpty(fileName))
            {
                OnFileDownloaded?.Invoke(this, new EventArgs());
                return;
            }
            if( fileSystemHook.Exists(soundFolderPath, fileName))
            {
                OnFileDownloaded?.Invoke(this, new EventArgs());
                return;
            }
            await DownloadFileAndStoreLocally(fileSourceName, fileName, soundFolderPath);
        }


        /// <summary>
        /// These are plain delegate properties rather than events, so assigning one replaces any
        /// earlier handler. This one is raised with empty EventArgs both on success and when no
        /// download was needed.
        /// </summary>
        public EventHandler OnFileDownloaded { get; set; }
        // This event is raised when the file is attempted to be downloaded, but was not found on the server
        public EventHandler OnFileError { get; set; }

        /// <summary>
        /// Same steps as DownloadAudioFileAsync, but async void: the caller cannot await it and
        /// learns the outcome only through the two handlers.
        /// </summary>
        public async void DownloadAudioFile(string fileSourceName,  string soundFolderPath)
        {
            string fileName = (!string.IsNullOrEmpty(fileSourceName) && fileSourceName.Contains('/')) ?
                                fileSourceName.Substring(fileSourceName.LastIndexOf('/') + 1) :
                                fileSourceName;

            await fileSystemHook.CheckAndCreateFolderAsync(string.Empty, MediasFolder);
            await fileSystemHook.CheckAndCreateFolderAsync(MediasFolder, SoundsFolder);
            if (string.IsNullOrEmpty(fileName) )
            {
                OnFileDownloaded?.Invoke(this, new EventArgs());
                return;
            }
            if( fileSystemHook.Exists(soundFolderPath, fileName))
            {
                OnFileDownloaded?.Invoke(this, new EventArgs());
                return;
            }
            await DownloadFileAndStoreLocally(fileSourceName, fileName, soundFolderPath);
        }

        /// <summary>
        /// Fetches one file with a GET to the URL that ExternalApi builds from a DownloadSound call
        /// whose parameters are the source name, the folder path and the file name. It passes the
        /// response stream and the call to DownloadParser.ParseJson, then raises OnFileDownloaded.
        /// Any exception, including the one EnsureSuccessStatusCode throws for a non-success
        /// status, raises OnFileError with the source name instead.
        /// </summary>
        private async Task DownloadFileAndStoreLocally(string fileSourceName, string fileName, string soundFolderPath)
        {
            try
            {
                var callerWaiting =  new CallerWaiting(CallKind.DownloadSound, UiHelper.LanguageForApiCall, true, fileSourceName, soundFolderPath, fileName);
                string callUrl = ExternalApi.BuildCallUrl(callerWaiting.CallKind, callerWaiting.Language, callerWaiting.Parameters);
                var httpClient = LogicHelper.DefaultHttpClient();
                // The client comes from LogicHelper and goes back through DisposeDefaultHttpClient
                // in the finally block, whether the request succeeds or not.
                try
                {
                    httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("*/*"));
                    try
                    {
                        // The using declaration disposes the response when this try block ends,
                        // after the stream has been parsed.
                        using var response = await httpClient.GetAsync(callUrl);
                        if (response.IsSuccessStatusCode)
                        {
                            await DownloadParser.ParseJson(callerWaiting, await response.Content.ReadAsStreamAsync());

                            OnFileDownloaded?.Invoke(this, new EventArgs());
                        }
                        else
                        {
                            // Throws for the non-success status, so the catch below reports it
                            // through OnFileError.
                            response.EnsureSuccessStatusCode();
                        }
                    }
                    catch (Exception)
                    {
                        OnFileError?.Invoke(this, new StringEventArgs(fileSourceName));
                    }
                }
                finally
                {
                    LogicHelper.DisposeDefaultHttpClient(httpClient);
                }
            }
            catch (Exception)
            {
                // This outer catch covers failures outside the request itself, such as building
                // the call URL or getting the client.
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
