/*
 * Provides a prop that can be knocked away once. Jump applies an upward-tilted impulse and sets
 * isJumping; Update then adds a growing downward pull and spin, and the first Ground contact after
 * that stops the spin and destroys the prop after 1 second. Entering a Building trigger reverses
 * the prop's velocity and also marks it as jumping. Start and Update are virtual and the fields
 * are protected so VehicleScript can extend them.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
public class TreeScript : MonoBehaviour
{
    protected Rigidbody r;
    protected BoxCollider b;
    protected float downspeed;
    /// <summary>
    /// Only ever set to true here, so each prop is launched at most once.
    /// </summary>
    protected bool isJumping;
    protected Vector3 axis;
    protected float rotateSpeed;
    
    // Start is called before the first frame update
    public virtual void Start()
    {
        r = GetComponent<Rigidbody>();
        b = GetComponent<BoxCollider>();

        axis = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
        rotateSpeed = Random.Range(-360.0f,360.0f);
    }

    // Update is called once per frame
    public virtual void Update()
    {
        if(isJumping)
        {
            // Like FragmentScript's pull, this removes downspeed times deltaTime of vertical
            // velocity each frame, and the pull grows by 50 per second.
            downspeed += 50.0f * Time.deltaTime;
            r.AddForce(new Vector3(0, -downspeed * Time.deltaTime, 0), ForceMode.VelocityChange);
            transform.Rotate(axis, rotateSpeed * Time.deltaTime, Space.Self);
        }
    }

    public void Jump(Vector3 direction)
    {
        if(!isJumping)
        {
            isJumping = true;
            // For example, direction (1, 0, 0) becomes (1, 0.3, 0), giving an impulse of (30, 9,
            // 0).
            direction += Vector3.up * 0.3f;
            r.AddForce(direction * 30, ForceMode.Impulse);
        } 
    }

    void OnCollisionEnter(Collision collision)
    {
        if(isJumping)
        {
            if(collision.gameObject.layer == LayerMask.NameToLayer("Ground"))
            {
                rotateSpeed = 0;
                Destroy(gameObject, 1.0f);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == LayerMask.NameToLayer("Building"))
        {
            // The prop bounces back from the building. Marking it as jumping blocks a later Jump
            // and lets the next Ground contact destroy it.
            r.velocity = -r.velocity;
            isJumping = true;
        }
    }
}
