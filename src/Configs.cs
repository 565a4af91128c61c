/// <summary>
/// Build-wide settings.
/// </summary>
public class Configs
{
    private static Configs _instance;

    public static Configs Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Configs();
            }
            return _instance;
        }
    }

    // Tenjin's API key; none is set for this build. Tenjin caches by key, so it must not be null.
    public string TENJIN_APP_ID = string.Empty;
}
