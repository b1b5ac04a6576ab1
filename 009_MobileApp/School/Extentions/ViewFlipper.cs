/*
 * A content view that holds two faces and shows one of them. Setting either face re-shows the face
 * FlipState picks. Changing FlipState runs a 125 ms quarter turn on the chosen axis, swaps the
 * content and snaps the rotation back to 0.
 */
using Xamarin.Forms;

namespace MobileApp.Extentions
{
    /// <summary>
    /// Shows one of two faces (the card's front or back); FlipState picks the face and
    /// RotationDirection the axis of the turn.
    /// </summary>
    public class ViewFlipper : ContentView
    {
        public static readonly BindableProperty FrontViewProperty =
            BindableProperty.Create(nameof(FrontView), typeof(View), typeof(ViewFlipper), propertyChanged: (b, o, n) => ((ViewFlipper)b).ShowFace());

        public static readonly BindableProperty BackViewProperty =
            BindableProperty.Create(nameof(BackView), typeof(View), typeof(ViewFlipper), propertyChanged: (b, o, n) => ((ViewFlipper)b).ShowFace());

        /// <summary>
        /// Default Front; the callback runs only when the state really changes, so setting the
        /// current state again neither animates nor swaps.
        /// </summary>
        public static readonly BindableProperty FlipStateProperty =
            BindableProperty.Create(nameof(FlipState), typeof(FlipState), typeof(ViewFlipper), FlipState.Front, propertyChanged: (b, o, n) => ((ViewFlipper)b).Flip());

        /// <summary>
        /// No callback: a new direction is used from the next flip on.
        /// </summary>
        public static readonly BindableProperty RotationDirectionProperty =
            BindableProperty.Create(nameof(RotationDirection), typeof(RotationDirection), typeof(ViewFlipper), RotationDirection.Horizontal);

        public View FrontView
        {
            get { return (View)GetValue(FrontViewProperty); }
            set { SetValue(FrontViewProperty, value); }
        }

        public View BackView
        {
            get { return (View)GetValue(BackViewProperty); }
            set { SetValue(BackViewProperty, value); }
        }

        public FlipState FlipState
        {
            get { return (FlipState)GetValue(FlipStateProperty); }
            set { SetValue(FlipStateProperty, value); }
        }

        public RotationDirection RotationDirection
        {
            get { return (RotationDirection)GetValue(RotationDirectionProperty); }
            set { SetValue(RotationDirectionProperty, value); }
        }

        void ShowFace()
        {
            // A face that is null leaves the view empty.
            Content = FlipState == FlipState.Front ? FrontView : BackView;
        }

        /// <summary>
        /// Turns the view edge-on, swaps the face, then turns it back.
        /// </summary>
        async void Flip()
        {
            if (RotationDirection == RotationDirection.Horizontal)
                await this.RotateYTo(90, 125);
            else
                await this.RotateXTo(90, 125);
            // FlipState is read after the animation, so if it changes again during the 125 ms, the
            // latest state is shown.
            ShowFace();
            // Both axes are reset at once, without animation, so the new face appears flat
            // immediately.
            RotationX = RotationY = 0;
        }
    }
}
