/*
 * Plain data holders for inventory items and the replies about them, with no methods beyond
 * property accessors. InventoryItemsRequest carries the fields of an item to send.
 * InventoryItemDetailResponse holds one returned item. InventoryItemResponse wraps a list of those
 * items, and InventoryItemDetailResponseData wraps a single one, each together with Status,
 * StatusCode and Message. The two Log classes repeat a subset of item fields as flat
 * auto-properties. InventoryNotificationList and InventoryNotificationResponse describe per-item
 * stock counts and a reply flag.
 */
using MobileApp.Utility;
using System;
using System.Collections.Generic;
namespace MobileApp.Model
{
    #region "requestResponse"

    /// <summary>
    /// One inventory item as returned, plus paging counters and reply status fields. Every backing
    /// string starts as an empty string, and every string setter turns null into string.Empty, so
    /// those getters never return null. The collection properties have no initializer and stay null
    /// until a caller assigns them.
    /// </summary>
    public class InventoryItemDetailResponse
    {
        /// <summary>
        /// Backing fields for the wrapped properties. A few are read by properties with a different
        /// name: _Amount by Price, _UPCCode by ProductCode, _CategoryID by CategoryId and _IsDelted
        /// by IsDeleted.
        /// </summary>
        private string _CloverID = "";
        private int _ItemId = 0;
        private string _ItemName = "";
        private double _Amount = 0;
        private string _ItemDescription = "";
        private string _UPCCode = "";
        private string _CreatedBy = "";
        private string _ModifiedBy = "";
        private string _CreatedDate = "";
        private string _ModifiedDate = "";
        private bool _IsTaxable = false;
        private string _ImagePath = "";
        private string _Picture = "";
        private string _FileName = "";
        private string _LoggedInUserName = "";
        private string _Category = "";
        private string _LabelID = "";
        private string _TaxId = "";
        private double _Cost = 0;
        private string _ModifierGroup = "";
        private int _CategoryID = 0;
        private string _ModifierGroupID = "";
        private string _ModifierID = "";
        private int _PriceTypeID = 0;
        private string _PriceType = "";
        private string _PriceUnit = "";
        private string _TaxRates = "";
        private string _Status = "";
        private string _StatusCode = "";
        private string _Message = "";
        private string _DeletedModifierGroupID = "";
        private string _DeletedModifierID = "";
        private string _DeletedItemID = "";
        private bool _IsInventoryItem = false;
        private bool _IsDelted = false;
        private bool _IsDefaultTax = false;
        /// <summary>
        /// RowNum and TotalCount are plain auto-properties that start at 0. Nothing in this class
        /// sets them.
        /// </summary>
        public int RowNum { get; set; }
        public int TotalCount { get; set; }
        public int ItemId
        {
            get { return _ItemId; }
            // Both branches store the incoming value, so this setter acts as a plain assignment. 0
            // stays 0, and a negative id such as -5 is kept as -5. PriceTypeID and CategoryId use
            // the same pattern.
            set
            {
                if (value == 0)
                    _ItemId = 0;
                else
                    _ItemId = value;
            }
        }
        public string CloverID
        {
            get { return _CloverID; }
            // Null becomes string.Empty; any other string, including whitespace, is stored
            // unchanged. Every string property below repeats this pattern.
            set
            {
                if (value == null)
                    _CloverID = string.Empty;
                else
                    _CloverID = value;
            }
        }
        public string ItemName
        {
            get { return _ItemName; }
            set
            {
                if (value == null)
                    _ItemName = string.Empty;
                else
                    _ItemName = value;
            }
        }
        /// <summary>
        /// Price reads and writes _Amount, so setting Price to 12.5 makes the getter return 12.5.
        /// No property named Amount exists on this class, although the request class has one.
        /// </summary>
        public double Price
        {
            get { return _Amount; }
            set
            {
                // Comparing a double with 0 is also true for -0.0, so a negative zero is stored as
                // positive 0. NaN fails the test and is stored as NaN. Any other value passes
                // through unchanged.
                if (value == 0)
                    _Amount = 0;
                else
                    _Amount = value;
            }
        }
        public string ItemDescription
        {
            get { return _ItemDescription; }
            set
            {
                if (value == null)
                    _ItemDescription = string.Empty;
                else
                    _ItemDescription = value;
            }
        }
        /// <summary>
        /// Backed by _UPCCode. The log classes further down carry a property named UPCCode instead
        /// of ProductCode.
        /// </summary>
        public string ProductCode
        {
            get { return _UPCCode; }
            set
            {
                if (value == null)
                    _UPCCode = string.Empty;
                else
                    _UPCCode = value;
            }
        }
        public string CreatedBy
        {
            get { return _CreatedBy; }
            set
            {
                if (value == null)
                    _CreatedBy = string.Empty;
                else
                    _CreatedBy = value;
            }
        }
        public string ModifiedBy
        {
            get { return _ModifiedBy; }
            set
            {
                if (value == null)
                    _ModifiedBy = string.Empty;
                else
                    _ModifiedBy = value;
            }
        }
        public string CreatedDate
        {
            get { return _CreatedDate; }
            set
            {
                if (value == null)
                    _CreatedDate = string.Empty;
                else
                    _CreatedDate = value;
            }
        }
        public string ModifiedDate
        {
            get { return _ModifiedDate; }
            set
            {
                if (value == null)
                    _ModifiedDate = string.Empty;
                else
                    _ModifiedDate = value;
            }
        }
        public bool IsTaxable
        {
            get { return _IsTaxable; }
            set
            {
                // Both branches store the incoming flag, so this behaves as plain assignment. The
                // same holds for IsInventoryItem, IsDeleted and IsDefaultTax.
                if (value == false)
                    _IsTaxable = false;
                else
                    _IsTaxable = value;
            }
        }
        public string ImagePath
        {
            get { return _ImagePath; }
            set
            {
                if (value == null)
                    _ImagePath = string.Empty;
                else
                    _ImagePath = value;
            }
        }
        public string Picture
        {
            get { return _Picture; }
            set
            {
                if (value == null)
                    _Picture = string.Empty;
                else
                    _Picture = value;
            }
        }
        public string FileName
        {
            get { return _FileName; }
            set
            {
                if (value == null)
                    _FileName = string.Empty;
                else
                    _FileName = value;
            }
        }
        public string LoggedInUserName
        {
            get { return _LoggedInUserName; }
            set
            {
                if (value == null)
                    _LoggedInUserName = string.Empty;
                else
                    _LoggedInUserName = value;
            }
        }
        public string Category
        {
            get { return _Category; }
            set
            {
                if (value == null)
                    _Category = string.Empty;
                else
                    _Category = value;
            }
        }
        public string LabelID
        {
            get { return _LabelID; }
            set
            {
                if (value == null)
                    _LabelID = string.Empty;
                else
                    _LabelID = value;
            }
        }
        public string TaxId
        {
            get { return _TaxId; }
            set
            {
                if (value == null)
                    _TaxId = string.Empty;
                else
                    _TaxId = value;
            }
        }
        public bool IsInventoryItem
        {
            get { return _IsInventoryItem; }
            set
            {
                if (value == false)
                    _IsInventoryItem = false;
                else
                    _IsInventoryItem = value;
            }
        }
        public string PriceType
        {
            get { return _PriceType; }
            set
            {
                if (value == null)
                    _PriceType = String.Empty;
                else
                    _PriceType = value;
            }
        }
        public string PriceUnit
        {
            get { return _PriceUnit; }
            set
            {
                if (value == null)
                    _PriceUnit = String.Empty;
                else
                    _PriceUnit = value;
            }
        }
        public string TaxRates
        {
            get { return _TaxRates; }
            set
            {
                if (value == null)
                    _TaxRates = String.Empty;
                else
                    _TaxRates = value;
            }
        }
        /// <summary>
        /// Same zero handling as Price: -0.0 is stored as 0, and every other value is kept as
        /// given.
        /// </summary>
        public double Cost
        {
            get { return _Cost; }
            set
            {
                if (value == 0)
                    _Cost = 0;
                else
                    _Cost = value;
            }
        }
        public string ModifierGroup
        {
            get { return _ModifierGroup; }
            set
            {
                if (value == null)
                    _ModifierGroup = string.Empty;
                else
                    _ModifierGroup = value;
            }
        }

