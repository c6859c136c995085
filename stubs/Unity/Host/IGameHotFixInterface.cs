// Stand-in for the host's IGameHotFixInterface, the entry class the host drives in the hot-fix assembly (host, not available here).
public abstract class IGameHotFixInterface
{
    public abstract void Awake();

    public abstract void Start();

    public abstract void Update();

    public abstract void FixedUpdate();

    public abstract void LateUpdate();

    public abstract void OnDestroy();

    public abstract void OnApplicationQuit();

    public abstract object OnMono2GameDll(string func, params object[] data);
}
