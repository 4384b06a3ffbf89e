using UnityEngine;

/// <summary>
/// Wraps the Animator bools "roll" and "collide". These names must match the controller's
/// parameters.
/// </summary>
public class TuoluoScript : MonoBehaviour
{
    public Animator animator;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartMove()
    {
        animator.SetBool("roll", true);
    }

    public void EndMove()
    {
        animator.SetBool("roll", false);
    }

    public void StartCollide()
    {
        animator.SetBool("collide", true);
    }

    public void EndCollide()
    {
        animator.SetBool("collide", false);
    }
}
