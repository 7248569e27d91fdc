/*
 * Shows a powerup's 3D model in a UI slot and keeps the item resource it shows, which the tooltip
 * reads.
 */
using UnityEngine;

public sealed class PowerupStatusItem : MonoBehaviour
{
  [SerializeField] MeshFilter meshFilter;

  ItemManager itemManager_ = null;
  ItemResource itemResource_ = null;

  public ItemResource ItemResource { get { return this.itemResource_; } }

  void Awake()
  {
    this.itemManager_ = Backpack.Locator.Resolve<ItemManager>();
  }
  public void SetItem(ItemResource itemResource)
  {
    if (itemResource_ == itemResource)
      return;

    itemResource_ = itemResource;

    // 메시의 중점이 콜라이더 중점이므로, 메시 콜라이버의 bounds.center 를 0, 0, 0 으로 정렬함.
    Mesh mesh = itemResource.itemModel;
    meshFilter.sharedMesh = mesh;
    Vector3 meshCenter = mesh.bounds.center;
    // Shifting the mesh by minus its bounds center puts that center on the parent's origin; e.g. a
    // center of (0, 0.5, 0) moves the mesh down 0.5.
    meshFilter.transform.localPosition = -meshCenter;
  }
}
