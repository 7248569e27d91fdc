/*
 * Saves and restores the settings of the Light component on the same GameObject through a flat
 * string dictionary. Save writes each property under a light.* key and Load reads the same keys
 * back, so both lists must be kept in step when a property is added or renamed. Numbers are stored
 * as text, color as JSON and enums by member name, while cookie and flare go through the
 * name-based object pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlacableLight : FreePlacableBase
{
  public override void Load(Dictionary<string, string> data)
  {
    // A null dictionary leaves the light unchanged. A non-null dictionary overwrites every
    // property, and any missing key gives zero or a default value.
    if (data == null) return;

    // Needs a Light component on this GameObject; without one, the first assignment below throws.
    var light = GetComponent<Light>();
    light.bakedIndex = CustomSerializeUtil.LoadInt(data, "light.bakedIndex");
    light.bounceIntensity = CustomSerializeUtil.LoadFloat(data, "light.bounceIntensity");
    // A missing color key gives default(Color), which is zero in all four channels.
    light.color = CustomSerializeUtil.LoadByJson<Color>(data, "light.color");
    // A null cookie or flare is not written on save, so it loads back as null.
    light.cookie = CustomSerializeUtil.LoadLinkableObject<Texture>(data, "light.cookie");
    light.cookieSize = CustomSerializeUtil.LoadFloat(data, "light.cookieSize");
    light.cullingMask = CustomSerializeUtil.LoadInt(data, "light.cullingMask");
    light.flare = CustomSerializeUtil.LoadLinkableObject<Flare>(data, "light.flare");
    light.intensity = CustomSerializeUtil.LoadFloat(data, "light.intensity");
    light.range = CustomSerializeUtil.LoadFloat(data, "light.range");
    // A missing enum key gives the enum's value 0.
    light.renderMode = CustomSerializeUtil.LoadEnum<LightRenderMode>(data, "light.renderMode");
    light.shadowBias = CustomSerializeUtil.LoadFloat(data, "light.shadowBias");
    light.shadowCustomResolution = CustomSerializeUtil.LoadInt(data, "light.shadowCustomResolution");
    light.shadowNearPlane = CustomSerializeUtil.LoadFloat(data, "light.shadowNearPlane");
    light.shadowNormalBias = CustomSerializeUtil.LoadFloat(data, "light.shadowNormalBias");
    light.shadowResolution = CustomSerializeUtil.LoadEnum<UnityEngine.Rendering.LightShadowResolution>(data, "light.shadowResolution");
    light.shadows = CustomSerializeUtil.LoadEnum<LightShadows>(data, "light.shadows");
    light.shadowStrength = CustomSerializeUtil.LoadFloat(data, "light.shadowStrength");
    light.spotAngle = CustomSerializeUtil.LoadFloat(data, "light.spotAngle");
    light.type = CustomSerializeUtil.LoadEnum<LightType>(data, "light.type");
  }

  public override Dictionary<string, string> Save()
  {
    // A fresh dictionary is built on each call. Saving a cookie or flare the pool does not hold
    // yet also registers it in the pool.
    var data = new Dictionary<string, string>();
    var light = GetComponent<Light>();
    CustomSerializeUtil.SaveData(data, "light.bakedIndex", light.bakedIndex);
    CustomSerializeUtil.SaveData(data, "light.bounceIntensity", light.bounceIntensity);
    CustomSerializeUtil.SaveByJson(data, "light.color", light.color);
    CustomSerializeUtil.SaveLinkableObject(data, "light.cookie", light.cookie);
    CustomSerializeUtil.SaveData(data, "light.cookieSize", light.cookieSize);
    CustomSerializeUtil.SaveData(data, "light.cullingMask", light.cullingMask);
    CustomSerializeUtil.SaveLinkableObject(data, "light.flare", light.flare);
    CustomSerializeUtil.SaveData(data, "light.intensity", light.intensity);
    CustomSerializeUtil.SaveData(data, "light.range", light.range);
    CustomSerializeUtil.SaveEnum(data, "light.renderMode", light.renderMode);
    CustomSerializeUtil.SaveData(data, "light.shadowBias", light.shadowBias);
    CustomSerializeUtil.SaveData(data, "light.shadowCustomResolution", light.shadowCustomResolution);
    CustomSerializeUtil.SaveData(data, "light.shadowNearPlane", light.shadowNearPlane);
    CustomSerializeUtil.SaveData(data, "light.shadowNormalBias", light.shadowNormalBias);
    CustomSerializeUtil.SaveEnum(data, "light.shadowResolution", light.shadowResolution);
    CustomSerializeUtil.SaveEnum(data, "light.shadows", light.shadows);
    CustomSerializeUtil.SaveData(data, "light.shadowStrength", light.shadowStrength);
    CustomSerializeUtil.SaveData(data, "light.spotAngle", light.spotAngle);
    CustomSerializeUtil.SaveEnum(data, "light.type", light.type);

    return data;
  }

}
