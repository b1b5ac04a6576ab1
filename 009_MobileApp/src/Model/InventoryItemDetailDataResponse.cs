/*
 * Describes one inventory item as sent to or read from the service: identifiers, name and
 * description, price and cost, tax and modifier settings, category, audit text, image data and
 * stock figures. Each guarded string setter stores null as string.Empty over a field that starts
 * empty, so those getters never return null. The int, double and bool setters store every value
 * unchanged, except that the double setters turn -0.0 into 0.0. Several properties read fields
 * with different names: Price uses _Amount, ProductCode uses _UPCCode, CategoryId uses _CategoryID
 * and IsDeleted uses _IsDelted. The nullable and auto-properties near the end have no guards.
 */
namespace MobileApp.Model
{
    public class InventoryItemDetailDataResponse
    {
        #region Properties

        /// <summary>
        /// RowNum and TotalCount are plain ints with no link to the guarded fields; each defaults
        /// to 0.
        /// </summary>
        public int RowNum { get; set; }

        public int TotalCount { get; set; }

        /// <summary>
        /// The setter stores 0 for 0 and the value otherwise, so any int, including a negative one,
        /// is kept exactly.
        /// </summary>
        public int ItemId
        {
            get { return _ItemId; }

            set
            {
                if (value == 0)
                {
                    _ItemId = 0;
                    return;
                }

                _ItemId = value;
            }
        }

        /// <summary>
        /// Like every guarded string here, null becomes string.Empty and other text, including
        /// whitespace, is stored unchanged.
        /// </summary>
        public string CloverID
        {
            get { return _CloverID; }

            set
            {
                if (value == null)
                {
                    _CloverID = string.Empty;
                    return;
                }

                _CloverID = value;
            }
        }

        public string ItemName
        {
            get { return _ItemName; }

            set
            {
                if (value == null)
                {
                    _ItemName = string.Empty;
                    return;
                }

                _ItemName = value;
            }
        }

        /// <summary>
        /// Reads and writes _Amount, not a field named after Price. Because -0.0 == 0 is true, a
        /// price of -0.0 is stored as positive 0.0; NaN fails the test and is stored as NaN, and
        /// values such as 12.5 pass through unchanged.
        /// </summary>
        public double Price
        {
            get { return _Amount; }

            set
            {
                // Comparing a double with 0 converts 0 to 0.0, so both +0.0 and -0.0 take this
                // branch.
                if (value == 0)
                {
                    _Amount = 0;
                    return;
                }

                _Amount = value;
            }
        }

        public string ItemDescription
        {
            get { return _ItemDescription; }

            set
            {
                if (value == null)
                {
                    _ItemDescription = string.Empty;
                    return;
                }

                _ItemDescription = value;
            }
        }

        /// <summary>
        /// ProductCode is backed by _UPCCode; a change here must keep that pairing, or the value
        /// read back will differ from the value written.
        /// </summary>
        public string ProductCode
        {
            get { return _UPCCode; }

            set
            {
                if (value == null)
                {
                    _UPCCode = string.Empty;
                    return;
                }

                _UPCCode = value;
            }
        }

        public string CreatedBy
        {
            get { return _CreatedBy; }

            set
            {
                if (value == null)
                {
                    _CreatedBy = string.Empty;
                    return;
                }

                _CreatedBy = value;
            }
        }

        public string ModifiedBy
        {
            get { return _ModifiedBy; }

            set
            {
                if (value == null)
                {
                    _ModifiedBy = string.Empty;
                    return;
                }

                _ModifiedBy = value;
            }
        }

        /// <summary>
        /// CreatedDate and ModifiedDate are plain text, never parsed, so any format or an empty
        /// string is accepted; null reads back as "".
        /// </summary>
        public string CreatedDate
        {
            get { return _CreatedDate; }

            set
            {
                if (value == null)
                {
                    _CreatedDate = string.Empty;
                    return;
                }

                _CreatedDate = value;
            }
        }

