// Stands in for Unity: Camera, as plain view settings (nothing is drawn).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get; set; } = 16f / 9f;

        // The first enabled camera on an active GameObject tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsByType<Camera>(FindObjectsSortMode.InstanceID))
                {
                    if (camera.CompareTag("MainCamera"))
                        return camera;
                }
                return null;
            }
        }
    }
}