        /// <summary>
        /// Backed by _CategoryID. The request class spells its property CategoryID, with a capital
        /// D.
        /// </summary>
        public int CategoryId
        {
            get { return _CategoryID; }
            set
            {
                if (value == 0)
                    _CategoryID = 0;
                else
                    _CategoryID = value;
            }
        }
        public string ModifierGroupId
        {
            get { return _ModifierGroupID; }
            set
            {
                if (value == null)
                    _ModifierGroupID = string.Empty;
                else
                    _ModifierGroupID = value;
            }
        }
        /// <summary>
        /// Backed by _IsDelted, and this property is the only place that field is read or written.
        /// </summary>
        public bool IsDeleted
        {
            get { return _IsDelted; }
            set
            {
                if (value == false)
                    _IsDelted = false;
                else
                    _IsDelted = value;
            }
        }
        /// <summary>
        /// modifierGroups and categories are lower-case auto-properties with no initializer, so
        /// they are null until a caller assigns a list. Code that iterates them must check for null
        /// first.
        /// </summary>
        public List<ModifierGroup> modifierGroups { get; set; }
        public List<Category> categories { get; set; }
        public int PriceTypeID
        {
            get { return _PriceTypeID; }
            set
            {
                if (value == 0)
                    _PriceTypeID = 0;
                else
                    _PriceTypeID = value;
            }
        }
        public string ModifierID
        {
            get { return _ModifierID; }
            set
            {
                if (value == null)
                    _ModifierID = string.Empty;
                else
                    _ModifierID = value;
            }
        }
        /// <summary>
        /// Also null until assigned. It uses the same element type as
        /// InventoryItemsRequest.ItemTax.
        /// </summary>
        public List<ItemTax> ItemTax { get; set; }
        public bool IsDefaultTax
        {
            get { return _IsDefaultTax; }
            set
            {
                if (value == false)
                    _IsDefaultTax = false;
                else
                    _IsDefaultTax = value;
            }
        }

