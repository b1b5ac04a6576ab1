/*
 * Sites wraps a list of Site that starts empty. Each Site describes one site with codes, titles,
 * address, price plan, status and ownership fields, plus its meters as a Meters object.
 */
using System.Collections.Generic;

namespace ValtaTra.Engage.Models
{
    public class Sites : BaseModel
    {
        private List<Site> _sites = new List<Site>();
        public List<Site> SitesList
        {
            get
            {
                return _sites;
            }
            set
            {
                _sites = value;
            }
        }
    }
    public class Site
    {
        /// <summary>
        /// Its own int Id; Site does not derive from BaseEntity.
        /// </summary>
        public int Id { get; set; }
        public int UtlAccountId { get; set; }
        public string Code { get; set; }
        public string CodeTitle { get; set; }
        public string CodeTitleEN { get; set; }
        public string CodeDescription { get; set; }
        public string Identifier { get; set; }
        public string Address { get; set; }
        public string PricePlanCode { get; set; }
        public string PricePlanDesc { get; set; }
        public string CustomerTypeCode { get; set; }
        public string Status { get; set; }
        public string NSRD { get; set; }
        public string AvgMonthlySpend { get; set; }
        public string MeteringType { get; set; }
        public string Developer { get; set; }
        public string Project { get; set; }
        public string Ownership { get; set; }
        public string IconName { get; set; }
        /// <summary>
        /// Not initialized, so it is null until set, unlike the list inside Meters, which starts
        /// empty.
        /// </summary>
        public Meters SiteMeters { get; set; }
    }
}
