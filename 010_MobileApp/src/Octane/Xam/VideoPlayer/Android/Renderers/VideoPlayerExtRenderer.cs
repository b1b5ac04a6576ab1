/*
 * Before each play, lays the native control out as the largest centered 16:9 rectangle within the
 * renderer's Width and Height, then lets the base renderer start playback.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Xaml;

using Octane.Xam.VideoPlayer.Android.Renderers;

namespace Octane.Xam.VideoPlayer.Android.Renderers
{
    /// <summary>
	/// 通过扩展播放器渲染器的方式修正视频比例
	/// </summary>
    public class VideoPlayerExtRenderer : VideoPlayerRenderer
    {
        public override void Play()
        {
            int left = 0;
            int top = 0;
            int right = this.Width;
            int bottom = this.Height;

            // E.g. 1080x1920: 16*1920 > 1080*9, so the video height becomes 1080*9/16 = 607
            // (truncated), top = 656 and bottom = 1263.
            if (16 * this.Height > this.Width * 9)
            {
                // 视频比屏幕还宽短
                int width = this.Width * 9 / 16;
                top = (this.Height - width) / 2;
                bottom = top + width;
            }
            else if (16 * this.Height < this.Width * 9)
            {
                // 视频比屏幕还窄长
                int width = this.Height * 16 / 9;
                left = (this.Width - width) / 2;
                right = left + width;
            }

            // When the ratio is exactly 16:9, both branches are skipped and the full bounds are
            // kept.
            this.Control.Layout(left, top, right, bottom);
            
            // 完成布局后播放
            base.Play();
        }
    }
}
