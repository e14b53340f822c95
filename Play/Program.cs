/// <summary>
/// Does the engine's part: builds a scene, registers the prefabs and runs its frames.
/// Arguments: a level name (default 1-1), "develop" or "multiplay".
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string what = args.Length > 0 ? args[0] : "1-1";
        Prefabs.Regist();
        if (what == "develop")
            Scenes.Develop();
        else if (what == "multiplay")
            Scenes.Multiplay(20);
        else
            return Scenes.PlayLevel(what, 600) == "not loaded" ? 1 : 0;
        return 0;
    }
}
