namespace MobileApp.Logic.Service
{
    /// <summary>
    /// Some constants for the api
    /// </summary>
    /// <remarks>
    /// DO NOT change order of this constants - waiting handler is based on them
    /// </remarks>
    public enum CallKind
    {
        /// <summary>
        /// Every kind has an explicit number from 0 to 40 with no gaps. Add a new kind at the end
        /// as 41, because renumbering an existing value changes which waiting handler applies to
        /// it.
        /// </summary>
        DataVersion = 0,
        DataContent = 1,
        DownloadPicture = 2,
        DownloadVideo = 3,
        DownloadSound = 4,
        AllApps = 5,
        AllDemoApps = 6,
        SendForm = 7,
        CreateNotification = 8,
        GetApp = 9,
        GetDemoApp = 10,
		GetMapRoute = 11,
        GetAvailableLinkablePages = 12,
        ObvaDexGlobalConfiguration = 13,
        ObvaDexWorkTimeListByYear = 14,
        ObvaDexWorkTimeListByMonth = 15,
        ObvaDexWorkTimeListByWeek = 16,
        ObvaDexWorkTimeByDay = 17,
        ObvaDexWorkTimeModify = 18,
        ObvaDexModifyExpense = 19,
        ObvaDexPlanificationProjectList = 20,
        ObvaDexValidationEmployees = 21,
        ObvaDexValidationDays = 22,
        ObvaDexValidationDay = 23,
        ObvaDexValidationDaysEntriesForCheckRequest = 24,
        ObvaDexValidationAgain = 25,
        ObvaDexValidationProjectsForPm = 26,
        ObvaDexProjectDetail = 27,
        ObvaDexProjectsForFurniture = 28,
        ObvaDexFurnitureForProject = 29,
        ObvaDexChangeFurnitureForProject = 30,
        ObvaDexModifyTravelTime = 31,
        ObvaDexCreateOrModifyProject = 32,
        ObvaDexSaveCreateOrModifyProject = 33,
        ObvaDexGeoLocalization = 34,
        ObvaDexCopyDay = 35,
        ObvaDexTimeClockParameters = 36,
        ObvaDexTimeClockServerTime = 37,
        ObvaDexIsDateToday = 38,
        /// <summary>
        /// No call: a result that belongs to no call
        /// </summary>
        None = 39,
        /// <summary>
        /// PrinoVex: identity card scan (Specific/Ui/PrinoVex/ScanId.cs)
        /// </summary>
        PrinoVexScanId = 40
    }
}
