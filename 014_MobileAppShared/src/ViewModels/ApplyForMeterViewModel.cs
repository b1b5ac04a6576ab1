namespace MobileApp.Shared.ViewModels
{
    using System.Collections.Generic;
    using Extensions;
    using Helpers;
    using Models;

    /// <summary>
    /// State for a two-step meter application. The confirmation page shows exactly when page one is
    /// hidden.
    /// </summary>
    public class ApplyForMeterViewModel
    : BaseViewModel
    {
        #region Member variables

        // Page 1

        /// <summary>
        /// The show page1.
        /// </summary>
        private bool showPage1 = true;

        #endregion Member variables

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether show page 1.
        /// </summary>
        public bool ShowPage1
        {
            get => this.showPage1;

            set
            {
                this.showPage1 = value;
                this.OnPropertyChanged(nameof(this.ShowPage1));
                // ShowConfirmationPage is derived from the same field, so both notifications are
                // raised together.
                this.OnPropertyChanged(nameof(this.ShowConfirmationPage));
            }
        }

        /// <summary>
        /// Gets a value indicating whether show the confirmation page.
        /// </summary>
        public bool ShowConfirmationPage => !this.showPage1;

        // Page 1

        /// <summary>
        /// The property type.
        /// </summary>
        public string PropertyType { get; set; }

        /// <summary>
        /// Raw picker text; Occupants parses it on every read.
        /// </summary>
        public string OccupantsValue { get; set; }

        /// <summary>
        /// The occupants.
        /// </summary>
        public int? Occupants
        {
            get
            {
                // Blank means nothing chosen yet, which fails both validity checks. Non-numeric
                // text makes int.Parse throw, so the value is expected to come from
                // OccupantsItemSource.
                if (string.IsNullOrWhiteSpace(this.OccupantsValue))
                {
                    return null;
                }
                else
                {
                    return int.Parse(this.OccupantsValue);
                }
            }
        }

        /// <summary>
        /// The occupants item source.
        /// </summary>
        public List<string> OccupantsItemSource
        {
            get
            {
                var ret = new List<string>();
                // Offers "0" through "9", building a new list on every read.
                for (int i = 0; i < 10; i++)
                {
                    ret.Add(i.ToString());
                }

                return ret;
            }
        }

        /// <summary>
        /// The sprinkler used.
        /// </summary>
        public bool SprinklerUsed { get; set; }

        /// <summary>
        /// The swimming pool or pond.
        /// </summary>
        public bool SwimmingPoolOrPond { get; set; }

        /// <summary>
        /// The phone number.
        /// </summary>
        public string PhoneNumber { get; set; }

        // Misc

        /// <summary>
        /// The confirmation given.
        /// </summary>
        public bool ConfirmationGiven { get; set; }

        /// <summary>
        /// Gets a value indicating whether is model valid.
        /// </summary>
        public bool IsModelValid => !string.IsNullOrEmpty(this.PropertyType) &&
                                     this.Occupants.HasValue &&
                                     !string.IsNullOrWhiteSpace(this.PhoneNumber) &&
                                     this.ConfirmationGiven;

        /// <summary>
        /// Gets a value indicating whether is model valid excluding confirmation.
        /// </summary>
        public bool IsModelValidExcludingConfirmation => !string.IsNullOrEmpty(this.PropertyType) &&
                                     this.Occupants.HasValue &&
                                     !string.IsNullOrWhiteSpace(this.PhoneNumber);

        #endregion Properties
    }
}
