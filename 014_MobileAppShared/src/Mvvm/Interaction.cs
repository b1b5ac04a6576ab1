namespace MobileApp.Shared.Mvvm
{
    /// <summary>
    /// An interaction a view model asks of its view (open a sheet, show a warning); the view
    /// listens to Requested and gets the parameter of the last Invoke.
    /// </summary>
    public class Interaction : IInteraction
    {
        public event EventHandler Requested;

        /// <summary>
        /// The parameter of the last Invoke (an action to run on confirm, for example).
        /// </summary>
        public object Parameter { get; private set; }

        public void Invoke(object parameter = null)
        {
            Parameter = parameter;
            Requested?.Invoke(this, EventArgs.Empty);
        }

        public void Clear()
        {
            Requested = null;
            Parameter = null;
        }
    }
}
