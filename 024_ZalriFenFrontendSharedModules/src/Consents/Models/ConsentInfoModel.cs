using System;
using System.Collections.Generic;

namespace ZalriFen.Frontend.Shared.Modules.Consents.Models {
  /// <summary>
  /// Model that contains the consent information for a bankaccounts
  /// </summary>
  public class ConsentInfoModel {
    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name { get; set; }
    
    /// <summary>
    /// Gets or sets the image URL.
    /// </summary>
    /// <value>
    /// The image URL.
    /// </value>
    public string ImageUrl { get; set; }

    /// <summary>
    /// Gets or sets the image hash.
    /// </summary>
    /// <value>
    /// The image hash.
    /// </value>
    public string ImageHash { get; set; }

    /// <summary>
    /// Gets or sets the creation date.
    /// </summary>
    /// <value>
    /// The creation date.
    /// </value>
    public DateTime CreationDate { get; set; }

    /// <summary>
    /// Gets or sets the consent information sections.
    /// </summary>
    /// <value>
    /// The consent information sections.
    /// </value>
    public List<ConsentInfoSectionModel> ConsentInfoSections { get; set; }
  }

  /// <summary>
  /// Model with a consent descriptin.
  /// As type of consent and extra informatie
  /// </summary>
  public class ConsentInfoSectionModel {
    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    /// <value>
    /// The title.
    /// </value>
    public string Title { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance has consent.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance has consent; otherwise, <c>false</c>.
    /// </value>
    public bool HasConsent { get; set; }

    /// <summary>
    /// Gets or sets the extra information.
    /// </summary>
    /// <value>
    /// The extra information.
    /// </value>
    public string ExtraInfo { get; set; }

    /// <summary>
    /// Gets or sets the image URL.
    /// </summary>
    /// <value>
    /// The image URL.
    /// </value>
    public string ImageUrl { get; set; }

    /// <summary>
    /// Gets or sets the image hash.
    /// </summary>
    /// <value>
    /// The image hash.
    /// </value>
    public string ImageHash { get; set; }

    /// <summary>
    /// Gets or sets the date consent start.
    /// </summary>
    /// <value>
    /// The date consent start.
    /// </value>
    public DateTime? DateConsentStart { get; set; }

    /// <summary>
    /// Gets or sets the date consent end.
    /// </summary>
    /// <value>
    /// The date consent end.
    /// </value>
    public DateTime? DateConsentEnd { get; set; }

    /// <summary>
    /// Gets or sets the date last time the consent was updated.
    /// </summary>
    /// <value>
    /// The date last updated.
    /// </value>
    public DateTime? DateLastUpdated { get; set; }
  }
}
