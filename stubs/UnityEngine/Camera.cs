// Stand-in for UnityEngine.Camera (Unity engine): renders nothing; screen and world points are the same; main is a camera made on demand.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private static Camera s_Main;

        public static Camera main
        {
            get
            {
                if (s_Main == null)
                {
                    s_Main = new GameObject("Main Camera").AddComponent<Camera>();
                }
                return s_Main;
            }
        }

        public RenderTexture targetTexture { get; set; }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public void Render()
        {
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }
}
