/*
 * Draws a dotted aiming line between two assigned objects. Start pre-creates a fixed pool of
 * hidden markers, with an arrow as the last one. Each frame, Update spreads the markers from
 * starPoint to endPoint and turns them toward the line's direction. If either end is null the pool
 * is hidden, and Clear drops both ends so the next Update hides it.
 */
using UnityEngine;

namespace Assets.Scripts.Core
{
    public class ActionTargetManager : MonoBehaviour
    {
        public int numberOfPoints = 10;
        public float speed = 10;

        public GameObject[] points;
        public GameObject point;
        public GameObject arrow;

        public GameObject starPoint;
        public GameObject endPoint;
        public float distance;
        public float force;

        // Start is called before the first frame update
        void Start()
        {
            points = new GameObject[numberOfPoints];
            for (int i = 0; i < numberOfPoints; i++)
            {
                // The final slot gets the arrow prefab so it sits at the far end of the line.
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
            if (starPoint != null && endPoint != null)
            {
                for (int i = 0; i < numberOfPoints; i++)
                {
                    // The step is a fixed 0.1, so with 10 points t runs from 0 to 0.9 and the
                    // arrow stops short of endPoint; Vector2.Lerp clamps t at 1, and the resulting
                    // z is 0.
                    points[i].transform.position = Vector2.Lerp(starPoint.transform.position, endPoint.transform.position, i * 0.1f);
                    distance = Vector2.Distance(starPoint.transform.position, endPoint.transform.position);
                    // Force scales linearly with the gap, e.g. a distance of 5 gives 0.5.
                    force = distance / 10;
                    Vector3 distanceDir = endPoint.transform.position - starPoint.transform.position;
                    Quaternion angle = Quaternion.AngleAxis(Mathf.Atan2(distanceDir.y, distanceDir.x) * Mathf.Rad2Deg, Vector3.forward);

                    // Eases toward the target angle instead of snapping; at speed 10 and 60 fps
                    // each frame covers about a sixth of the remaining turn.
                    points[i].transform.rotation = Quaternion.Slerp(points[i].transform.rotation, angle, speed * Time.deltaTime);
                    onShow();
                }
            }
            else
            {
                onHidden();
            }
        }
        void onShow() 
        {
            for (int i = 0; i < numberOfPoints; i++)
            {
                points[i].SetActive(true);
            }
        }
        void onHidden()
        {
            for (int i = 0; i < numberOfPoints; i++)
            {
                points[i].SetActive(false);
            }
        }
        public void Clear()
        {
            starPoint = null;
            endPoint = null;
        }
    }
}
