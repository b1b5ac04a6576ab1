// Stand-in for Mono.Android's Android.Views namespace: views that hold their layout state, view groups with
// children, the window, the inflater, touch and key events.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views.Accessibility;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterVertical = 16, CenterHorizontal = 1,
        Center = 17, FillVertical = 112, FillHorizontal = 7, Fill = 119, Start = 8388611, End = 8388613,
    }

    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0, LowProfile = 1, HideNavigation = 2, Fullscreen = 4, LayoutStable = 256,
        LayoutHideNavigation = 512, LayoutFullscreen = 1024, Immersive = 2048, ImmersiveSticky = 4096,
        LightStatusBar = 8192,
    }

    [Flags]
    public enum SoftInput { AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48, StateHidden = 2, StateAlwaysHidden = 3 }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128, Fullscreen = 1024, ForceNotFullscreen = 2048, LayoutNoLimits = 512, Secure = 8192,
        DrawsSystemBarBackgrounds = int.MinValue, TranslucentStatus = 67108864, TranslucentNavigation = 134217728,
    }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Pointer2Up = 262, Mask = 255 }

    public enum Keycode { Back = 4, Enter = 66, Menu = 82, Del = 67, VolumeUp = 24, VolumeDown = 25 }

    public enum KeyEventActions { Down = 0, Up = 1 }

    public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }

    public enum DisplayRotation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }

    public enum LayoutDirection { Ltr = 0, Rtl = 1, Inherit = 2, Locale = 3 }

    public class MotionEvent : Java.Lang.Object
    {
        /// <summary>
        /// ActionMasked is the raw action here. A Pointer2Up event keeps 262, where Android masks
        /// it to 262 &amp; 255 = 6, PointerUp.
        /// </summary>
        public MotionEvent(MotionEventActions action, float x, float y) { Action = action; ActionMasked = action; x0 = x; y0 = y; }
        readonly float x0, y0;
        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked { get; }
        public int PointerCount => 1;
        /// <summary>
        /// Raw coordinates equal the local ones here; on Android they are screen coordinates.
        /// </summary>
        public float RawX => x0;
        public float RawY => y0;
        public float GetX() => x0;
        public float GetY() => y0;
        public float GetX(int pointerIndex) => x0;
        public float GetY(int pointerIndex) => y0;
        /// <summary>
        /// The time is stamped from the clock when the event is built. Obtain below drops its
        /// downTime, eventTime and metaState, so the event time Android would use is lost.
        /// </summary>
        public long EventTime { get; } = Java.Lang.JavaSystem.CurrentTimeMillis();
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, x, y);
        public void Recycle() { }
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public interface IMenu : IJavaObject { IMenuItem FindItem(int id); }
    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        View ActionView { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetChecked(bool isChecked);
        IMenuItem SetTitle(Java.Lang.ICharSequence title);
        IMenuItem SetIcon(Android.Graphics.Drawables.Drawable icon);
    }
    public interface ISubMenu : IMenu { }

    public class View : Java.Lang.Object
    {
        readonly Dictionary<int, Java.Lang.Object> tags = new Dictionary<int, Java.Lang.Object>();

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; }
        /// <summary>The window's insets as the system sets them: the soft keyboard's, while the input method
        /// manager shows it, at the bottom.</summary>
        public WindowInsets RootWindowInsets
        {
            get
            {
                var shown = (Context?.GetSystemService(Context.InputMethodService) as Android.Views.InputMethods.InputMethodManager)?.IsKeyboardShown == true;
                return new WindowInsets { ImeVisible = shown, SystemWindowInsetBottom = shown ? WindowInsets.ImeHeight : 0 };
            }
        }
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool Focusable { get; set; } = true;
        public bool FocusableInTouchMode { get; set; }
        public bool HasFocus => IsFocused;
        public bool IsFocused { get; private set; }
        public bool Selected { get; set; }
        public float Alpha { get; set; } = 1f;
        public float Elevation { get; set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public float Rotation { get; set; }
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float PivotX { get; set; }
        public float PivotY { get; set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public Drawable Background { get; set; }
        public string ContentDescription { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public IViewParent Parent { get; internal set; }
        public View RootView => Parent is View parent ? parent.RootView : this;
        public SystemUiFlags SystemUiFlags { get; set; }
        public StatusBarVisibility SystemUiVisibility { get => (StatusBarVisibility)SystemUiFlags; set => SystemUiFlags = (SystemUiFlags)value; }
        /// <summary>
        /// Always null here; an Android view attached to a window returns the window's token.
        /// </summary>
        public Android.OS.IBinder WindowToken => null;
        public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();
        public Android.Content.Res.Resources Resources => Context?.Resources ?? Android.Content.Res.Resources.System;
        public bool ClipToOutline { get; set; }
        public LayoutDirection LayoutDirection { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public bool HapticFeedbackEnabled { get; set; } = true;
        public int ImportantForAccessibility { get; set; }
        /// <summary>
        /// Any view with a parent counts as attached here, while on Android a view in a tree that
        /// no window holds is not attached.
        /// </summary>
        public bool IsAttachedToWindow => Parent != null;

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;

        public bool PerformClick() { Click?.Invoke(this, EventArgs.Empty); clickListener?.OnClick(this); return Click != null || clickListener != null; }
        /// <summary>
        /// Handled starts true, so with no LongClick handler this returns true; Android returns
        /// false when nothing takes the long click.
        /// </summary>
        public bool PerformLongClick() { var args = new LongClickEventArgs(true); LongClick?.Invoke(this, args); return args.Handled; }
        IOnClickListener clickListener;
        IOnTouchListener touchListener;
        /// <summary>
        /// Android's SetOnClickListener also makes the view clickable; here Clickable stays as it
        /// was.
        /// </summary>
        public void SetOnClickListener(IOnClickListener listener) => clickListener = listener;
        public void SetOnTouchListener(IOnTouchListener listener) => touchListener = listener;

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            // The listener runs even on a disabled view; Android skips the touch listener when the
            // view is disabled.
            if (touchListener != null && touchListener.OnTouch(this, e)) return true;
            if (Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled) return true;
            }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            // Any Up on an enabled view clicks here, Clickable or not and with or without a prior
            // Down. Android clicks only when the press began on the view.
            if (e.Action == MotionEventActions.Up && Enabled) return PerformClick();
            return false;
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        /// <summary>
        /// Always true here, ignoring Focusable, and no other view loses focus. Android returns
        /// false for a view that cannot take focus and moves focus away from the old view.
        /// </summary>
        public bool RequestFocus() { SetFocus(true); return true; }
        public void ClearFocus() => SetFocus(false);
        void SetFocus(bool focus)
        {
            if (IsFocused == focus) return;
            IsFocused = focus;
            OnFocusChanged(focus, FocusSearchDirection.Forward, null);
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, focus));
        }
        protected virtual void OnFocusChanged(bool gainFocus, [GeneratedEnum] FocusSearchDirection direction, Rect previouslyFocusedRect) { }

        public virtual View FindFocus() => IsFocused ? this : null;
        public virtual View FindViewById(int id) => Id == id ? this : null;
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        public virtual View FindViewWithTag(Java.Lang.Object tag) => Equals(Tag, tag) ? this : null;

        public void SetTag(int key, Java.Lang.Object tag) => tags[key] = tag;
        public Java.Lang.Object GetTag(int key) => tags.TryGetValue(key, out var t) ? t : null;

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void SetBackgroundResource(int resId) => Background = Resources.GetDrawable(resId);
        public void SetBackgroundDrawable(Drawable drawable) => Background = drawable;
        public void SetBackground(Drawable background) => Background = background;
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public void SetPaddingRelative(int start, int top, int end, int bottom) => SetPadding(start, top, end, bottom);
        public void SetMinimumHeight(int height) => MinimumHeight = height;
        public void SetMinimumWidth(int width) => MinimumWidth = width;
        public int MinimumHeight { get; private set; }
        public int MinimumWidth { get; private set; }
        public void SetLayerType(LayerType type, Paint paint) { }
        public void SetAccessibilityDelegate(AccessibilityDelegate d) => AccessibilityDelegateCompat = d;
        public AccessibilityDelegate AccessibilityDelegateCompat { get; private set; }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        /// <summary>
        /// The spec's size is taken whatever its mode, so an Unspecified spec of size 0 measures 0;
        /// Android's default uses the suggested minimum size for Unspecified.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
            => SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        protected void SetMeasuredDimension(int width, int height) { MeasuredWidth = width; MeasuredHeight = height; }
        public void Layout(int l, int t, int r, int b)
        {
            var changed = l != Left || t != Top || r != Right || b != Bottom;
            int ol = Left, ot = Top, or = Right, ob = Bottom;
            Left = l; Top = t; Right = r; Bottom = b;
            OnLayout(changed, l, t, r, b);
            // Here this runs after OnLayout and on any move: (0,0,100,50) to (10,0,110,50) calls
            // it with (100,50,100,50). Android calls it before OnLayout, only when the size
            // differs.
            if (changed) OnSizeChanged(r - l, b - t, or - ol, ob - ot);
            LayoutChange?.Invoke(this, new LayoutChangeEventArgs(l, t, r, b, ol, ot, or, ob));
        }
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        public void Draw(Canvas canvas) { OnDraw(canvas); DispatchDraw(canvas); }
        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual void DispatchDraw(Canvas canvas) { }
        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }
        protected virtual void OnVisibilityChanged(View changedView, [GeneratedEnum] ViewStates visibility) { }
        public virtual void OnWindowFocusChanged(bool hasWindowFocus) { }

        /// <summary>
        /// Invalidation and layout requests do nothing here, so no redraw or new layout pass
        /// follows as it would on Android.
        /// </summary>
        public virtual void Invalidate() { }
        public void PostInvalidate() { }
        public void RequestLayout() { }
        public void ForceLayout() { }
        /// <summary>
        /// The action runs at once on the caller's thread here; Android queues it to the view's
        /// message loop and returns.
        /// </summary>
        public bool Post(Action action) { action(); return true; }
        public bool Post(Java.Lang.IRunnable action) { action.Run(); return true; }
        public bool PostDelayed(Action action, long delayMillis) => new Android.OS.Handler().PostDelayed(action, delayMillis);
        /// <summary>
        /// Only this view's Left and Top are used, relative to its parent; Android adds the
        /// ancestors' offsets and translations to reach screen or window coordinates.
        /// </summary>
        public void GetLocationOnScreen(int[] location) { location[0] = Left; location[1] = Top; }
        public void GetLocationInWindow(int[] location) { location[0] = Left; location[1] = Top; }
        public bool GetGlobalVisibleRect(Rect r) { r.Set(Left, Top, Right, Bottom); return Visibility == ViewStates.Visible; }
        public void GetDrawingRect(Rect r) => r.Set(0, 0, Width, Height);
        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
        public bool PerformHapticFeedback(FeedbackConstants feedback) => HapticFeedbackEnabled;
        public void SetOnApplyWindowInsetsListener(IOnApplyWindowInsetsListener listener) { }
        public void BringToFront() { }
        public void SendAccessibilityEvent(Android.Views.Accessibility.EventTypes eventType) { }

        public interface IOnClickListener : IJavaObject { void OnClick(View v); }
        public interface IOnTouchListener : IJavaObject { bool OnTouch(View v, MotionEvent e); }
        public interface IOnLongClickListener : IJavaObject { bool OnLongClick(View v); }
        public interface IOnFocusChangeListener : IJavaObject { void OnFocusChange(View v, bool hasFocus); }
        public interface IOnLayoutChangeListener : IJavaObject { void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom); }
        public interface IOnApplyWindowInsetsListener : IJavaObject { WindowInsets OnApplyWindowInsets(View v, WindowInsets insets); }

        public class AccessibilityDelegate : Java.Lang.Object
        {
            public virtual void OnInitializeAccessibilityNodeInfo(View host, AccessibilityNodeInfo info) { }
        }

        public static class MeasureSpec
        {
            const int ModeShift = 30;
            const int ModeMask = 3 << ModeShift;
            public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);
        }

        public class LongClickEventArgs : EventArgs { public LongClickEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }
        public class TouchEventArgs : EventArgs { public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; } public bool Handled { get; set; } public MotionEvent Event { get; } }
        public class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs(bool handled, bool hasFocus) { Handled = handled; HasFocus = hasFocus; } public bool Handled { get; set; } public bool HasFocus { get; } }
        public class LayoutChangeEventArgs : EventArgs
        {
            public LayoutChangeEventArgs(int l, int t, int r, int b, int ol, int ot, int or, int ob) { Left = l; Top = t; Right = r; Bottom = b; OldLeft = ol; OldTop = ot; OldRight = or; OldBottom = ob; }
            public int Left { get; } public int Top { get; } public int Right { get; } public int Bottom { get; }
            public int OldLeft { get; } public int OldTop { get; } public int OldRight { get; } public int OldBottom { get; }
        }

        /// <summary>The attributes the view's layout gave it (name without namespace prefix → value).</summary>
        public System.Collections.Generic.IDictionary<string, string> LayoutAttributes { get; } = new System.Collections.Generic.Dictionary<string, string>();
        // Animations run to their end at once (Android.Views.Animations.cs).
        public Android.Views.Animations.Animation Animation { get; set; }
        public event EventHandler<Android.Views.Animations.Animation.AnimationEndEventArgs> AnimationEnd;
        public void StartAnimation(Android.Views.Animations.Animation animation)
        {
            Animation = animation;
            animation.Run(this);
            AnimationEnd?.Invoke(this, new Android.Views.Animations.Animation.AnimationEndEventArgs(animation));
        }
        public void ClearAnimation() => Animation = null;
        public bool HasClickHandlers => Click != null || clickListener != null;
        public bool VerticalScrollBarEnabled { get; set; }
        public bool ScrollbarFadingEnabled { get; set; }
        public ScrollbarStyles ScrollBarStyle { get; set; }
        public void ScrollTo(int x, int y) { }
        public Android.Animation.StateListAnimator StateListAnimator { get; set; }
        public bool HorizontalScrollBarEnabled { get; set; }
    }

    public enum ScrollbarStyles { InsideOverlay = 0, InsideInset = 16777216, OutsideOverlay = 33554432, OutsideInset = 50331648 }
    public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = int.MinValue }
    public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }
    public enum LayerType { None = 0, Software = 1, Hardware = 2 }
    public enum FeedbackConstants { LongPress = 0, VirtualKey = 1, KeyboardTap = 3, ContextClick = 6 }

    public interface IViewParent : IJavaObject
    {
        IViewParent Parent { get; }
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class WindowInsets : Java.Lang.Object
    {
        public int SystemWindowInsetTop { get; set; }
        public int SystemWindowInsetBottom { get; set; }
        /// <summary>The bottom inset without the soft keyboard (the stand-in has no navigation bar).</summary>
        public int StableInsetBottom { get; set; }
        internal const int ImeHeight = 800;
        internal bool ImeVisible { get; set; }
        public bool IsVisible(int typeMask) => typeMask == Type.Ime() && ImeVisible;

        public static class Type
        {
            public static int Ime() => 1 << 3;
        }
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        internal ViewPropertyAnimator(View view) { this.view = view; }
        /// <summary>
        /// Values land on the view at once with no animation; Android animates them over the
        /// duration.
        /// </summary>
        public ViewPropertyAnimator Alpha(float value) { view.Alpha = value; return this; }
        public ViewPropertyAnimator ScaleX(float value) { view.ScaleX = value; return this; }
        public ViewPropertyAnimator ScaleY(float value) { view.ScaleY = value; return this; }
        public ViewPropertyAnimator TranslationX(float value) { view.TranslationX = value; return this; }
        public ViewPropertyAnimator TranslationY(float value) { view.TranslationY = value; return this; }
        public ViewPropertyAnimator Rotation(float value) { view.Rotation = value; return this; }
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public ViewPropertyAnimator SetStartDelay(long delay) => this;
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable runnable) { end = runnable; return this; }
        Java.Lang.IRunnable end;
        /// <summary>
        /// The end action runs right away, and only through Start; Android starts on the next frame
        /// without Start and runs it when the animation ends.
        /// </summary>
        public void Start() => end?.Run();
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        public event EventHandler GlobalLayout;
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => listeners.Add(listener);
        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => listeners.Remove(listener);
        public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener listener) => listeners.Remove(listener);
        readonly List<IOnGlobalLayoutListener> listeners = new List<IOnGlobalLayoutListener>();
        public void DispatchOnGlobalLayout() { GlobalLayout?.Invoke(this, EventArgs.Empty); foreach (var l in listeners.ToArray()) l.OnGlobalLayout(); }
        public bool IsAlive => true;
        public interface IOnGlobalLayoutListener : IJavaObject { void OnGlobalLayout(); }

        /// <summary>
        /// Never raised here, where Android raises it before each draw.
        /// </summary>
        public event EventHandler<PreDrawEventArgs> PreDraw;

        public class PreDrawEventArgs : EventArgs
        {
            public PreDrawEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }
    }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount => children.Count;

        /// <summary>The child that has the focus or holds the view that has it.</summary>
        public View FocusedChild
        {
            get
            {
                foreach (var child in children) if (child.HasFocus || (child as ViewGroup)?.FocusedChild != null) return child;
                return null;
            }
        }
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public int IndexOfChild(View child) => children.IndexOf(child);
        public bool ClipChildren { get; set; } = true;
        public bool ClipToPadding { get; set; } = true;
        public DescendantFocusability DescendantFocusability { get; set; }
        IViewParent IViewParent.Parent => Parent;

        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent.");
            child.Parent = this;
            // An index past the end appends here; Android throws IndexOutOfBoundsException for it.
            // A child without LayoutParameters keeps null here, where Android gives it the group's
            // default params.
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            OnViewAdded(child);
            ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(this, child));
        }
        public virtual void AddView(View child, LayoutParams layoutParams) { child.LayoutParameters = layoutParams; AddView(child); }
        public virtual void AddView(View child, int index, LayoutParams layoutParams) { child.LayoutParameters = layoutParams; AddView(child, index); }
        public virtual void AddView(View child, int width, int height) => AddView(child, new LayoutParams(width, height));
        public virtual void RemoveView(View child) { if (children.Remove(child)) { child.Parent = null; OnViewRemoved(child); } }
        public virtual void RemoveViewAt(int index) => RemoveView(children[index]);
        public virtual void RemoveAllViews() { foreach (var c in children.ToArray()) RemoveView(c); }
        public virtual void OnViewAdded(View child) { }
        public virtual void OnViewRemoved(View child) { }
        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept) => Parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);

        public override View FindViewById(int id)
        {
            if (Id == id) return this;
            foreach (var c in children) { var found = c.FindViewById(id); if (found != null) return found; }
            return null;
        }
        public override View FindFocus()
        {
            if (IsFocused) return this;
            foreach (var c in children) { var found = c.FindFocus(); if (found != null) return found; }
            return null;
        }
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (OnInterceptTouchEvent(e)) return OnTouchEvent(e);
            // Every visible child is offered the event, last-added first, with no bounds test or
            // coordinate shift; Android picks children under the touch point.
            for (var i = children.Count - 1; i >= 0; i--)
            {
                if (children[i].Visibility == ViewStates.Visible && children[i].DispatchTouchEvent(e)) return true;
            }
            return base.DispatchTouchEvent(e);
        }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }

        public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;

        public class ChildViewAddedEventArgs : EventArgs
        {
            public ChildViewAddedEventArgs(View parent, View child) { Parent = parent; Child = child; }
            public View Parent { get; }
            public View Child { get; }
        }
    }

    public enum DescendantFocusability { BeforeDescendants = 131072, AfterDescendants = 262144, BlockDescendants = 393216 }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;
        LayoutInflater(Context context) { this.context = context; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        /// <summary>The app's packed layout (Android.Content.Res.Packaged.cs); without one, an empty frame carrying the layout's id.</summary>
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Android.Content.Res.PackagedResources.Inflate(context, resource) ?? new Android.Widget.FrameLayout(context) { Id = resource };
            // When the view is not attached, root gives it no layout params here, unlike Android.
            if (attachToRoot && root != null) { root.AddView(view); return root; }
            return view;
        }
    }

    public class Window : Java.Lang.Object
    {
        public Window() { DecorView = new Android.Widget.FrameLayout(Android.App.Application.Context); }
        public View DecorView { get; }
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public WindowManagerFlags Flags => Attributes.Flags;
        public Color StatusBarColor { get; set; }
        public Color NavigationBarColor { get; set; }
        public IWindowInsetsController InsetsController { get; } = new WindowInsetsController();
        public ICallback Callback { get; set; }
        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask);
        public void SetSoftInputMode(SoftInput mode) => Attributes.SoftInputMode = mode;
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
        public void SetBackgroundDrawable(Drawable drawable) => DecorView.Background = drawable;
        public void SetContentView(View view)
        {
            var decor = (ViewGroup)DecorView;
            decor.RemoveAllViews();
            // The view becomes the decor's only child here; Android places it in a content frame
            // inside the decor.
            decor.AddView(view);
        }
        public View FindViewById(int id) => DecorView.FindViewById(id);
        public float DimAmount { get; private set; } = 0.5f;
        public void SetDimAmount(float amount) => DimAmount = amount;
        public GravityFlags Gravity { get; private set; }
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        public void SetNavigationBarColor(Color color) => NavigationBarColor = color;
        public bool DecorFitsSystemWindows { get; private set; } = true;
        public void SetDecorFitsSystemWindows(bool decorFitsSystemWindows) => DecorFitsSystemWindows = decorFitsSystemWindows;

        public interface ICallback : IJavaObject
        {
            bool DispatchTouchEvent(MotionEvent e);
            bool DispatchKeyEvent(KeyEvent e);
            void OnWindowFocusChanged(bool hasFocus);
        }
    }

    public interface IWindowInsetsController : IJavaObject
    {
        void SetSystemBarsAppearance(int appearance, int mask);
    }

    sealed class WindowInsetsController : Java.Lang.Object, IWindowInsetsController
    {
        public int Appearance { get; private set; }
        public void SetSystemBarsAppearance(int appearance, int mask) => Appearance = (Appearance & ~mask) | (appearance & mask);
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent) { }
        public WindowManagerFlags Flags { get; set; }
        public SoftInput SoftInputMode { get; set; }
        public float ScreenBrightness { get; set; } = -1f;
        public int X { get; set; }
        public int Y { get; set; }
        /// <summary>
        /// Only these five fields are copied and 0 is returned here; Android copies every field and
        /// returns a mask of what changed.
        /// </summary>
        public int CopyFrom(WindowManagerLayoutParams o)
        {
            Flags = o.Flags; SoftInputMode = o.SoftInputMode; ScreenBrightness = o.ScreenBrightness; Width = o.Width; Height = o.Height;
            return 0;
        }
    }

    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Display : Java.Lang.Object
    {
        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
        public void GetMetrics(DisplayMetrics outMetrics)
        {
            var metrics = Android.App.Application.Context.Resources.DisplayMetrics;
            outMetrics.WidthPixels = metrics.WidthPixels; outMetrics.HeightPixels = metrics.HeightPixels; outMetrics.Density = metrics.Density;
            outMetrics.DensityDpi = metrics.DensityDpi; outMetrics.ScaledDensity = metrics.ScaledDensity;
        }
        public void GetSize(Point outSize) { var metrics = Android.App.Application.Context.Resources.DisplayMetrics; outSize.X = metrics.WidthPixels; outSize.Y = metrics.HeightPixels; }
        public void GetRealMetrics(DisplayMetrics outMetrics) => GetMetrics(outMetrics);
    }
}
