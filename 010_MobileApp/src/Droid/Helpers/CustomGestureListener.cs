using System;
using Android.Views;

namespace MobileApp.Droid.Helpers
{
    /// <summary>
    /// Gesture listener.
    /// </summary>
    public class CustomGestureListener : GestureDetector.SimpleOnGestureListener
    {
        /// <summary>
        /// In pixels per second; flings at or below this speed raise no event.
        /// </summary>
        static int swipeVelocityThreshold = 50;

        /// <summary>
        /// Occured when a swipe down happened.
        /// </summary>
        public event EventHandler OnSwipeDown;

        /// <summary>
        /// Occured when a swipe up happened.
        /// </summary>
        public event EventHandler OnSwipeUp;

        /// <summary>
        /// Occured when a swipe left happened.
        /// </summary>
        public event EventHandler OnSwipeLeft;

        /// <summary>
        /// Occured when a swipe right happened.
        /// </summary>
        public event EventHandler OnSwipeRight;

        /// <summary>
        /// Every other gesture callback returns false, so these events are left for other handlers.
        /// </summary>
        public override bool OnDoubleTap(MotionEvent e)
        {
            return false;
        }

        public override bool OnDoubleTapEvent(MotionEvent e)
        {
            return false;
        }

        public override bool OnDown(MotionEvent e)
        {
            return false;
        }

        public override void OnLongPress(MotionEvent e)
        {
        }

        public override bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            return false;
        }

        public override void OnShowPress(MotionEvent e)
        {
        }

        public override bool OnSingleTapConfirmed(MotionEvent e)
        {
            return false;
        }

        public override bool OnSingleTapUp(MotionEvent e)
        {
            return false;
        }

        public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            // When the horizontal velocity exceeds the threshold.
            if (Math.Abs(velocityX) > swipeVelocityThreshold)
            {
                // If swipe is done from left to right.
                if (velocityX > 0)
                {
                    if (OnSwipeRight != null)
                    {
                        this.OnSwipeRight(this, null);
                    }
                }

                // If swipe if done from right to left.
                else
                {
                    if (OnSwipeLeft != null)
                    {
                        this.OnSwipeLeft(this, null);
                    }
                }
            }

            // When the vertical velocity exceeds the threshold.
            else if (Math.Abs(velocityY) > swipeVelocityThreshold)
            {
                // If swipe is done from top to bottom.
                if (velocityY > 0)
                {
                    if (OnSwipeDown != null)
                    {
                        this.OnSwipeDown(this, null);
                    }
                }

                // If swipe is done from bottom to top.
                else
                {
                    if (OnSwipeUp != null)
                    {
                        this.OnSwipeUp(this, null);
                    }
                }
            }

            // Returns false even when a swipe is raised, so the fling is still passed on.
            return false;
        }
    }
}
