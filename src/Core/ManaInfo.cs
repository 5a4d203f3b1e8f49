/*
 * Component exposing one public ManaFront GameObject field.
 */
using UnityEngine;

namespace Core
{
    public class ManaInfo : MonoBehaviour
    {
        public GameObject ManaFront;
    }
}
