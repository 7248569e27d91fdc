// Stand-in for Unity's engine: Renderer, MeshRenderer, MeshFilter, Mesh, Shader, Material and MaterialPropertyBlock.
// Nothing is drawn; materials and renderers keep what is set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material[] sharedMaterials_ = new Material[0];
        Dictionary<int, object> propertyBlock_;

        public Material sharedMaterial
        {
            get { return sharedMaterials_.Length > 0 ? sharedMaterials_[0] : null; }
            set
            {
                if (sharedMaterials_.Length == 0)
                    sharedMaterials_ = new Material[1];
                sharedMaterials_[0] = value;
            }
        }

        // A copy, as in Unity: edits count once assigned back.
        public Material[] sharedMaterials
        {
            get { return (Material[])sharedMaterials_.Clone(); }
            set { sharedMaterials_ = (Material[])value.Clone(); }
        }

        // The world box around the mesh of the object's MeshFilter, or around a unit box when it has none.
        public Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                var local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                var matrix = transform.localToWorldMatrix;
                var result = new Bounds(matrix.MultiplyPoint3x4(local.center), Vector3.zero);
                for (int i = 0; i < 8; ++i)
                {
                    var corner = new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f);
                    result.Encapsulate(matrix.MultiplyPoint3x4(local.center + Vector3.Scale(local.extents, corner)));
                }
                return result;
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            propertyBlock_ = properties == null ? null : new Dictionary<int, object>(properties.values);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public sealed class Mesh : Object
    {
        public Bounds bounds;
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> ids_ = new Dictionary<string, int>();

        // One id per property name, the same for every shader.
        public static int PropertyToID(string name)
        {
            int id;
            if (!ids_.TryGetValue(name, out id))
                ids_[name] = id = ids_.Count + 1;
            return id;
        }
    }

    public sealed class Material : Object
    {
        public Shader shader;
        /// <summary>
        /// Fixed at 2000 whatever the shader; Unity instead reports the shader's own queue until
        /// one is set on the material.
        /// </summary>
        public int renderQueue = 2000;
        readonly Dictionary<int, object> values_ = new Dictionary<int, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            values_ = new Dictionary<int, object>(source.values_);
        }

        /// <summary>
        /// A property never set gives default(T), such as 0 or null; Unity gives the shader's
        /// declared default for properties the shader has.
        /// </summary>
        static T Get<T>(Dictionary<int, object> values, int id)
        {
            object value;
            return values.TryGetValue(id, out value) ? (T)value : default(T);
        }

        public void SetFloat(int nameID, float value) { values_[nameID] = value; }
        public float GetFloat(int nameID) { return Get<float>(values_, nameID); }
        public void SetVector(int nameID, Vector4 value) { values_[nameID] = value; }
        public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
        public Vector4 GetVector(string name) { return Get<Vector4>(values_, Shader.PropertyToID(name)); }
        public void SetTexture(int nameID, Texture value) { values_[nameID] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(values_, Shader.PropertyToID(name)); }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public void Clear() { values.Clear(); }
        public void SetFloat(int nameID, float value) { values[nameID] = value; }
    }
}
