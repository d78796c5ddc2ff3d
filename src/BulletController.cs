using UnityEngine;

/// <summary>
/// Moves a projectile each frame along its direction: its forward until SetDirection gives one.
/// </summary>
public class BulletController : MonoBehaviour
{
    public float speed = 20f;
    private Vector3 direction;
    private bool directionSet;

    public void SetDirection(Quaternion rotation, Vector3 newDirection)
    {
        transform.rotation = rotation;
        direction = newDirection.normalized;
        directionSet = true;
    }

    void Update()
    {
        Vector3 move = directionSet ? direction : transform.forward;
        transform.position += move * speed * Time.deltaTime;
    }
}
