/*
 * Holds the hero's bomb, key, beat coin and gold counts as reactive integers, with bombs starting
 * at 2 and the others at 0. Each count has a matching pair of increase and consume methods.
 */
using UnityEngine;

/// <summary>
/// 主人公のCoin等を管理するコンポーネント。
/// </summary>
public sealed class HeroBag : HeroComponentBase
{
    public ReactiveValue.IntReactiveValue bombs = 2;
    public ReactiveValue.IntReactiveValue keys = 0;
    public ReactiveValue.IntReactiveValue beatCoins = 0;
    public ReactiveValue.IntReactiveValue golds = 0;

    public void IncreaseBomb(int amount = 1)
    {
        bombs.Value += amount;
    }

    /// <summary>
    /// Checks the balance before subtracting, so a failed consume leaves the count untouched and
    /// returns false. With 2 bombs, ConsumeBomb(3) fails, while ConsumeBomb(2) succeeds and leaves
    /// 0; an amount of 0 always succeeds.
    /// </summary>
    public bool ConsumeBomb(int amount = 1)
    {
        if (bombs < amount)
            return false;

        bombs.Value -= amount;
        return true;
    }

    public void IncreaseKey(int amount = 1)
    {
        keys.Value += amount;
    }

    public bool ConsumeKey(int amount = 1)
    {
        if (keys < amount)
            return false;

        keys.Value -= amount;
        return true;
    }

    public void IncreaseBeatCoin(int amount = 1)
    {
        beatCoins.Value += amount;
    }

    /// <summary>
    /// Unlike bombs and keys, beat coins and gold have no default amount, so callers must state the
    /// cost.
    /// </summary>
    public bool ConsumeBeatCoin(int amount)
    {
        if (beatCoins < amount)
            return false;

        beatCoins.Value -= amount;
        return true;
    }

    public void IncreaseGold(int amount = 1)
    {
        golds.Value += amount;
    }

    public bool ConsumeGold(int amount)
    {
        if (golds < amount)
            return false;

        golds.Value -= amount;
        return true;
    }
}
