/*
 * Shop area that, on top of the base direction setting, saves and loads a RewardSet reference by
 * name through the shared object pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomShopItemArea : ShopItemArea
{
  public RewardSet rewardSet;

  public override void Load(Dictionary<string, string> data)
  {
    base.Load(data);

    if (data == null) return;

    rewardSet = CustomSerializeUtil.LoadLinkableObject<RewardSet>(data, "rewardSet");
  }

  public override Dictionary<string, string> Save()
  {
    var data = base.Save();

    CustomSerializeUtil.SaveLinkableObject(data, "rewardSet", rewardSet);

    return data;
  }

}
