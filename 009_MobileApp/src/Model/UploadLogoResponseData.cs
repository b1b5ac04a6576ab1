/*
 * Returns the image paths for a logo and a background after an upload.
 */
namespace MobileApp.Model
{
    public class UploadLogoResponseData
    {
        /// <summary>
        /// Both backing fields start empty and the setters turn null into an empty string, so the
        /// getters never return null.
        /// </summary>
        private string _LogoImagePath = string.Empty;
        private string _BackgroundImagePath = string.Empty;
        public string LogoImagePath
        {
            get
            {
                return _LogoImagePath;
            }
            set
            {
                // Example: assigning null stores "", so a later LogoImagePath.Length reads 0
                // instead of throwing.
                if (value == null)
                {
                    _LogoImagePath = string.Empty;
                    return;
                }
                _LogoImagePath = value;
            }
        }
        public string BackgroundImagePath
        {
            get
            {
                return _BackgroundImagePath;
            }
            set
            {
                if (value == null)
                {
                    _BackgroundImagePath = string.Empty;
                    return;
                }
                _BackgroundImagePath = value;
            }
        }
    }
}
