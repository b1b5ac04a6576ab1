namespace MobileApp.Ui.Helper
{
	/// <summary>
	/// Gives child views what they need from their parent, including its id, type and size limit.
	/// </summary>
	public interface IViewElementParent
	{
		int ParentElementId();
		int ParentElementType();
		float MaximalWidth();       // For child to know the maximal width, to be check when View element instanciate
		void ChildLoaded(int elementId);
		bool ScrollEnabled();
	}
}
