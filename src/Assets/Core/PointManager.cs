using UnityEngine;

namespace Assets.Core
{
    public class PointManager : MonoBehaviour
    {
        public GameObject canvas;

        public bool isArow;

        // Start is called before the first frame update
        void Start()
        {
            // This needs an object named UIGame in the scene. Without it, canvas is null and
            // SetParent throws.
            canvas = GameObject.Find("UIGame");

            transform.SetParent(canvas.transform);

            // SetParent keeps the world scale, so the local scale is reset after moving under the
            // canvas.
            transform.localScale = Vector3.one;
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