        public string ModifiedDate
        {
            get { return _ModifiedDate; }

            set
            {
                if (value == null)
                {
                    _ModifiedDate = string.Empty;
                    return;
                }

                _ModifiedDate = value;
            }
        }

        /// <summary>
        /// For false the field is set to false, and otherwise to the value, so the stored flag
        /// always equals the input.
        /// </summary>
        public bool IsTaxable
        {
            get { return _IsTaxable; }

            set
            {
                if (!value)
                {
                    _IsTaxable = false;
                    return;
                }

                _IsTaxable = value;
            }
        }

        public string ImagePath
        {
            get { return _ImagePath; }

            set
            {
                if (value == null)
                {
                    _ImagePath = string.Empty;
                    return;
                }

                _ImagePath = value;
            }
        }

        /// <summary>
        /// Picture, ImagePath and FileName are independent strings; nothing here keeps them
        /// consistent with each other.
        /// </summary>
        public string Picture
        {
            get { return _Picture; }

            set
            {
                if (value == null)
                {
                    _Picture = string.Empty;
                    return;
                }

                _Picture = value;
            }
        }

        public string FileName
        {
            get { return _FileName; }

            set
            {
                if (value == null)
                {
                    _FileName = string.Empty;
                    return;
                }

                _FileName = value;
            }
        }

        public string LoggedInUserName
        {
            get { return _LoggedInUserName; }

            set
            {
                if (value == null)
                {
                    _LoggedInUserName = string.Empty;
                    return;
                }

                _LoggedInUserName = value;
            }
        }

        public string Category
        {
            get { return _Category; }

            set
            {
                if (value == null)
                {
                    _Category = string.Empty;
                    return;
                }

                _Category = value;
            }
        }

        public string LabelID
        {
            get { return _LabelID; }

            set
            {
                if (value == null)
                {
                    _LabelID = string.Empty;
                    return;
                }

                _LabelID = value;
            }
        }

        /// <summary>
        /// TaxId and TaxRates are free text with no format check; null reads back as "".
        /// </summary>
        public string TaxId
        {
            get { return _TaxId; }

            set
            {
                if (value == null)
                {
                    _TaxId = string.Empty;
                    return;
                }

                _TaxId = value;
            }
        }

        /// <summary>
        /// Stores the given bool as is; false and unset both read false.
        /// </summary>
        public bool IsInventoryItem
        {
            get { return _IsInventoryItem; }

            set
            {
                if (!value)
                {
                    _IsInventoryItem = false;
                    return;
                }

                _IsInventoryItem = value;
            }
        }

        public string PriceType
        {
            get { return _PriceType; }

            set
            {
                if (value == null)
                {
                    _PriceType = string.Empty;
                    return;
                }

                _PriceType = value;
            }
        }

        public string PriceUnit
        {
            get { return _PriceUnit; }

            set
            {
                if (value == null)
                {
                    _PriceUnit = string.Empty;
                    return;
                }

                _PriceUnit = value;
            }
        }

        public string TaxRates
        {
            get { return _TaxRates; }

            set
            {
                if (value == null)
                {
                    _TaxRates = string.Empty;
                    return;
                }

                _TaxRates = value;
            }
        }


        /// <summary>
        /// Same double rule as Price: -0.0 becomes 0.0, NaN is kept, and every other value is
        /// stored as given.
        /// </summary>
        public double Cost
        {
            get { return _Cost; }

            set
            {
                if (value == 0)
                {
                    _Cost = 0;
                    return;
                }

                _Cost = value;
            }
        }

        public string ModifierGroup
        {
            get { return _ModifierGroup; }

            set
            {
                if (value == null)
                {
                    _ModifierGroup = string.Empty;
                    return;
                }

                _ModifierGroup = value;
            }
        }

        /// <summary>
        /// Backed by _CategoryID; every int, including 0 and negatives, is stored unchanged.
        /// </summary>
        public int CategoryId
        {
            get { return _CategoryID; }

            set
            {
                if (value == 0)
                {
                    _CategoryID = 0;
                    return;
                }

                _CategoryID = value;
            }
        }

