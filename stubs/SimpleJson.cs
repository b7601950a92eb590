// Stand-in for the SimpleJson library: KaiFuActivityUI names its namespace and calls nothing in
// it, and no registry serves it. A namespace exists in C# only with a type in it, hence the one
// empty class.
namespace SimpleJson
{
    internal static class SimpleJsonNamespace
    {
    }
}
