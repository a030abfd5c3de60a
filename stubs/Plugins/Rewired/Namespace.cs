// Stand-in for the Rewired namespace (Rewired): the scripts import it but use nothing of it.
namespace Rewired
{
    // An empty namespace declaration declares nothing a using directive can name, so the namespace holds this one type.
    internal static class Namespace
    {
    }
}
