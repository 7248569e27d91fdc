/*
 * Scatters a random number of gold pickups around this object's position once at start, then
 * deactivates the object. The static sprinkling routine can also be called directly with any
 * position, count and lifetime.
 */
using UnityEngine;
public class GoldSprinkler : MonoBehaviour
{
    public int countMin = 2;
    public int countMax = 8;
    public float lifeTime = 5f;
    public static void SprinkleGold(Vector3 position, int count, float lifeTime)
    {
        for (int i = 0; i < count; i++)
        {
            // Each piece starts half a unit up, with a horizontal jitter of up to half a unit on x
            // and z.
            Vector3 offset = new Vector3(Random.Range(-.5f, .5f), .5f, Random.Range(-.5f, .5f));
            var goldItem = objectSpawner_.Spawn("GoldItem", position + offset, Quaternion.identity, -1f, true) as GoldItem;
            goldItem.lifeTime_sec = lifeTime;
            goldItem.MakeExplosion(300f, position);
        }
    }

    public static float DefaultLifeTime
    {
        get
        {
            return 5f;
        }
    }
    // Use this for initialization
    void Start()
    {
        // Integer Random.Range excludes its upper bound, so adding one makes countMax reachable:
        // the defaults 2 and 8 give 2 to 8 pieces.
        SprinkleGold(transform.position, Random.Range(countMin, countMax + 1), lifeTime);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Resolves the spawner from the locator on first use and reuses the cached instance afterward.
    /// </summary>
    private static ObjectSpawner objectSpawner_ { get { if (objectSpawnerCache_ == null) objectSpawnerCache_ = Backpack.Locator.Resolve<ObjectSpawner>(); return objectSpawnerCache_; } }
    static ObjectSpawner objectSpawnerCache_ = null;
}
