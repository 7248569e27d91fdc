// Replacement for the missing ObjectPool library: particle objects out of the pool, played, and despawned when
// their particle systems have stopped.
using System.Collections;
using UnityEngine;

namespace ObjectPool
{
    public static class ParticleUtility
    {
        // The particle object plays and goes back to the pool when its particle systems have stopped.
        public static GameObject Spawn(string name, Vector3 position, Quaternion? rotation = null, Transform parent = null)
        {
            var go = Pool.Place(name, position, rotation, parent);
            if (go != null)
                Co.Run(PlayAndDespawn(go));
            return go;
        }

        static IEnumerator PlayAndDespawn(GameObject go)
        {
            var particles = go.GetComponentsInChildren<ParticleSystem>();
            foreach (var particle in particles)
                particle.Play();
            do
                yield return null;
            while (go != null && System.Array.Exists(particles, p => p != null && p.isPlaying));
            Pool.Despawn(go);
        }
    }
}
