/*
 * Map pin that also carries a linked page id plus custom icon, image and thumbnail strings.
 */
using Microsoft.Maui.Controls.Maps;

namespace MobileApp.Ui.Extendeds;

public class MapPinExtended : Pin
{
    public int LinkedPageId { get; set; }
    public string CustomIcon { get; set; }
    public string ContentImage { get; set; }
    public string ContentThumbnail { get; set; }
}
