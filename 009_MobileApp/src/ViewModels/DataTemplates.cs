using System;
using System.Collections.Generic;
using SkiaSharp;

namespace MobileApp.ViewModels
{
    public class AllMarks
    {
        public DateTime MarkDate { get; set; }
        public int ValueMarks { get; set; }
        public string Discipline { get; set; }
    }
    public class ListMark
    {
        public string Discipline { get; set; }
        public int DisciplineMarkCount { get; set; }
        public double DisciplineAvgMark { get; set; }
        public double DisciplineGoodMark { get; set; }
        public double DisciplineBadMark { get; set; }
        public double BestMarksCount { get; set; }
        public double BadMarksCount { get; set; }
    }
    public class DataPeriod
    {
        public DateTime AvgDate { get; set; }
        public double AvgMarks { get; set; }
    }
    public class AverageMark
    {
        public DateTime StartDate { get; set; }
        public double? AvgMark { get; set; }
        /// <summary>
        /// Maps the average mark to a colour: a null or zero average gives grey (125, 125, 125),
        /// averages up to 2 give pure red, and above that each band blends linearly toward the next
        /// colour.
        /// </summary>
        public SKColor GetMarkColor()
        {
            double avgMark = AvgMark.GetValueOrDefault();
            byte r, g, b;
            // Zero is checked first, so a missing average, which GetValueOrDefault turns into 0,
            // shows as grey and not as red.
            if (avgMark == 0) r = g = b = 125;
            else if (avgMark <= 2)
            {
                r = 255;
                g = 0;
                b = 0;
            }
            else if (avgMark < 3)
            {
                r = 255;
                // Green rises from 0 at 2 toward 128 at 3; for 2.5 this gives (255, 64, 0).
                g = (byte)((avgMark - 2) * 128);
                b = 0;
            }
            else if (avgMark < 4)
            {
                // Red falls and blue rises across the 3 to 4 band while green stays at 128; for
                // 3.5 the byte casts truncate 159.5 and 127.5 to (159, 128, 127).
                r = (byte)((255) - (avgMark - 3) * 191);
                g = 128;
                b = (byte)((avgMark - 3) * 255);
            }
            else
            {
                // For 4 and above, red falls toward 0 and green rises toward 255; for 4.5 this
                // gives (32, 191, 191), and 5 gives (0, 255, 127).
                r = (byte)((5 - avgMark) * 64);
                g = (byte)(127 + (avgMark - 4) * 128);
                b = (byte)(255 - (avgMark - 4) * 128);
            }
            return new SKColor(r, g, b);
        }
    }
    /// <summary>
    /// Inherits DisciplineName and GetName from DisciplineShortName, so an absence entry can show a
    /// shortened discipline label.
    /// </summary>
    public class DisciplineAbsence : DisciplineShortName
    {
        public int DisciplineId { get; set; }
        public int AbsencesCount { get; set; }
    }
    public class DisciplineAverage
    {
        public int DisciplineId { get; set; }
        public string DisciplineName { get; set; }
        public double AvgMark { get; set; }
    }
    /// <summary>
    /// Also inherits the DisciplineShortName field and shortening method to label the department
    /// and pupil averages.
    /// </summary>
    public class DepartmentAndUserAverge : DisciplineShortName
    {
        public int DisciplineId { get; set; }
        public double AvgMarkDepartment { get; set; }
        public double AvgMarkPupil { get; set; }
    }
    public class ThemeAbsence
    {
        public int DisciplineId { get; set; }
        public string DisciplineName { get; set; }
        public string Theme { get; set; }
        public DateTime LessonStartTime { get; set; }
    }
    /// <summary>
    /// Base class that gives a shortened display form of the discipline name to the classes derived
    /// from it.
    /// </summary>
    public class DisciplineShortName
    {
        public string DisciplineName;
        /// <summary>
        /// Gives an empty string for null, the name unchanged if it has fewer than 10 characters, a
        /// fixed abbreviation for the known long names, and otherwise a shortened form built from
        /// the words.
        /// </summary>
        public string GetName()
        {
            if(DisciplineName == null)
            {
                return "";
            }
            int lenghtToShort = 10;
            if(DisciplineName.Length < lenghtToShort)
            {
                return DisciplineName;
            }
            // Several spellings of the same discipline share one abbreviation, so they show the
            // same label.
            switch (DisciplineName)
            {
                case "Русский язык": return "Рус. яз.";
                case "Иностранный язык": return "Иностр. яз.";
                case "Иностранный язык (английский)": return "Ин.яз. (англ.)";
                case "Английский язык": return "Ин.яз. (англ.)";
                case "Немецкий язык": return "Ин.яз. (нем.)";
                case "Ин. яз. (англ.)": return "Ин.яз. (англ.)";
                case "Физическая культура": return "Физ. кул.";
                case "Окружающий мир": return "Окруж. мир";
                case "Родной язык": return "Родн. яз.";
                case "Родной (русский) язык": return "Родн. яз.";
                case "Изобразительное искусство": return "ИЗО";
                case "Башкирский язык (государственный)": return "Баш. яз. (ГОС)";
                case "Башкирский язык как государственный язык Республики Башкортостан": return "Баш. яз. (ГОС)";
                case "Баш. яз. (ГОС)": return "Баш. яз. (ГОС)";
                case "Основы безопасности жизнедеятельности": return "ОБЖ";
                case "Родная литература": return "Родн литер";
                case "Литературное чтение": return "Лит. чтение";
                case "Классный час": return "Класс час";
                case "Литературное чтение на родном языке": return "Лит. чтен. родн.";
                case "История России. Всеобщая история.": return "Истор. Росс. Всеобщ.";
                case "История России. Всеобщая история": return "Истор. Росс. Всеобщ.";
                default:
                    {
                        string[] arr = DisciplineName.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if(arr.Length == 1)
                        {
                            // A single word reaching this point has at least 10 characters because
                            // shorter names returned earlier, so taking the first 10 cannot go out
                            // of range.
                            return DisciplineName.Substring(0, lenghtToShort);
                        }
                        string result = "";
                        // Each word is cut to its first four characters and followed by a space,
                        // so the result ends with a space; "Alpha Beta Gamma" becomes "Alph Beta
                        // Gamm ".
                        for (int i = 0; i < arr.Length; i++)
                        {
                            result += arr[i].Length > 4 ? arr[i].Substring(0, 4) : arr[i];
                            result += " ";
                        }
                        return result;
                    }

            }
        }
    }
}
