using Android.Content;
using MobileApp.Droid.Control;
using MobileApp.Ui.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System.ComponentModel;

/// <summary>
/// Custom canvas renderer
/// </summary>
/// <seealso cref="Xamarin.Forms.Platform.Android.ViewRenderer{MobileApp.Ui.Controls.Canvas2D, MobileApp.Droid.Control.DrawView}" />
public class Canvas2DRenderer : ViewRenderer<Canvas2D, DrawView>
{
	private Context context;

	/// <summary>
	/// Initializes a new instance of the <see cref="Canvas2DRenderer"/> class.
	/// </summary>
	/// <param name="context">The context.</param>
	public Canvas2DRenderer(Context context)
		: base(context)
	{
		this.context = context;
	}

	/// <summary>
	/// Called when [element changed].
	/// </summary>
	/// <param name="e">The e.</param>
	protected override void OnElementChanged(ElementChangedEventArgs<Canvas2D> e)
	{
		// Detach handlers from the element being replaced first, so a recycled renderer stops
		// drawing for a canvas it no longer shows.
		base.OnElementChanged(e);
		Unbind(e.OldElement);
		if (e.OldElement == null)
		{
			// The native view is created only when there was no previous element; when one element
			// replaces another, the existing DrawView and its drawn lines are reused.
			SetNativeControl(new DrawView(Context));
		}

		// Subscribes to the new element; a change that only removes the element subscribes nothing.
		if (e.NewElement != null)
		{
			Bind();

			// Size is applied here as well as on property changes, because WidthRequest and
			// HeightRequest may already be set before the renderer attaches.
			Control.DefineSize(Element.WidthRequest, Element.HeightRequest);
		}
	}

	/// <summary>
	/// Bind events
	/// </summary>
	private void Bind()
	{
		this.Element.DrawLineRequested += DrawLine;
		this.Element.ClearRequested += Clear;
	}

	/// <summary>
	/// Unbind events
	/// </summary>
	/// <param name="oldElement">The old element.</param>
	private void Unbind(Canvas2D oldElement)
	{
		if (oldElement != null)
		{
			oldElement.DrawLineRequested -= DrawLine;
			oldElement.ClearRequested -= Clear;
		}
	}

	/// <param name="sender">Sender of this event</param>
	/// <param name="e">Event information</param>
	protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		base.OnElementPropertyChanged(sender, e);

		// Width and height changes both resend the full pair, since DefineSize takes them
		// together.
		if (e.PropertyName == Canvas2D.CurrentLineColorProperty.PropertyName)
		{
			this.UpdateControl();
		}
		else if (e.PropertyName == Canvas2D.WidthRequestProperty.PropertyName)
		{
			Control.DefineSize(Element.WidthRequest, Element.HeightRequest);
		}
		else if (e.PropertyName == Canvas2D.HeightRequestProperty.PropertyName)
		{
			Control.DefineSize(Element.WidthRequest, Element.HeightRequest);
		}
	}

	/// <summary>
	/// Update control
	/// </summary>
	private void UpdateControl()
	{
		if (Control != null)
		{
			Control.CurrentLineColor = Element.CurrentLineColor.ToAndroid();
		}
	}

	/// <summary>
	/// Draws the line.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The new line.</param>
	public void DrawLine(object sender, VectorEventArgs e)
	{
		// Draw and clear requests that arrive before the native view exists are dropped, not
		// queued.
		if (Control != null)
		{
			Control.DrawLine(e.StartX, e.StartY, e.EndX, e.EndY);
		}
	}

	/// <summary>
	/// Clears the specified canvas.
	/// </summary>
	/// <param name="sender">The sender.</param>
	/// <param name="e">The e.</param>
	public void Clear(object sender, System.EventArgs e)
	{
		if (Control != null)
		{
			Control.Clear();
		}
	}
}