        /// <summary>
        /// ModifierGroupId and ModifierID are strings, unlike the int CategoryId and PriceTypeID,
        /// so they are never parsed or range-checked here.
        /// </summary>
        public string ModifierGroupId
        {
            get { return _ModifierGroupID; }

            set
            {
                if (value == null)
                {
                    _ModifierGroupID = string.Empty;
                    return;
                }

                _ModifierGroupID = value;
            }
        }

        /// <summary>
        /// Backed by _IsDelted, whose name differs from the property's; a false or true input is
        /// stored unchanged.
        /// </summary>
        public bool IsDeleted
        {
            get { return _IsDelted; }

            set
            {
                if (!value)
                {
                    _IsDelted = false;
                    return;
                }

                _IsDelted = value;
            }
        }

        /// <summary>
        /// Any int is kept; 0 is also the default before assignment.
        /// </summary>
        public int PriceTypeID
        {
            get { return _PriceTypeID; }

            set
            {
                if (value == 0)
                {
                    _PriceTypeID = 0;
                    return;
                }

                _PriceTypeID = value;
            }
        }

        public string ModifierID 
        {
            get { return _ModifierID; }

            set
            {
                if (value == null)
                {
                    _ModifierID = string.Empty;
                    return;
                }

                _ModifierID = value;
            }        
        }

        /// <summary>
        /// Stores the bool unchanged; it reads false until set.
        /// </summary>
        public bool IsDefaultTax
        {
            get { return _IsDefaultTax; }

            set
            {
                if (!value)
                {
                    _IsDefaultTax = false;
                    return;
                }

                _IsDefaultTax = value;
            }
        }

        /// <summary>
        /// Discount, Quantity, ReOrder_Qty and AmountAfterDiscount are nullable and unguarded, so
        /// null marks a missing value, separate from 0. AmountAfterDiscount is not computed from
        /// Price and Discount here.
        /// </summary>
        public double? Discount { get; set; }

        public int? Quantity { get; set; }

        public int? ReOrder_Qty { get; set; }

        public double? AmountAfterDiscount { get; set; }

        /// <summary>
        /// Plain flags that default to false, with no setter logic.
        /// </summary>
        public bool CashDiscountEnable { get; set; }

        public bool IsRegister { get; set; }

        #endregion

        #region Local Variables

        private int _ItemId;

        private string _CloverID = string.Empty;

        private string _ItemName = string.Empty;

        /// <summary>
        /// Holds the value exposed as Price.
        /// </summary>
        private double _Amount;

        private string _ItemDescription = string.Empty;

        /// <summary>
        /// Holds the value exposed as ProductCode.
        /// </summary>
        private string _UPCCode = string.Empty;

        private string _CreatedBy = string.Empty;

        private string _ModifiedBy = string.Empty;

        private string _CreatedDate = string.Empty;

        private string _ModifiedDate = string.Empty;

        private bool _IsTaxable;

        private string _ImagePath = string.Empty;

        private string _Picture = string.Empty;

        private string _FileName = string.Empty;

        private string _LoggedInUserName = string.Empty;

        private string _Category = string.Empty;

        private string _LabelID = string.Empty;

        private string _TaxId = string.Empty;

        private bool _IsInventoryItem;

        private string _PriceType = string.Empty;

        private string _PriceUnit = string.Empty;

        private string _TaxRates = string.Empty;

        private double _Cost;

        private string _ModifierGroup = string.Empty;

        /// <summary>
        /// Holds the value exposed as CategoryId.
        /// </summary>
        private int _CategoryID;

        private string _ModifierGroupID = string.Empty;
    
        /// <summary>
        /// Holds the value exposed as IsDeleted.
        /// </summary>
        private bool _IsDelted;

        private int _PriceTypeID;

        private string _ModifierID = string.Empty;

        private bool _IsDefaultTax;

        #endregion
    }
}
