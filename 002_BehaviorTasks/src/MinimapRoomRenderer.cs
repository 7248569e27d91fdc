using UnityEngine;
using UnityEngine.UI;

public sealed class MinimapRoomRenderer
{
  /// <summary>
  /// One pixel of empty border on every side of a room texture.
  /// </summary>
  public const int MARGIN = 1;

  LevelEdit levelEdit_ = null;
  Transform levelTr_ = null;
  Room room_ = null;
  RoomEdit roomEdit_ = null;

  public MinimapRoomRenderer(LevelEdit levelEdit, Room room)
  {
    levelEdit_ = levelEdit;
    levelTr_ = levelEdit.transform;
    room_ = room;
    roomEdit_ = room.RoomEdit;
  }
  public MinimapRoom Render(string name, Transform roomParent)
  {
    GameObject go = new GameObject(name);
    go.transform.parent = roomParent;

    RectTransform rectTr = go.AddComponent<RectTransform>();
    // Lower-left pivot, so the localPosition set later marks the texture's first pixel.
    rectTr.pivot = Vector2.zero;
    rectTr.localPosition = Vector3.zero;
    rectTr.localRotation = Quaternion.identity;
    rectTr.localScale = Vector3.one;

    Image image = go.AddComponent<Image>();

    RenderMinimapTexture(image, rectTr);

    MinimapRoom ret = go.AddComponent<MinimapRoom>();
    ret.room = room_;
    ret.image = image;

    return ret;
  }
  void RenderMinimapTexture(Image image, RectTransform rectTr)
  {
    RoomEdit.PlacableMapSet placableMapSet = roomEdit_.MakePlacableMapSet();
    Rect bounds = roomEdit_.ComputeBounds(placableMapSet);

    // z-up to ground coordinate system.
    Vector3 tempMin = roomEdit_.TilePosToPos(new Vector3(bounds.min.x, 0.0f, bounds.min.y));
    Vector3 tempMax = roomEdit_.TilePosToPos(new Vector3(bounds.max.x, 0.0f, bounds.max.y));
    bounds.min = new Vector2(tempMin.x, tempMin.z);
    bounds.max = new Vector2(tempMax.x, tempMax.z);

    // 보통 방은 1x1f 타일을 사용하고있으므로, 이미지의 한 픽셀 크기는 타일의 크기 (1m x 1m). 모든 방의 rect 를 구하고, 그들을 UIRoot 기준으로 배치함에 있어서,
    // 배치할 UIRoot 기준의 transform 으로 변환할때, RoomEdit 의 minRoomSize 기반의 타일 크기를 사용하지 않고, 1px = 1 world unit 을 그대로 사용함.
    // 이미지의 픽셀 크기는 타일크기 = 1 unit = 1 world unit 임.

    // offset.
    Vector2 offset = bounds.min - Vector2.one * MARGIN;

    // texture to render tiles into.
    IntVector2 imageSize = new IntVector2(bounds.size + Vector2.one + Vector2.one * MARGIN * 2);
    Texture2D outTexture = ResourceAlloc.SceneContext.Texture2D(imageSize.x, imageSize.y, TextureFormat.ARGB32, false);

    // A new texture does not start transparent, so every pixel is cleared before tiles are drawn.
    _ClearTexture(outTexture);

    RenderTiles(placableMapSet, offset, outTexture);

    // Nothing SetPixel wrote reaches the GPU until Apply is called.
    outTexture.Apply();

    Sprite sprite = Sprite.Create(outTexture, new Rect(0.0f, 0.0f, outTexture.width, outTexture.height), Vector2.one * 0.5f);
    image.sprite = sprite;
    // Sizes the image to the texture, so one pixel matches one UI unit.
    image.SetNativeSize();


    rectTr.localPosition = levelTr_.InverseTransformPoint(offset);
  }
  void _ClearTexture(Texture2D texture)
  {
    // clear texture.
    Color32[] clearPixels = new Color32[texture.width * texture.height];
    Color32 clearColor = new Color32(0, 0, 0, 0);
    for (int i = 0; i < clearPixels.Length; ++i)
      clearPixels[i] = clearColor;
    texture.SetPixels32(0, 0, texture.width, texture.height, clearPixels);
  }
  void RenderTiles(RoomEdit.PlacableMapSet placableMapSet, Vector2 offset, Texture2D outTexture)
  {
    Vector3 offset3D = new Vector3(offset.x, 0.0f, offset.y);

    foreach (PosValueDict<MapTile>.Iter kv in placableMapSet.tileMap) {
      // local to world
      Vector3 localTilePos = roomEdit_.TilePosToPos(new Vector3(kv.x, 0.0f, kv.y));
      // Takes away the same offset as the image origin, so the lowest tile lands at pixel (MARGIN,
      // MARGIN).
      IntVector2 pixelPos = IntVector2.FromVector3XZ(levelTr_.InverseTransformPoint(localTilePos) - levelTr_.InverseTransformPoint(offset3D));

      // local to mini texture
      MapTile tile = kv.v;
      // Walls with pattern number 0 are left transparent, and every other tile type is skipped.
      bool isWall = tile != null && tile.tileInfo.type == MapTileInfo.Type.WALL && tile.tileInfo.pattern.no != 0;
      if (isWall) {
        outTexture.SetPixel(pixelPos.x, pixelPos.y, Color.white);
      } else {
        bool isFloor = tile != null && tile.tileInfo.type == MapTileInfo.Type.FLOOR;
        if (isFloor) {
          outTexture.SetPixel(pixelPos.x, pixelPos.y, Color.blue);
        }
      }
    }
  }
}
