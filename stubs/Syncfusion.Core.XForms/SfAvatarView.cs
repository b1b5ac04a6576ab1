// Stand-in for Syncfusion.Xamarin.Core (assembly Syncfusion.Core.XForms): the avatar view, with the bindable properties its callers set.
using System;
using System.Linq;
using Syncfusion.XForms.Border;
using Xamarin.Forms;

namespace Syncfusion.XForms.AvatarView
{
    public enum ContentType
    {
        Default,
        Initials
    }

    public enum InitialsType
    {
        SingleCharacter,
        DoubleCharacter
    }

    public enum AvatarShape
    {
        Circle,
        RoundedRectangle
    }

    public enum AvatarSize
    {
        Large,
        Medium,
        ExtraSmall
    }

    public enum AvatarColorMode
    {
        Default,
        DarkBackground,
        LightBackground,
        Random
    }

    /// <summary>Shows the initials of AvatarName (one or two letters, as InitialsType says).</summary>
    public class SfAvatarView : SfBorder
    {
        public static readonly BindableProperty ContentTypeProperty =
            BindableProperty.Create(nameof(ContentType), typeof(ContentType), typeof(SfAvatarView), ContentType.Default, propertyChanged: Refresh);

        public static readonly BindableProperty InitialsTypeProperty =
            BindableProperty.Create(nameof(InitialsType), typeof(InitialsType), typeof(SfAvatarView), InitialsType.SingleCharacter, propertyChanged: Refresh);

        public static readonly BindableProperty AvatarNameProperty =
            BindableProperty.Create(nameof(AvatarName), typeof(string), typeof(SfAvatarView), null, propertyChanged: Refresh);

        public static readonly BindableProperty AvatarShapeProperty =
            BindableProperty.Create(nameof(AvatarShape), typeof(AvatarShape), typeof(SfAvatarView), AvatarShape.Circle);

        public static readonly BindableProperty AvatarSizeProperty =
            BindableProperty.Create(nameof(AvatarSize), typeof(AvatarSize), typeof(SfAvatarView), AvatarSize.Medium);

        public static readonly BindableProperty AvatarColorModeProperty =
            BindableProperty.Create(nameof(AvatarColorMode), typeof(AvatarColorMode), typeof(SfAvatarView), AvatarColorMode.Default);

        public static readonly BindableProperty InitialsColorProperty =
            BindableProperty.Create(nameof(InitialsColor), typeof(Color), typeof(SfAvatarView), Color.Default);

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfAvatarView), 14d);

        private readonly Label _initials = new Label();

        public SfAvatarView()
        {
            Content = _initials;
        }

        public ContentType ContentType
        {
            get { return (ContentType)GetValue(ContentTypeProperty); }
            set { SetValue(ContentTypeProperty, value); }
        }

        public InitialsType InitialsType
        {
            get { return (InitialsType)GetValue(InitialsTypeProperty); }
            set { SetValue(InitialsTypeProperty, value); }
        }

        public string AvatarName
        {
            get { return (string)GetValue(AvatarNameProperty); }
            set { SetValue(AvatarNameProperty, value); }
        }

        public AvatarShape AvatarShape
        {
            get { return (AvatarShape)GetValue(AvatarShapeProperty); }
            set { SetValue(AvatarShapeProperty, value); }
        }

        public AvatarSize AvatarSize
        {
            get { return (AvatarSize)GetValue(AvatarSizeProperty); }
            set { SetValue(AvatarSizeProperty, value); }
        }

        public AvatarColorMode AvatarColorMode
        {
            get { return (AvatarColorMode)GetValue(AvatarColorModeProperty); }
            set { SetValue(AvatarColorModeProperty, value); }
        }

        public Color InitialsColor
        {
            get { return (Color)GetValue(InitialsColorProperty); }
            set { SetValue(InitialsColorProperty, value); }
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        private static void Refresh(BindableObject bindable, object oldValue, object newValue)
        {
            var avatar = (SfAvatarView)bindable;
            var words = (avatar.AvatarName ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var count = avatar.InitialsType == InitialsType.DoubleCharacter ? 2 : 1;
            avatar._initials.Text = string.Concat(words.Take(count).Select(w => char.ToUpperInvariant(w[0])));
        }
    }
}
