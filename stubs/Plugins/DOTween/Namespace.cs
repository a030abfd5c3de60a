// Stand-in for the DG.Tweening namespace (DOTween): the scripts import it but use nothing of it.
namespace DG.Tweening
{
    // An empty namespace declaration declares nothing a using directive can name, so the namespace holds this one type.
    internal static class Namespace
    {
    }
}
