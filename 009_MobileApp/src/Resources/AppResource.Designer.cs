namespace MobileApp.Resources {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AppResource {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResource() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MobileApp.Resources.AppResource", typeof(AppResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string AcceptRequest {
            get {
                return ResourceManager.GetString("AcceptRequest", resourceCulture);
            }
        }

        public static string Add {
            get {
                return ResourceManager.GetString("Add", resourceCulture);
            }
        }

        public static string AdditionalInfo {
            get {
                return ResourceManager.GetString("AdditionalInfo", resourceCulture);
            }
        }

        public static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }

        public static string Alarm {
            get {
                return ResourceManager.GetString("Alarm", resourceCulture);
            }
        }

        public static string AlarmButton {
            get {
                return ResourceManager.GetString("AlarmButton", resourceCulture);
            }
        }

        public static string AlarmType {
            get {
                return ResourceManager.GetString("AlarmType", resourceCulture);
            }
        }

        public static string AllGroups {
            get {
                return ResourceManager.GetString("AllGroups", resourceCulture);
            }
        }

        public static string Arm {
            get {
                return ResourceManager.GetString("Arm", resourceCulture);
            }
        }

        public static string Authorization {
            get {
                return ResourceManager.GetString("Authorization", resourceCulture);
            }
        }

        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }

        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }

        public static string Card {
            get {
                return ResourceManager.GetString("Card", resourceCulture);
            }
        }

        public static string Category {
            get {
                return ResourceManager.GetString("Category", resourceCulture);
            }
        }

        public static string Changelog {
            get {
                return ResourceManager.GetString("Changelog", resourceCulture);
            }
        }
        public static string ChannelSmall
        {
            get
            {
                return ResourceManager.GetString("ChannelSmall", resourceCulture);
            }
        }

        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }

        public static string Code {
            get {
                return ResourceManager.GetString("Code", resourceCulture);
            }
        }

        public static string CodeGroup {
            get {
                return ResourceManager.GetString("CodeGroup", resourceCulture);
            }
        }

        public static string CommunicatorVersion {
            get {
                return ResourceManager.GetString("CommunicatorVersion", resourceCulture);
            }
        }

        public static string ContractRent {
            get {
                return ResourceManager.GetString("ContractRent", resourceCulture);
            }
        }

        public static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }

        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }

        public static string Details {
            get {
                return ResourceManager.GetString("Details", resourceCulture);
            }
        }

        public static string DeviceCreateDate {
            get {
                return ResourceManager.GetString("DeviceCreateDate", resourceCulture);
            }
        }

        public static string DeviceRealVersion {
            get {
                return ResourceManager.GetString("DeviceRealVersion", resourceCulture);
            }
        }

        public static string Devices {
            get {
                return ResourceManager.GetString("Devices", resourceCulture);
            }
        }

        public static string DeviceType {
            get {
                return ResourceManager.GetString("DeviceType", resourceCulture);
            }
        }

        public static string DeviceTypeTransmitter {
            get {
                return ResourceManager.GetString("DeviceTypeTransmitter", resourceCulture);
            }
        }

        public static string DeviceVersion {
            get {
                return ResourceManager.GetString("DeviceVersion", resourceCulture);
            }
        }

        public static string Director {
            get {
                return ResourceManager.GetString("Director", resourceCulture);
            }
        }

        public static string Disable {
            get {
                return ResourceManager.GetString("Disable", resourceCulture);
            }
        }

        public static string Disarm {
            get {
                return ResourceManager.GetString("Disarm", resourceCulture);
            }
        }

        public static string DisplayProblemZones {
            get {
                return ResourceManager.GetString("DisplayProblemZones", resourceCulture);
            }
        }

        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }

        public static string EndTimeLessStartTimeErr {
            get {
                return ResourceManager.GetString("EndTimeLessStartTimeErr", resourceCulture);
            }
        }

        public static string Engineer {
            get {
                return ResourceManager.GetString("Engineer", resourceCulture);
            }
        }

        public static string EnterZoneType {
            get {
                return ResourceManager.GetString("EnterZoneType", resourceCulture);
            }
        }

        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }

        public static string ErrorGetData {
            get {
                return ResourceManager.GetString("ErrorGetData", resourceCulture);
            }
        }

        public static string EventField {
            get {
                return ResourceManager.GetString("EventField", resourceCulture);
            }
        }

        public static string Events {
            get {
                return ResourceManager.GetString("Events", resourceCulture);
            }
        }

        public static string EventsNotFound {
            get {
                return ResourceManager.GetString("EventsNotFound", resourceCulture);
            }
        }

        public static string Executed {
            get {
                return ResourceManager.GetString("Executed", resourceCulture);
            }
        }

        public static string ExecuteRequest {
            get {
                return ResourceManager.GetString("ExecuteRequest", resourceCulture);
            }
        }

        public static string FailedSendCommand {
            get {
                return ResourceManager.GetString("FailedSendCommand", resourceCulture);
            }
        }

        public static string FailedUpdateRequestState {
            get {
                return ResourceManager.GetString("FailedUpdateRequestState", resourceCulture);
            }
        }

        public static string FillWhatIsDone {
            get {
                return ResourceManager.GetString("FillWhatIsDone", resourceCulture);
            }
        }

        public static string FillWorkDateTime {
            get {
                return ResourceManager.GetString("FillWorkDateTime", resourceCulture);
            }
        }

        public static string Fire {
            get {
                return ResourceManager.GetString("Fire", resourceCulture);
            }
        }

        public static string From {
            get {
                return ResourceManager.GetString("From", resourceCulture);
            }
        }

        public static string FromStand {
            get {
                return ResourceManager.GetString("FromStand", resourceCulture);
            }
        }

        public static string GPRSPair {
            get {
                return ResourceManager.GetString("GPRSPair", resourceCulture);
            }
        }

        public static string Gr {
            get {
                return ResourceManager.GetString("Gr", resourceCulture);
            }
        }

        public static string Group {
            get {
                return ResourceManager.GetString("Group", resourceCulture);
            }
        }

        public static string Groups {
            get {
                return ResourceManager.GetString("Groups", resourceCulture);
            }
        }

        public static string InactiveTestPeriod {
            get {
                return ResourceManager.GetString("InactiveTestPeriod", resourceCulture);
            }
        }

        public static string Initiator {
            get {
                return ResourceManager.GetString("Initiator", resourceCulture);
            }
        }

        public static string InstalledDevices {
            get {
                return ResourceManager.GetString("InstalledDevices", resourceCulture);
            }
        }

        public static string Installer {
            get {
                return ResourceManager.GetString("Installer", resourceCulture);
            }
        }

        public static string InStandsFrom {
            get {
                return ResourceManager.GetString("InStandsFrom", resourceCulture);
            }
        }

        public static string InvalidLoginPass {
            get {
                return ResourceManager.GetString("InvalidLoginPass", resourceCulture);
            }
        }

        public static string InvalidPultVersion {
            get {
                return ResourceManager.GetString("InvalidPultVersion", resourceCulture);
            }
        }

        public static string IP {
            get {
                return ResourceManager.GetString("IP", resourceCulture);
            }
        }

        public static string IPAddress {
            get {
                return ResourceManager.GetString("IPAddress", resourceCulture);
            }
        }

        public static string IPCameras {
            get {
                return ResourceManager.GetString("IPCameras", resourceCulture);
            }
        }

        public static string LastTest {
            get {
                return ResourceManager.GetString("LastTest", resourceCulture);
            }
        }

        public static string Line {
            get {
                return ResourceManager.GetString("Line", resourceCulture);
            }
        }

        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }

        public static string Location {
            get {
                return ResourceManager.GetString("Location", resourceCulture);
            }
        }

        public static string LockToTheCMS {
            get {
                return ResourceManager.GetString("LockToTheCMS", resourceCulture);
            }
        }

        public static string LockVoiceChannelDisable {
            get {
                return ResourceManager.GetString("LockVoiceChannelDisable", resourceCulture);
            }
        }

        public static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }

        public static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }

        public static string Loss {
            get {
                return ResourceManager.GetString("Loss", resourceCulture);
            }
        }

        public static string Master {
            get {
                return ResourceManager.GetString("Master", resourceCulture);
            }
        }

        public static string MaxLenghtError15 {
            get {
                return ResourceManager.GetString("MaxLenghtError15", resourceCulture);
            }
        }

        public static string Message {
            get {
                return ResourceManager.GetString("Message", resourceCulture);
            }
        }

        public static string MobileOperator {
            get {
                return ResourceManager.GetString("MobileOperator", resourceCulture);
            }
        }

        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }

        public static string NetworkType {
            get {
                return ResourceManager.GetString("NetworkType", resourceCulture);
            }
        }

        public static string NewValue {
            get {
                return ResourceManager.GetString("NewValue", resourceCulture);
            }
        }

        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }

        public static string Norm {
            get {
                return ResourceManager.GetString("Norm", resourceCulture);
            }
        }

        public static string NormalNoAlarm {
            get {
                return ResourceManager.GetString("NormalNoAlarm", resourceCulture);
            }
        }

        public static string NormalNoFire {
            get {
                return ResourceManager.GetString("NormalNoFire", resourceCulture);
            }
        }

        public static string NotSpecified {
            get {
                return ResourceManager.GetString("NotSpecified", resourceCulture);
            }
        }

        public static string OldValue {
            get {
                return ResourceManager.GetString("OldValue", resourceCulture);
            }
        }

        public static string OpenInternetType {
            get {
                return ResourceManager.GetString("OpenInternetType", resourceCulture);
            }
        }

        public static string OrlansVoiceBus {
            get {
                return ResourceManager.GetString("OrlansVoiceBus", resourceCulture);
            }
        }

        public static string Outputs {
            get {
                return ResourceManager.GetString("Outputs", resourceCulture);
            }
        }

        public static string Panel {
            get {
                return ResourceManager.GetString("Panel", resourceCulture);
            }
        }

        public static string PanelNum {
            get {
                return ResourceManager.GetString("PanelNum", resourceCulture);
            }
        }

        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }

        public static string PassZoneType {
            get {
                return ResourceManager.GetString("PassZoneType", resourceCulture);
            }
        }

        public static string Patrol {
            get {
                return ResourceManager.GetString("Patrol", resourceCulture);
            }
        }

        public static string Performer {
            get {
                return ResourceManager.GetString("Performer", resourceCulture);
            }
        }

        public static string PhoneNumber {
            get {
                return ResourceManager.GetString("PhoneNumber", resourceCulture);
            }
        }

        public static string Phones {
            get {
                return ResourceManager.GetString("Phones", resourceCulture);
            }
        }

        public static string PhoneSurvey {
            get {
                return ResourceManager.GetString("PhoneSurvey", resourceCulture);
            }
        }

        public static string Photos {
            get {
                return ResourceManager.GetString("Photos", resourceCulture);
            }
        }

        public static string Port {
            get {
                return ResourceManager.GetString("Port", resourceCulture);
            }
        }

        public static string PPK {
            get {
                return ResourceManager.GetString("PPK", resourceCulture);
            }
        }

        public static string PPKPhone {
            get {
                return ResourceManager.GetString("PPKPhone", resourceCulture);
            }
        }

        public static string PPKType {
            get {
                return ResourceManager.GetString("PPKType", resourceCulture);
            }
        }

        public static string Problem {
            get {
                return ResourceManager.GetString("Problem", resourceCulture);
            }
        }

        public static string Pult {
            get {
                return ResourceManager.GetString("Pult", resourceCulture);
            }
        }

        public static string Remarks {
            get {
                return ResourceManager.GetString("Remarks", resourceCulture);
            }
        }

        public static string RemoteCommandSendFail {
            get {
                return ResourceManager.GetString("RemoteCommandSendFail", resourceCulture);
            }
        }

        public static string RemoteCommandSendSuccess {
            get {
                return ResourceManager.GetString("RemoteCommandSendSuccess", resourceCulture);
            }
        }

        public static string RemoteControl {
            get {
                return ResourceManager.GetString("RemoteControl", resourceCulture);
            }
        }

        public static string Remove {
            get {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }

        public static string ReplacementReminders {
            get {
                return ResourceManager.GetString("ReplacementReminders", resourceCulture);
            }
        }

        public static string Replaces {
            get {
                return ResourceManager.GetString("Replaces", resourceCulture);
            }
        }

        public static string Report {
            get {
                return ResourceManager.GetString("Report", resourceCulture);
            }
        }

        public static string Request {
            get {
                return ResourceManager.GetString("Request", resourceCulture);
            }
        }

        public static string RequestDate {
            get {
                return ResourceManager.GetString("RequestDate", resourceCulture);
            }
        }

        public static string RequestDetail {
            get {
                return ResourceManager.GetString("RequestDetail", resourceCulture);
            }
        }

        public static string Requests {
            get {
                return ResourceManager.GetString("Requests", resourceCulture);
            }
        }

        public static string RequestsNotFound {
            get {
                return ResourceManager.GetString("RequestsNotFound", resourceCulture);
            }
        }

        public static string RequestsUpper {
            get {
                return ResourceManager.GetString("RequestsUpper", resourceCulture);
            }
        }

        public static string Required {
            get {
                return ResourceManager.GetString("Required", resourceCulture);
            }
        }

        public static string Responsible {
            get {
                return ResourceManager.GetString("Responsible", resourceCulture);
            }
        }

        public static string Responsibles {
            get {
                return ResourceManager.GetString("Responsibles", resourceCulture);
            }
        }

        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }

        public static string SaveRequestError {
            get {
                return ResourceManager.GetString("SaveRequestError", resourceCulture);
            }
        }

        public static string Schemas {
            get {
                return ResourceManager.GetString("Schemas", resourceCulture);
            }
        }

        public static string SendedNumber {
            get {
                return ResourceManager.GetString("SendedNumber", resourceCulture);
            }
        }

        public static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }

        public static string SettingsUpper {
            get {
                return ResourceManager.GetString("SettingsUpper", resourceCulture);
            }
        }

        public static string ShowOnMap {
            get {
                return ResourceManager.GetString("ShowOnMap", resourceCulture);
            }
        }

        public static string Shutoff {
            get {
                return ResourceManager.GetString("Shutoff", resourceCulture);
            }
        }

        public static string SignalLevel {
            get {
                return ResourceManager.GetString("SignalLevel", resourceCulture);
            }
        }

        public static string Sl {
            get {
                return ResourceManager.GetString("Sl", resourceCulture);
            }
        }

        public static string State {
            get {
                return ResourceManager.GetString("State", resourceCulture);
            }
        }

        public static string TestingType {
            get {
                return ResourceManager.GetString("TestingType", resourceCulture);
            }
        }

        public static string TestPeriod {
            get {
                return ResourceManager.GetString("TestPeriod", resourceCulture);
            }
        }

        public static string TestTypeBySecureState {
            get {
                return ResourceManager.GetString("TestTypeBySecureState", resourceCulture);
            }
        }

        public static string TestTypeIndividual {
            get {
                return ResourceManager.GetString("TestTypeIndividual", resourceCulture);
            }
        }

        public static string TestTypeNotTesting {
            get {
                return ResourceManager.GetString("TestTypeNotTesting", resourceCulture);
            }
        }

        public static string TestTypeOneOfDay {
            get {
                return ResourceManager.GetString("TestTypeOneOfDay", resourceCulture);
            }
        }

        public static string TimeInStands {
            get {
                return ResourceManager.GetString("TimeInStands", resourceCulture);
            }
        }

        public static string To {
            get {
                return ResourceManager.GetString("To", resourceCulture);
            }
        }

        public static string ToStand {
            get {
                return ResourceManager.GetString("ToStand", resourceCulture);
            }
        }

        public static string Trouble {
            get {
                return ResourceManager.GetString("Trouble", resourceCulture);
            }
        }

        public static string TypeCode {
            get {
                return ResourceManager.GetString("TypeCode", resourceCulture);
            }
        }

        public static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }

        public static string UpdateFirmware {
            get {
                return ResourceManager.GetString("UpdateFirmware", resourceCulture);
            }
        }

        public static string User {
            get {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }

        public static string UserLogin {
            get {
                return ResourceManager.GetString("UserLogin", resourceCulture);
            }
        }

        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }

        public static string VPNNetwork {
            get {
                return ResourceManager.GetString("VPNNetwork", resourceCulture);
            }
        }

        public static string VPNType {
            get {
                return ResourceManager.GetString("VPNType", resourceCulture);
            }
        }

        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }

        public static string WorkDate {
            get {
                return ResourceManager.GetString("WorkDate", resourceCulture);
            }
        }

        public static string WorkDescription {
            get {
                return ResourceManager.GetString("WorkDescription", resourceCulture);
            }
        }

        public static string WorkedTechnician {
            get {
                return ResourceManager.GetString("WorkedTechnician", resourceCulture);
            }
        }

        public static string WorkNotes {
            get {
                return ResourceManager.GetString("WorkNotes", resourceCulture);
            }
        }

        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }

        public static string Zone {
            get {
                return ResourceManager.GetString("Zone", resourceCulture);
            }
        }

        public static string ZoneOff {
            get {
                return ResourceManager.GetString("ZoneOff", resourceCulture);
            }
        }

        public static string Zones {
            get {
                return ResourceManager.GetString("Zones", resourceCulture);
            }
        }

        public static string ZoneType {
            get {
                return ResourceManager.GetString("ZoneType", resourceCulture);
            }
        }
    }
}
