/*
 * Animates a debris piece. On Start it gets a random upward impulse and a random spin; each
 * LateUpdate adds a growing downward pull; Player-tagged collisions knock it up and away, and
 * touching Ground stops the spin. It destroys itself after 5 seconds.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class FragmentScript : MonoBehaviour
{
    float passedTime;
    Rigidbody r;
    Vector3 axis;
    float rotateSpeed;
    float downspeed;

    void Start()
    {
        r = GetComponent<Rigidbody>();
        // Y is drawn from 0.5 to 1, so the launch always has an upward part, and the impulse is 30
        // times this vector.
        Vector3 direction = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(0.5f, 1.0f), Random.Range(-1.0f, 1.0f));
        r.AddForce(direction * 30, ForceMode.Impulse);

        axis = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
        rotateSpeed = Random.Range(-720.0f,720.0f);
    }

    void Update()
    {
        passedTime += Time.deltaTime;
        if(passedTime >= 5)
        {
            Destroy(gameObject);
        }
        gameObject.transform.Rotate(axis, rotateSpeed * Time.deltaTime, Space.Self);
    }

    void LateUpdate()
    {
        // downspeed grows by 50 per second, and each frame removes downspeed times deltaTime of
        // vertical velocity. For example, after 1 second at 60 fps, about 0.83 is removed per
        // frame.
        downspeed += 50.0f * Time.deltaTime;
        r.AddForce(new Vector3(0, -downspeed * Time.deltaTime, 0), ForceMode.VelocityChange);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag.Equals("Player"))
        {
            Vector3 direction = (gameObject.transform.position - collision.gameObject.transform.position).normalized;
            // Y is set to 1 after normalizing, so the knock always lifts the piece.
            direction = new Vector3(direction.x, 1, direction.z);
            r.AddForce(direction * 30, ForceMode.VelocityChange);
        }
        else if(collision.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            // Only the spin stops; physics still moves the piece until it is destroyed after 5
            // seconds.
            rotateSpeed = 0;
        }
    }
}