        /// <summary>
        /// Status, StatusCode and Message repeat the reply fields that the wrapper classes also
        /// carry, so a single item can hold its own status text.
        /// </summary>
        public string Status
        {
            get { return _Status; }
            set
            {
                if (value == null)
                    _Status = string.Empty;
                else
                    _Status = value;
            }
        }
        public string StatusCode
        {
            get { return _StatusCode; }
            set
            {
                if (value == null)
                    _StatusCode = string.Empty;
                else
                    _StatusCode = value;
            }
        }
        public string Message
        {
            get { return _Message; }
            set
            {
                if (value == null)
                    _Message = string.Empty;
                else
                    _Message = value;
            }
        }

        /// <summary>
        /// The Deleted...ID strings are stored as free text. Nothing here parses or validates them.
        /// </summary>
        public string DeletedModifierGroupID
        {
            get { return _DeletedModifierGroupID; }
            set
            {
                if (value == null)
                    _DeletedModifierGroupID = string.Empty;
                else
                    _DeletedModifierGroupID = value;
            }
        }
        public string DeletedModifierID
        {
            get { return _DeletedModifierID; }
            set
            {
                if (value == null)
                    _DeletedModifierID = string.Empty;
                else
                    _DeletedModifierID = value;
            }
        }
        public string DeletedItemID
        {
            get { return _DeletedItemID; }
            set
            {
                if (value == null)
                    _DeletedItemID = string.Empty;
                else
                    _DeletedItemID = value;
            }
        }
        /// <summary>
        /// These nullable extras are plain auto-properties without the null-to-default guard.
        /// AmountAfterDiscount, Discount and IsRegister start as null. Quantity, ReOrder_Qty and
        /// UserId start at 0 but still accept null.
        /// </summary>
        public double? AmountAfterDiscount { get; set; }
        public double? Discount { get; set; }
        public bool CashDiscountEnable { get; set; }
        public bool? IsRegister { get; set; }
        public int? Quantity { get; set; } = 0;
        public int? ReOrder_Qty { get; set; } = 0;
        public int? UserId { get; set; } = 0;
    }
    /// <summary>
    /// Flat set of item fields with no null guards, so strings start as null and Amount starts at
    /// 0. Unlike InventoryItemDetailResponse, it names the price Amount and the code UPCCode, and
    /// it adds Active.
    /// </summary>
    public class InventoryItemRequestLog
    {
        public int ItemId { get; set; }
        public string ItemName { get; set; }
        public double Amount { get; set; }
        public string ItemDescription { get; set; }
        public string UPCCode { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public string CreatedDate { get; set; }
        public bool IsTaxable { get; set; }
        public string ImagePath { get; set; }
        public string Picture { get; set; }
        public string FileName { get; set; }
        public string LoggedInUserName { get; set; }
        public bool Active { get; set; }
        public string Category { get; set; }
    }
    /// <summary>
    /// Reply wrapper for many items. Its status strings and Deleted... strings default to empty and
    /// store null as empty.
    /// </summary>
    public class InventoryItemResponse
    {
        private string _Status = "";
        private string _StatusCode = "";
        private string _Message = "";
        public string Status
        {
            get { return _Status; }
            set
            {
                if (value == null)
                    _Status = string.Empty;
                else
                    _Status = value;
            }
        }
        public string StatusCode
        {
            get { return _StatusCode; }
            set
            {
                if (value == null)
                    _StatusCode = string.Empty;
                else
                    _StatusCode = value;
            }
        }
        public string Message
        {
            get { return _Message; }
            set
            {
                if (value == null)
                    _Message = string.Empty;
                else
                    _Message = value;
            }
        }
        /// <summary>
        /// ResponseData has no initializer, so a reply with no items shows null here unless a
        /// caller assigns an empty list.
        /// </summary>
        public List<InventoryItemDetailResponse> ResponseData { get; set; }

