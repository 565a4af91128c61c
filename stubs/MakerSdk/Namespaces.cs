// Stand-in for the game maker's own SDK: src/ only imports these namespaces and uses nothing from
// them. A namespace exists in a referenced assembly only if it holds a type, hence the placeholders.
namespace TalnotiaSDK.Statistic
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace TalnotiaSDK.PayUnify
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace PayUnify
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace com.talnotia
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace Bear.Logger
{
    internal static class NamespacePlaceholder
    {
    }
}
