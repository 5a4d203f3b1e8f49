/*
 * Draws an aiming guide from starPoint toward the mouse. A fixed pool of markers is created hidden
 * in Start. Each frame Update spreads the markers along that line, turns them to face the mouse,
 * and shows or hides all of them according to _Show. The last marker is the arrow prefab and the
 * others are point prefabs.
 */
using UnityEngine;

namespace Assets.Core
{
    public class ArrowManager : MonoBehaviour
    {
        public GameObject[] points;

        public GameObject point;
        public GameObject arrow;

        public Vector2 starPoint;

        public float distance;
        public Vector2 direction;
        public float force;

        public int numberOfPoints = 10;

        public float speed = 10f;

        public bool _Show;

        // Start is called before the first frame update
        void Start()
        {
            points = new GameObject[numberOfPoints];

            for (int i = 0; i < numberOfPoints; i++)
            {
                // Only the final slot gets the arrow prefab, so the arrow sits at the far end of
                // the row.
                if (i != numberOfPoints - 1)
                {
                    points[i] = Instantiate(point, transform.position, Quaternion.identity);
                    points[i].SetActive(false);
                }
                else
                {
                    points[i] = Instantiate(arrow, transform.position, Quaternion.identity);
                    points[i].SetActive(false);
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            for (int i = 0; i < numberOfPoints; i++)
            {
                // Marker i sits at fraction i*0.1 of the line, so with 10 markers the last one is
                // at 0.9, which is 90% of the way to the mouse point.
                points[i].transform.position = Vector2.Lerp(starPoint, direction, i * 0.1f);

                direction = Camera.main.ScreenToWorldPoint(Input.mousePosition);

                distance = Vector2.Distance(starPoint, direction);

                // Force grows linearly with pointer distance; a distance of 25 world units gives
                // 2.5.
                force = distance / 10f;

                var diff = direction - starPoint;

                // Angle of the aim vector in degrees; a diff of (1,1) gives 45.
                float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;

                var rotation = Quaternion.AngleAxis(rot_z, Vector3.forward);

                // Slerp eases each marker toward the target angle instead of snapping to it, and a
                // larger speed turns faster.
                points[i].transform.rotation = Quaternion.Slerp(points[i].transform.rotation, rotation, speed * Time.deltaTime);

                if (_Show)
                {
                    onShow();
                }
                else
                {
                    onHidden();
                }
            }
        }

        public void onShow()
        {
            for (int i = 0; i < numberOfPoints; i++)
            {
                points[i].SetActive(true);
            }
        }

        public void onHidden()
        {
            for (int i = 0; i < numberOfPoints; i++)
            {
                points[i].SetActive(false);
            }
        }
    }
}
