namespace DrameLix
{
    public class Resource : global::_Microsoft.Android.Resource.Designer.Resource
    {
    }
}
