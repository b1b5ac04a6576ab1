/*
 * Pairs an image file name and link with the content element it belongs to.
 */
using Microsoft.Maui.Graphics;
using MobileApp.Common.ApiContainer;

namespace MobileApp.Ui.Containers;

public class ImageContainer
{
    public string FileName { get; set; }
    public string FileLink { get; set; }
    public DataContentPageElement Element { get; set; }
}
