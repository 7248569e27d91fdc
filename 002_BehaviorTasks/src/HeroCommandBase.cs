/// <summary>
/// 主人公のコマンド。
/// </summary>
public abstract class HeroCommandBase
{
    /// <summary>
    /// 実行する。
    /// </summary>
    /// <param name="context">Heroクラス。</param>
    public void Run(Hero context)
    {
        // The context is set before OnInitialize, so both hooks can use it; each run replaces the
        // context from the previous one.
        context_ = context;
        OnInitialize();
        OnRun();
    }

    protected Hero context_ = null;

    /// <summary>
    /// 実行する。
    /// </summary>
    protected virtual void OnInitialize()
    {
    }

    /// <summary>
    /// 実行する。
    /// </summary>
    protected virtual void OnRun()
    {
    }
}
