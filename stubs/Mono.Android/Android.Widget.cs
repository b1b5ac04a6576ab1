// Stand-in for Mono.Android's Android.Widget namespace: text views and editors that hold their text, layouts,
// image views, toasts and the other widgets the heads create.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        public static readonly List<string> Shown = new List<string>();
        Toast(Context context, string text, ToastLength duration) { Text = text; Duration = duration; }
        public string Text { get; private set; }
        public ToastLength Duration { get; set; }
        public bool IsShowing { get; private set; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text, duration);
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context, context.GetString(resId), duration);
        public void SetText(string text) => Text = text;
        public void Show() { IsShowing = true; lock (Shown) Shown.Add(Text); Android.App.Application.Device.Show(this); }
        public void Cancel() => IsShowing = false;
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Orientation Orientation { get; set; }
        public GravityFlags Gravity { get; set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        public void SetVerticalGravity(GravityFlags gravity) => Gravity = gravity;

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public new class LayoutParams : MarginLayoutParams
        {
            readonly Dictionary<LayoutRules, int> rules = new Dictionary<LayoutRules, int>();
            public LayoutParams(int width, int height) : base(width, height) { }
            public void AddRule(LayoutRules verb) => rules[verb] = -1;
            public void AddRule(LayoutRules verb, int subject) => rules[verb] = subject;
        }
    }

    public enum LayoutRules
    {
        LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11,
        AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15,
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
    }

    public class TextView : View
    {
        string text = "";
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual string Text
        {
            get => text;
            set
            {
                var before = text;
                text = value ?? "";
                // Setting the same text raises nothing in this stub. Android's setText notifies
                // listeners on every call.
                if (before != text) OnTextChanged(new Java.Lang.String(text), 0, before.Length, text.Length);
            }
        }
        public Java.Lang.ICharSequence TextFormatted { get => new Java.Lang.String(text); set => Text = value?.ToString(); }
        public string Hint { get; set; }
        public float TextSize { get; set; } = 14f;
        public Typeface Typeface { get; set; }
        public GravityFlags Gravity { get; set; }
        public InputTypes InputType { get; set; }
        public int CurrentTextColor { get; private set; } = Color.Black;
        public Android.Content.Res.ColorStateList TextColors { get; private set; }
        /// <summary>
        /// Lines are counted by '\n' only, with no wrapping. Android counts laid-out lines.
        /// </summary>
        public int LineCount => text.Split('\n').Length;
        public int MaxLines { get; private set; } = int.MaxValue;
        public TextUtils.TruncateAt Ellipsize { get; set; }
        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
        public Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }
        public Paint Paint { get; } = new Paint();
        public PaintFlags PaintFlags { get; set; }
        public ImeAction ImeOptions { get; set; }
        /// <summary>
        /// This is a fixed multiple of TextSize. Android takes the line height from the font
        /// metrics and line spacing.
        /// </summary>
        public int LineHeight => (int)(TextSize * 1.2f);

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<TextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;
        readonly List<ITextWatcher> watchers = new List<ITextWatcher>();

        protected virtual void OnTextChanged(Java.Lang.ICharSequence t, int start, int lengthBefore, int lengthAfter)
        {
            TextChanged?.Invoke(this, new TextChangedEventArgs(t, start, lengthBefore, lengthAfter));
            // Watchers get only OnTextChanged here. Android also calls their BeforeTextChanged and
            // AfterTextChanged.
            foreach (var w in watchers.ToArray()) w.OnTextChanged(t, start, lengthBefore, lengthAfter);
            AfterTextChanged?.Invoke(this, new TextChangedEventArgs(t, start, lengthBefore, lengthAfter));
        }

        public void SetText(string value, BufferType type) => Text = value;
        public void SetText(Java.Lang.ICharSequence value, BufferType type) => Text = value?.ToString();
        public void SetText(int resId) => Text = Context.GetString(resId);
        /// <summary>
        /// The unit is ignored, so TextSize holds the raw number. Android converts the size from
        /// the given unit to pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public void SetTextColor(Color color) => CurrentTextColor = color;
        public void SetTextColor(Android.Content.Res.ColorStateList colors) { TextColors = colors; CurrentTextColor = colors.DefaultColor; }
        public void SetHintTextColor(Color color) => HintTextColor = color;
        public Color HintTextColor { get; private set; }
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create(tf, style);
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;
        public void SetLines(int lines) => MaxLines = lines;
        public void SetIncludeFontPadding(bool includePad) { }
        public void SetLineSpacing(float add, float mult) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) => CompoundDrawables = new[] { left, top, right, bottom };
        /// <summary>
        /// The resource ids are ignored and the drawables stay unchanged. Android loads the
        /// drawables, like the relative overload below does.
        /// </summary>
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
        public Drawable[] CompoundDrawables { get; private set; } = new Drawable[4];
        public Drawable[] GetCompoundDrawables() => CompoundDrawables;
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom) => SetCompoundDrawablesWithIntrinsicBounds(start, top, end, bottom);
        public int CompoundDrawablePadding { get; set; }
        public void AddTextChangedListener(ITextWatcher watcher) => watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => watchers.Remove(watcher);
        public void SetFilters(IInputFilter[] filters) => Filters = filters;
        public IInputFilter[] Filters { get; private set; } = new IInputFilter[0];
        public void SetHorizontallyScrolling(bool whether) { }
        public void SetRawInputType(InputTypes type) => InputType = type;
        public void SetAutoSizeTextTypeWithDefaults(AutoSizeTextType type) { }
        public bool OnEditorAction(ImeAction action) { var args = new EditorActionEventArgs(false, action, null); EditorAction?.Invoke(this, args); return args.Handled; }

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        public Android.Text.Method.IKeyListener KeyListener { get; set; }
        /// <summary>Sets the start, top, end and bottom drawables from their resource ids (0 for none).</summary>
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int start, int top, int end, int bottom)
        {
            Drawable Get(int id) => id == 0 ? null : Resources.GetDrawable(id);
            CompoundDrawables = new[] { Get(start), Get(top), Get(end), Get(bottom) };
        }
    }

    public enum AutoSizeTextType { None = 0, Uniform = 1 }

    /// <summary>The date a date dialog shows.</summary>
    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
        public DateTime DateTime { get; set; }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }
        public void SetSelection(int index) { SelectionStart = SelectionEnd = index; }
        public void SetSelection(int start, int stop) { SelectionStart = start; SelectionEnd = stop; }
        public void SelectAll() { SelectionStart = 0; SelectionEnd = Text.Length; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class CompoundButton : Button
    {
        bool isChecked;
        public CompoundButton(Context context) : base(context) { }
        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public bool Checked
        {
            get => isChecked;
            set { if (isChecked == value) return; isChecked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); }
        }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public override bool OnTouchEvent(MotionEvent e) { if (e.Action == MotionEventActions.Up && Enabled) Checked = !Checked; return base.OnTouchEvent(e); }
        public Drawable ButtonDrawable { get; private set; }
        public void SetButtonDrawable(Drawable drawable) => ButtonDrawable = drawable;
        /// <summary>
        /// The resource id is ignored here, whereas Android loads it as the button drawable.
        /// </summary>
        public void SetButtonDrawable(int resId) { }
        public Android.Content.Res.ColorStateList ButtonTintList { get; set; }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
        protected Switch(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Drawable ThumbDrawable { get; set; }
        public Drawable TrackDrawable { get; set; }

        public Android.Content.Res.ColorStateList ThumbTintList { get; set; }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
        public int CheckedRadioButtonId { get; private set; } = -1;
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        public void Check(int id)
        {
            if (CheckedRadioButtonId == id) return;
            CheckedRadioButtonId = id;
            for (var i = 0; i < ChildCount; i++) if (GetChildAt(i) is RadioButton rb) rb.Checked = rb.Id == id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(id));
        }
        public void ClearCheck() => Check(-1);

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(int checkedId) { CheckedId = checkedId; }
            public int CheckedId { get; }
        }

        // As on Android, a radio button added without an id gets one, and checking a button checks it in the group.
        static int generatedId = 0x00F00000;
        public override void OnViewAdded(View child)
        {
            base.OnViewAdded(child);
            if (!(child is RadioButton button)) return;
            if (button.Id == 0) button.Id = System.Threading.Interlocked.Increment(ref generatedId);
            button.CheckedChange += (s, e) => { if (e.IsChecked) Check(button.Id); };
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Drawable Drawable { get; private set; }
        public ScaleType ScaleTypeValue { get; private set; }
        public bool AdjustViewBounds { get; set; }
        public Matrix ImageMatrix { get; set; } = new Matrix();
        public void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable(bm);
        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
        public void SetImageResource(int resId) => Drawable = Resources.GetDrawable(resId);
        /// <summary>
        /// Only uri.Path is decoded as a file. Android also loads content and resource URIs.
        /// </summary>
        public void SetImageURI(Android.Net.Uri uri) => Drawable = new BitmapDrawable(BitmapFactory.DecodeFile(uri.Path));
        public void SetScaleType(ScaleType scaleType) => ScaleTypeValue = scaleType;
        /// <summary>
        /// Both overloads ignore the color, whereas Android tints the image with it.
        /// </summary>
        public void SetColorFilter(Color color) { }
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }

        public sealed class ScaleType : Java.Lang.Object
        {
            ScaleType(string name) { Name = name; }
            public string Name { get; }
            public static ScaleType Center { get; } = new ScaleType("CENTER");
            public static ScaleType CenterCrop { get; } = new ScaleType("CENTER_CROP");
            public static ScaleType CenterInside { get; } = new ScaleType("CENTER_INSIDE");
            public static ScaleType FitCenter { get; } = new ScaleType("FIT_CENTER");
            public static ScaleType FitXy { get; } = new ScaleType("FIT_XY");
            public static ScaleType Matrix { get; } = new ScaleType("MATRIX");
        }

        public int ImageAlpha { get; set; } = 255;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public bool Indeterminate { get; set; }
        /// <summary>
        /// Progress is stored as given, with no clamping. Android keeps it between 0 and Max.
        /// </summary>
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public Drawable IndeterminateDrawable { get; set; } = new ColorDrawable(Color.Transparent);
    }
}
