/*
 * Holds content data parsed with JsonUtility from the defaultData text asset; Initialize throws
 * when no asset is assigned, and GetContentData returns null until Initialize has run.
 */
using UnityEngine;

public sealed class ContentDataManager : UnityEngine.MonoBehaviour
{
  // ======================================================
  // Inspecotr
  // ======================================================
  public TextAsset defaultData;

  // ======================================================
  // PrivateField
  // ======================================================
  ContentData contentData_ = null;

  // ======================================================
  // PublicMethod
  // ======================================================
  public void Initialize()
  {
    if (defaultData == null) {
      throw new System.Exception ("You must specify defaultData");
    }

    // Each call parses the asset again and replaces the previous ContentData object.
    contentData_ = UnityEngine.JsonUtility.FromJson<ContentData> (defaultData.text);
  }

  public ContentData GetContentData()
  {
    return contentData_;
  }

}
