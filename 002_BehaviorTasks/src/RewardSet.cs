/*
 * Holds a weighted reward table as a Unity asset. Each entry has an item name or template, a roll
 * chance, and optionally a nested set that is rolled in turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RewardSet : ScriptableObject
{
    [System.Serializable]
	public class RewardInfo
    {
        public string itemName;
        public GameObject template;
        public RewardSet group;
        public float chance;
        public RewardInfo(string itemName, GameObject template, RewardSet group, float chance)
        {
            this.itemName = itemName;
            this.template = template;
            this.group = group;
            this.chance = chance;
        }
    }
    public List<RewardInfo> rewardInfos;
    /// <summary>
    /// An entry with a nonempty itemName matches only on that name. An entry with an empty itemName
    /// matches on its template's object name instead. Returns null when nothing matches.
    /// </summary>
    public RewardInfo Find(string name)
    {
        foreach (var rewardInfo in rewardInfos)
        {
            if (rewardInfo.itemName != "")
            {
                if (rewardInfo.itemName == name)
                    return rewardInfo;
            }
            else if (rewardInfo.template != null && rewardInfo.template.name == name)
                return rewardInfo;
        }
        return null;
    }
    /// <summary>
    /// Accumulates chances against one roll in [0,1] and skips zero-chance entries during the walk.
    /// For example, with chances 0.2 and 0.5 and a roll of 0.6, the sum 0.2 fails and 0.7 succeeds,
    /// so the second entry is chosen.
    /// </summary>
    public RewardInfo GetRandomReward()
    {
        var value = UnityEngine.Random.value;

        float valueSum = 0;

        List<RewardInfo> zeroInfos = new List<RewardInfo>();
        foreach (var info in rewardInfos)
        {
            if (info.chance == 0)
            {
                zeroInfos.Add(info);
                continue;
            }
            valueSum += info.chance;
            if (value < valueSum)
                return _GetTargetInfo(info);
        }

        // Reached when the roll passes every nonzero chance; then one zero-chance entry is chosen
        // uniformly. A table with none of them (chances summing to one) takes its last entry.
        if (zeroInfos.Count == 0)
            return _GetTargetInfo(rewardInfos[rewardInfos.Count - 1]);
        int index = UnityEngine.Random.Range(0, zeroInfos.Count);
        return _GetTargetInfo(zeroInfos[index]);
    }

    /// <summary>
    /// Replacing an entry keeps its place in the list, and only the first entry with the same
    /// itemName is replaced.
    /// </summary>
    public void Add(RewardInfo info)
    {
        for (int i = 0; i < this.rewardInfos.Count; i++)
        {
            if (this.rewardInfos[i].itemName == info.itemName)
            {
                this.rewardInfos[i] = info;
                return;
            }
        }
        this.rewardInfos.Add(info);
    }
    /// <summary>
    /// An entry that points at another set hands off to that set's roll, so nested groups resolve
    /// recursively down to an entry with no group.
    /// </summary>
    private RewardInfo _GetTargetInfo(RewardInfo info)
    {
        if (info.group == null)
        {
            return info;
        }
        else
        {
            return info.group.GetRandomReward();
        }
    }
}
