// The grouped lists of the zones, groups, pictures and responsibles tabs use the Grouping class of
// 009_MobileApp/src/Models/Grouping.cs (MobileApp.Models), which their files do not import.
global using MobileApp.Models;