        /// <summary>
        /// Declared after ResponseData but handled like the status fields above: empty by default,
        /// with null stored as empty. DeletedCategory exists only on this class, not on the item
        /// class.
        /// </summary>
        private string _DeletedCategory = "";
        private string _DeletedModifierGroupID = "";
        private string _DeletedModifierID = "";
        private string _DeletedItemID = "";

        public string DeletedCategory
        {
            get { return _DeletedCategory; }
            set
            {
                if (value == null)
                    _DeletedCategory = string.Empty;
                else
                    _DeletedCategory = value;
            }
        }
        public string DeletedModifierGroupID
        {
            get { return _DeletedModifierGroupID; }
            set
            {
                if (value == null)
                    _DeletedModifierGroupID = string.Empty;
                else
                    _DeletedModifierGroupID = value;
            }
        }
        public string DeletedModifierID
        {
            get { return _DeletedModifierID; }
            set
            {
                if (value == null)
                    _DeletedModifierID = string.Empty;
                else
                    _DeletedModifierID = value;
            }
        }
        public string DeletedItemID
        {
            get { return _DeletedItemID; }
            set
            {
                if (value == null)
                    _DeletedItemID = string.Empty;
                else
                    _DeletedItemID = value;
            }
        }
    }
    /// <summary>
    /// Same status trio as InventoryItemResponse, but ResponseData holds a single
    /// InventoryItemDetailResponse rather than a list, and it is null until assigned.
    /// </summary>
    public class InventoryItemDetailResponseData
    {
        private string _Status = "";
        private string _StatusCode = "";
        private string _Message = "";
        public string Status
        {
            get { return _Status; }
            set
            {
                if (value == null)
                    _Status = string.Empty;
                else
                    _Status = value;
            }
        }
        public string StatusCode
        {
            get { return _StatusCode; }
            set
            {
                if (value == null)
                    _StatusCode = string.Empty;
                else
                    _StatusCode = value;
            }
        }
        public string Message
        {
            get { return _Message; }
            set
            {
                if (value == null)
                    _Message = string.Empty;
                else
                    _Message = value;
            }
        }
        public InventoryItemDetailResponse ResponseData { get; set; }
    }
    /// <summary>
    /// Matches InventoryItemRequestLog field for field and adds IsInventoryItem. There are no null
    /// guards, so its strings start as null.
    /// </summary>
    public class InventoryItemResponseLog
    {
        public int ItemId { get; set; }
        public string ItemName { get; set; }
        public double Amount { get; set; }
        public string ItemDescription { get; set; }
        public string UPCCode { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public string CreatedDate { get; set; }
        public bool IsTaxable { get; set; }
        public string ImagePath { get; set; }
        public string Picture { get; set; }
        public string FileName { get; set; }
        public string LoggedInUserName { get; set; }
        public bool Active { get; set; }
        public string Category { get; set; }
        public bool IsInventoryItem { get; set; }
    }
    #endregion "requestResponse"

