/*
 * Debit card specialization of CardInfoModel, adding daily and weekly limits, a Functions list of
 * strings and activation region settings with their allowed start window and period bounds.
 * Nothing here enforces relations between fields, for example that ActivationMaestroGlobalStart
 * lies between ActivationMaestroGlobalMinStart and ActivationMaestroGlobalMaxStart.
 */
using System;
using System.Collections.Generic;
using ZalriFen.Frontend.Shared.Modules.Cards.Enums;

namespace ZalriFen.Frontend.Shared.Modules.Cards.Models
{
    public class DebitCardInfoModel : CardInfoModel
    {
        #region Properties
        public int CardImg { get; set; }
        public string CardNumber { get; set; }
        public decimal DailyLimitAtm { get; set; }
        public decimal WeeklyLimitAtm { get; set; }
        public decimal WeeklyLimitPos { get; set; }
        /// <summary>
        /// No initializer, so Functions stays null until assigned.
        /// </summary>
        public List<string> Functions { get; set; }
        public DateTime WeeklyLimitPosDateValidEnd { get; set; }
        public DateTime WeeklyLimitPosDateValidEndIfMax { get; set; }
        public decimal WeeklyLimitPosAfterDateValidEnd { get; set; }
        /// <summary>
        /// ModifyActivationMaestroRegionRequest sends a value of this enum together with a global
        /// start and end date.
        /// </summary>
        public ActivationMaestroRegion ActivationMaestroRegion { get; set; }
        public bool IsActivationMaestroRegionModifiable { get; set; }
        public DateTime ActivationMaestroGlobalStart { get; set; }
        public DateTime ActivationMaestroGlobalEnd { get; set; }
        public bool IsActivationMaestroGlobalPermanent { get; set; }
        public int ActivationMaestroGlobalPeriodMin { get; set; }
        public int ActivationMaestroGlobalPeriodMax { get; set; }
        public DateTime ActivationMaestroGlobalMinStart { get; set; }
        public DateTime ActivationMaestroGlobalMaxStart { get; set; }
        #endregion
    }
}
