// Stand-in for the MEC namespace (More Effective Coroutines): the scripts import it but use nothing of it.
namespace MEC
{
    // An empty namespace declaration declares nothing a using directive can name, so the namespace holds this one type.
    internal static class Namespace
    {
    }
}
