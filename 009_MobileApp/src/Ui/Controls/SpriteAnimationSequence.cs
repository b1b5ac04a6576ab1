/*
 * Declares an Image-derived control that carries settings for an animation built from
 * AnimationSequence lists rather than a single frame range. Alongside the Sequences and
 * NextSequence lists, it holds a frame rate, a load percentage defaulting to 100 and an Animate
 * flag. It has the same disposal event and loaded-callback hooks as SpriteAnimation. The
 * constructor gives both lists fresh empty instances.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Ui.Controls
{
    public class SpriteAnimationSequence : Image
    {
        /// <summary>
        /// Both list properties default to null at the property level, so these assignments give
        /// readers empty lists to enumerate or add to. A binding or caller can still replace either
        /// list with null later.
        /// </summary>
        public SpriteAnimationSequence() : base()
        {
            this.Sequences = new List<AnimationSequence>();
            this.NextSequence = new List<AnimationSequence>();
        }

        public event EventHandler AnimationDisposed;
        public Action AnimationLoaded { get; set; }

        /// <summary>
        /// Raises AnimationDisposed with null event args; nothing happens when there are no
        /// subscribers.
        /// </summary>
        public void AnimationDisposedInvoke()
        {
            AnimationDisposed?.Invoke(this, null);
        }

        /// <summary>
        /// Invokes the AnimationLoaded callback if one has been assigned.
        /// </summary>
        public void OnAnimationLoaded()
        {
            AnimationLoaded?.Invoke();
        }

        public static readonly BindableProperty AnimateProperty =
          BindableProperty.Create("Animate", typeof(bool), typeof(SpriteAnimation), false, BindingMode.TwoWay);

        public bool Animate
        {
            get { return (bool)GetValue(AnimateProperty); }
            set { SetValue(AnimateProperty, value); }
        }

        public static readonly BindableProperty SequencesProperty =
          BindableProperty.Create("Sequences", typeof(IList<AnimationSequence>), typeof(SpriteAnimationSequence), null, BindingMode.TwoWay);

        public IList<AnimationSequence> Sequences
        {
            get { return (IList<AnimationSequence>)GetValue(SequencesProperty); }
            set { SetValue(SequencesProperty, value); }
        }

        public static readonly BindableProperty NextSequenceProperty =
          BindableProperty.Create("NextSequence", typeof(IList<AnimationSequence>), typeof(SpriteAnimationSequence), null, BindingMode.TwoWay);

        public IList<AnimationSequence> NextSequence
        {
            get { return (IList<AnimationSequence>)GetValue(NextSequenceProperty); }
            set { SetValue(NextSequenceProperty, value); }
        }

        public static readonly BindableProperty FrameRateProperty =
          BindableProperty.Create("FrameRate", typeof(int), typeof(SpriteAnimation), 0, BindingMode.TwoWay);
        public int FrameRate
        {
            get { return (int)GetValue(FrameRateProperty); }
            set { SetValue(FrameRateProperty, value); }
        }

        public static readonly BindableProperty LoadPercentageAnimationLoadedProperty =
          BindableProperty.Create("LoadPercentageAnimationLoaded", typeof(double), typeof(SpriteAnimation), 100d, BindingMode.TwoWay);
        public double LoadPercentageAnimationLoaded
        {
            get { return (double)GetValue(LoadPercentageAnimationLoadedProperty); }
            set { SetValue(LoadPercentageAnimationLoadedProperty, value); }
        }
    }
}
