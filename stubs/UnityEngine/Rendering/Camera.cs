// Stand-in for Unity's engine: Camera, a perspective camera whose settings are kept; nothing is drawn, but after
// LateUpdate each enabled camera hands its image effects (OnRenderImage) a source and a destination texture.
using System.Reflection;

namespace UnityEngine
{
    [System.Flags]
    public enum DepthTextureMode
    {
        Depth = 1
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }

    public enum RenderingPath
    {
        UsePlayerSettings = -1,
        Forward = 1
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public DepthTextureMode depthTextureMode;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor;
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;

        static Camera()
        {
            EngineLoop.renderStep += () =>
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                    if (camera.enabled)
                        camera.Render();
            };
        }

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                        return camera;
                return null;
            }
        }

        int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        // Settings, pose and layer of the other camera.
        public void CopyFrom(Camera other)
        {
            Serialization.CopyFields(other, this, o => o);
            transform.SetPositionAndRotation(other.transform.position, other.transform.rotation);
            gameObject.layer = other.gameObject.layer;
        }

        // Renders once: the image effects of this camera's object each get the last one's output.
        public void Render()
        {
            var source = RenderTexture.GetTemporary(pixelWidth, pixelHeight, 24, RenderTextureFormat.ARGB32);
            foreach (var behaviour in GetComponents<MonoBehaviour>())
            {
                var method = behaviour.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method == null || !behaviour.isActiveAndEnabled)
                    continue;
                var destination = RenderTexture.GetTemporary(pixelWidth, pixelHeight, 24, RenderTextureFormat.ARGB32);
                try
                {
                    method.Invoke(behaviour, new object[] { source, destination });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException, behaviour);
                }
                RenderTexture.ReleaseTemporary(source);
                source = destination;
            }
            Graphics.Blit(source, targetTexture);
            RenderTexture.ReleaseTemporary(source);
        }

        // Local direction through a viewport point (0..1) at depth 1.
        Vector3 ViewDirection(float x, float y)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((2f * x - 1f) * tan * pixelWidth / pixelHeight, (2f * y - 1f) * tan, 1f);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var direction = transform.rotation * ViewDirection(position.x / pixelWidth, position.y / pixelHeight);
            return new Ray(transform.position, direction);
        }

        // x and y in 0..1 across the view, z the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var edge = ViewDirection(1f, 1f) * local.z;
            return new Vector3(0.5f + 0.5f * local.x / edge.x, 0.5f + 0.5f * local.y / edge.y, local.z);
        }
    }
}
