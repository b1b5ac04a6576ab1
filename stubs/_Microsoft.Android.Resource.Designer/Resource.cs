// Stand-in for the generated _Microsoft.Android.Resource.Designer.Resource: the class the libraries' Resource
// classes derive from. The libraries look up no resource through it, so it holds no ids.
namespace _Microsoft.Android.Resource.Designer
{
    public partial class Resource
    {
    }
}
