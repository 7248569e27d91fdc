using UnityEngine;

/// <summary>
/// 主人公のコンポーネントの基本クラス。このクラスを付けていないと初期化はされない。
/// </summary>
public abstract class HeroComponentBase : MonoBehaviour
{
    /// <summary>
    /// 初期化する。
    /// </summary>
    /// <param name="hero">Heroクラス。</param>
    public void Initialize(Hero hero)
    {
        hero_ = hero;
        OnInitialize();
    }

    /// <summary>
    /// Heroクラス。
    /// </summary>
    protected Hero hero_ = null;

    /// <summary>
    /// 初期化時に実行される。
    /// </summary>
    protected virtual void OnInitialize()
    {
    }
}
