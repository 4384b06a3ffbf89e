/*
 * A collectible gem worth a random hp amount. Once Go claims it for a target, it pops up, turns
 * kinematic and homes in on that target until it is eaten, or falls back to physics if the target
 * disappears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DiamondSript : MonoBehaviour
{
    public int AddHp = 1;
    public Rigidbody r;
    public SphereCollider s;
    [HideInInspector]
    public GameObject target;
    [HideInInspector]
    public DiamondSpawner father;
    [HideInInspector]
    public bool onlyCanBeEatenAfterPassedTime = false;
    private float moveSpeed = 0;
    private float passedTime;
    // Start is called before the first frame update
    void Start()
    {
        // The value is 1 to 9 because the upper bound is exclusive; AddHp 5 gives scale Lerp(5,
        // 15, 0.5) = 10.
        AddHp = Random.Range(1, 10);
        float scale = Mathf.Lerp(5.0f, 15.0f, AddHp / 10.0f);
        transform.localScale = new Vector3(scale, scale, scale);
    }

    // Update is called once per frame
    void Update()
    {
        // For its first two seconds the gem gets an extra downward push; after that, any
        // onlyCanBeEatenAfterPassedTime lock set by another script is cleared.
        if (passedTime < 2.0f)
        {
            passedTime = Mathf.Clamp(passedTime + Time.deltaTime, 0.0f, 2.0f);
            r.AddForce(Vector3.up * -10 * Time.deltaTime, ForceMode.Impulse);
        }
        else
        {
            onlyCanBeEatenAfterPassedTime = false;
        }
    }

    public void Go(GameObject obj)
    {

        // A locked gem, or one that still has a target, ignores further calls.
        if (onlyCanBeEatenAfterPassedTime == false && null == target)
        {
            target = obj;
            // As a trigger, the gem passes through scenery while it flies to the target.
            s.isTrigger = true;
            StartCoroutine(MoveToTarget());
        }
    }

    IEnumerator MoveToTarget()
    {
        r.AddForce(Vector3.up * 10, ForceMode.Impulse);
        yield return new WaitForSeconds(0.5f);
        r.useGravity = false;
        r.isKinematic = true;
        while (null != target && target.activeSelf)
        {

            gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, target.transform.position, moveSpeed);
            // The step grows by 0.5 per second, up to 5 units per frame; moveSpeed is a field, so
            // it is not reset between claims.
            moveSpeed = Mathf.Clamp(moveSpeed + Time.deltaTime * 0.5f, 0, 5f);
            yield return null;
        }
        // If the target vanishes, physics is restored and the claim released, so the gem drops
        // where it is and can be claimed again.
        if (null == target || false == target.activeSelf)
        {
            target = null;
            r.useGravity = true;
            r.isKinematic = false;
            s.isTrigger = false;
        }
    }

    private void OnDestroy()
    {
        if (null != father)
        {
            father.diamonds.Remove(gameObject);
        }
    }
}
