/*
 * Query and paging options for an inventory item lookup. They hold filters (search text, codes,
 * name, category), sort column and direction, a display window, and row and packet counters. There
 * is no validation, so any combination of values can be sent.
 */
namespace MobileApp.Model
{
      public class GetInventoryItemRequest
    {
          
          public string LoggedInUserName { get; set; }

          public string StartDateTime { get; set; }

          /// <summary>
          /// SortDir and Search start as "" rather than null, unlike the other text fields;
          /// assigning null still stores null.
          /// </summary>
          public string SortDir { get; set; } = "";

          public string Search { get; set; } = "";

          public string UPCCode { get; set; }

          public string ProductCode { get; set; }

          public string ItemName { get; set; }

          /// <summary>
          /// Numeric fields default to 0 and flags to false when they are not set, so 0 is sent for
          /// an unset CategoryID.
          /// </summary>
          public int CategoryID { get; set; }

          public int DisplayLength { get; set; }

          public int DisplayStart { get; set; }

          public int SortCol { get; set; }

          public bool IsRetail { get; set; }

          public int ParentUserId { get; set; }

          public bool IsPageSetUp { get; set; }

          /// <summary>
          /// RowCount and PacketCount are plain ints with no range check.
          /// </summary>
          public int RowCount { get; set; }

          public int PacketCount { get; set; }
    }
}
