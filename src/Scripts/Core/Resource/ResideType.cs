namespace Scripts.Core.Resource
{
    /// <summary>
    /// How long a loaded resource is meant to stay; loading does not depend on it.
    /// </summary>
    public enum ResideType
    {
        None,
        InGame
    }
}
