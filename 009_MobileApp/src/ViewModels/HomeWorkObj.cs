/*
 * Plain data holder for one lesson's homework: ids, discipline title, homework text, a nullable
 * load flag and two dates.
 */
using System;

namespace MobileApp.ViewModels
{
    public class HomeWorkObj
    {
        public int LessonId {get;set;}
        public int DisciplineId {get;set;}
        public string DisciplineTitle {get;set;} 
        public string HomeWork {get;set;}	
        public bool? IsLoadHomeWork {get;set;}
        public DateTime DateLesson { get; set; }
        public DateTime NextDateLesson { get; set; }
    }
}