    /// <summary>
    /// Outgoing item data as plain auto-properties with no null handling. Quantity, ReOrder_Qty,
    /// Discount and PriceTypeID are nullable but start at 0, and IsDefaultTax starts at false.
    /// Price, Cost, AmountAfterDiscount and IsRegister start as null, so only for those can a
    /// receiver tell an unset value from zero.
    /// </summary>
    public class InventoryItemsRequest
    {
        public int ItemId { get; set; }
        public string ItemName { get; set; }
        /// <summary>
        /// Price is a nullable double separate from the Amount property further down. Nothing in
        /// this class copies one into the other.
        /// </summary>
        public double? Price { get; set; }
        public double? Cost { get; set; }
        public int? Quantity { get; set; } = 0;
        public int? ReOrder_Qty { get; set; } = 0;
        // Discount
        public double? AmountAfterDiscount { get; set; }
        public double? Discount { get; set; } = 0;
        /// <summary>
        /// ModifierGroups is a single string here, whereas the item reply carries a List of
        /// ModifierGroup objects. This class does no conversion between the two.
        /// </summary>
        public string ModifierGroups { get; set; }
        public string PriceType { get; set; }
        public string PriceUnit { get; set; }
        public string TaxRates { get; set; }
        /// <summary>
        /// ShowinRegister and IsRegister are separate properties; setting one leaves the other
        /// unchanged.
        /// </summary>
        public bool ShowinRegister { get; set; }
        public double Amount { get; set; }
        public string ItemDescription { get; set; }
        public string ProductCode { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public string CreatedDate { get; set; }
        public bool IsTaxable { get; set; }
        public string ImagePath { get; set; }
        public string Picture { get; set; }
        public string FileName { get; set; }
        public string LoggedInUserName { get; set; }
        public bool Active { get; set; }
        public string Category { get; set; }

        public string LabelID { get; set; }
        public string TaxId { get; set; }

        /// <summary>
        /// CategoryID is a non-nullable int that defaults to 0, so an unset category and an
        /// explicit 0 look the same.
        /// </summary>
        public int CategoryID { get; set; } = 0;

        public string ModifierGroupID { get; set; }
        public int? PriceTypeID { get; set; } = 0;

        public string ModifierID { get; set; }

        /// <summary>
        /// Null until assigned. It holds the same ItemTax type that the item reply uses.
        /// </summary>
        public List<ItemTax> ItemTax { get; set; }

        public bool? IsDefaultTax { get; set; } = false;
        public bool? IsRegister { get; set; }
        public bool CashDiscountEnable { get; set; }
        /// <summary>
        /// ParentUserId defaults to 0 and cannot be null, unlike UserId on the item reply, which is
        /// an int? starting at 0.
        /// </summary>
        public int ParentUserId { get; set; } = 0;
    }
    /// <summary>
    /// One row of a stock notice: the item name, its category, the current stock as a plain int,
    /// and an ID. All strings start as null.
    /// </summary>
    public class InventoryNotificationList
    {
        public string Category { get; set; }
        public string ItemName { get; set; }
        public int CurrentStockCount { get; set; }
        public int ID { get; set; }
    }
    /// <summary>
    /// Reply with the usual null-to-empty Status, StatusCode and Message plus the IsStockAlertEOD
    /// flag, which starts false. It carries no list of InventoryNotificationList rows itself.
    /// </summary>
    public class InventoryNotificationResponse
    {
        private string _Status = "";
        private string _StatusCode = "";
        private string _Message = "";

        public string Status
        {
            get { return _Status; }
            set
            {
                if (value == null)
                    _Status = string.Empty;
                else
                    _Status = value;
            }
        }
        public string StatusCode
        {
            get { return _StatusCode; }
            set
            {
                if (value == null)
                    _StatusCode = string.Empty;
                else
                    _StatusCode = value;
            }
        }
        public string Message
        {
            get { return _Message; }
            set
            {
                if (value == null)
                    _Message = string.Empty;
                else
                    _Message = value;
            }
        }

        public bool IsStockAlertEOD { get; set; }
    }
}
