using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using System.Diagnostics.CodeAnalysis;

namespace MobileApp.Droid.Control
{
    /// <summary>
    /// The Xamarin native control for TextView
    /// </summary>
    public class FormsTextView : TextView
    {
        /// <summary>
        /// One-shot flag: it suppresses exactly one Invalidate call and is cleared by that call.
        /// </summary>
        private bool skip;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormsTextView"/> class when instantiated from XAML or code
        /// </summary>
        /// <param name="javaReference"> The JNI handle </param>
        /// <param name="transfer"> Java reference ownership transfer </param>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode",
            Justification = "Needed.")]
        protected FormsTextView(System.IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormsTextView"/> class when instantiated from XAML or code
        /// </summary>
        /// <param name="context"> The context instance </param>
        public FormsTextView(Context context)
            : base(context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FormsTextView"/> class when instantiated from XAML or code
        /// </summary>
        /// <param name="context"> The context instance </param>
        /// <param name="attrs"> The XML attributes </param>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode",
            Justification = "Needed.")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "attrs",
            Justification = "Like base method name.")]
        public FormsTextView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>
        /// Gets the default AutoSizeOption declared by the view.
        /// </summary>
        /// <param name="context"> The context instance. </param>
        /// <param name="attrs"> The XML attributes </param>
        /// <param name="defStyleAttr"> The default style attribute </param>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode",
            Justification = "Needed.")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "def",
            Justification = "Like base method name.")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Attr",
            Justification = "Like base method name.")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "defStyleAttr",
            Justification = "Like base method name.")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "attrs",
            Justification = "Like base method name.")]
        public FormsTextView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
        }

        /// <summary>
        /// Invalidates the view.
        /// </summary>
        public override void Invalidate()
        {
            // The flag is reset whether or not the invalidation was skipped, so a second
            // Invalidate always goes through.
            if (!this.skip)
            {
                base.Invalidate();
            }

            this.skip = false;
        }

        /// <summary>
        /// Skip the next invalidation.
        /// </summary>
        public void SkipNextInvalidate()
        {
            // Only the next Invalidate call is affected. If none follows, the flag stays set and
            // swallows a later, unrelated invalidation.
            this.skip = true;
        }
    }
}
