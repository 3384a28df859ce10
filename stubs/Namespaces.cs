// Stand-ins for outside namespaces that the scripts name only in a `using` line (no type of theirs
// is used). A namespace exists for `using` only when it holds a type, so each gets one empty
// internal placeholder class that nothing uses.
namespace ToolCoder
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Common
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Assets.Scripts.UnityActionExtensions
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Texture_Downloader.Scripts
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.Localization.Extensions
{
    internal static class NamespacePlaceholder
    {
    }
}
