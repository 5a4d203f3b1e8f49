using UnityEngine;

/// <summary>
/// Target marker: spins around Z.
/// </summary>
public class TargetSpin : MonoBehaviour
{
    public float speed = 90f;

    private float angle;

    void Update()
    {
        this.angle += this.speed * Time.deltaTime;
        this.transform.localRotation = Quaternion.Euler(0, 0, this.angle);
    }
}
