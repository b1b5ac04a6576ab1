/*
 * Enumerations that name the fixed choices used across the library, such as action, display,
 * section, lookup, payment, message, source and usage kinds. None sets explicit values, so each
 * member's number is its position counting from zero, and inserting or reordering members changes
 * the numbers of every member after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace ValtaTra.Engage.Portable.Enums
    {
	/// <summary>
	/// Possible Actions
	/// </summary>
	public enum ActionType
        {
		/// <summary>
		/// Performs the specified action e.g: /UPDATECUSTOMER/SAVE
		/// </summary>
		Save,
		/// <summary>
		/// Add is 1, after Save at 0; the list runs to Custom at 9.
		/// </summary>
		Add,
		Edit,
		Delete,
		View,
		Operation,
		Wizard,
		WebUrl,
		SSRS,
		Custom
		}

	/// <summary>
	/// Display Types
	/// </summary>
	public enum DisplayFieldType {
		/// <summary>
		/// Text is 0 and Custom is 15; any stored number for a display type depends on this order.
		/// </summary>
		Text,
		Notes,
		LookUp,
		RadioButton,
		MultiSelect,
		Date,
		DateTime,
		Boolean,
		YesNo,
		Int,
		Decimal,
		Money,
		Image,
		IconName,
		Hidden,
		Custom
		}

	/// <summary>
	/// Document Locations
	/// </summary>
	public enum DocumentLocation
        {
		Database,
		SSRS,
		HTML
		}

	/// <summary>
	/// Format Types
	/// </summary>
	public enum FormatType
        {
		/// <summary>
		/// StringFormat in Utilities formats DATETIME and CURRENCY and returns any other value,
		/// OTHER included, unchanged.
		/// </summary>
		DATETIME,
		CURRENCY,
		OTHER
		}

	/// <summary>
	/// Gateway Code. Used from payment processor. Must match the enum name exactly
	/// </summary>
	public enum Gateway
        {
		PaymentExpress,
		CCAvenue,
		MIGS,
		FatZebra,
		BPoint,
		Cybersource,
		OmanNet,
		NABDirectPost,
		MPGS
		}

	/// <summary>
	/// Lookup types
	/// </summary>
	public enum LookupType
        {
		Query,
		List,
		Web
		}
        
    /// <summary>
    /// Type(s) of Payment that can be made
    /// </summary>
    public enum PaymentAction
        {
        /// <summary>
        /// Request for a payment
        /// </summary>
		Request,
        /// <summary>
        /// The capture/response related to a request
        /// </summary>
		Response,
        /// <summary>
        /// To get the payment request
        /// </summary>
		Get
		}

	/// <summary>
	/// Payment Request types
	/// </summary>
	public enum PaymentRequestType
        {
		OneOff,
		Token
		}

	/// <summary>
	/// Type of message being used (info, warning, error)
	/// </summary>
	public enum ResponseMessageType
    {
		/// <summary>
		/// Success is 0 here, while ResultType starts with ERROR at 0, so the numbers of the two
		/// types do not line up.
		/// </summary>
		Success,
		Information,
		Warning,
		Error,
		Exception
		}

	/// <summary>
	/// Type of message being logged
	/// </summary>
	public enum ResultType
    {
		ERROR,
		SUCCESS,
		WARNING,
		INFO
		}

	/// <summary>
	/// Section Control Types
	/// </summary>
	public enum SectionControlType
    {
		Form,
		DataGrid,
		Custom,
		ListBox,
		ComboBox,
		RadioButton,
		CardList
		}

	/// <summary>
	/// Section Types
	/// </summary>
	public enum SectionType
    {
		Standard,
		Master,
		Child
		}

    /// <summary>
    /// How the payment has been collected in the OSS
    /// </summary>
    public enum Source
        {
        OSS,
        Mobile,
        WebForms,
        QuickPay,
        AppRegistration
        }
    /// <summary>
    /// How to open the URL
    /// </summary>
    public enum UrlOpenAction
        {
        Popup,
        NewTab,
        CRM
        }

    /// <summary>
    /// Meter Frequency
    /// </summary>
    public enum UsageMode
        {
        Monthly,
        Daily,
        Interval
        }
}
