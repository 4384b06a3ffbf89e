/*
 * Extends TreeScript with a vehicle that, once gameStart is set and while it is not jumping, moves
 * toward its patrol points at its own height and loops back to the first point after the last.
 * Because it is a TreeScript, AIScript.SwipeCarOrVehicle can launch it, and from then on isJumping
 * stops its patrol.
 */
using UnityEngine;

public class VehicleScript : TreeScript
{
    public Transform[] patrolPoints;
    Vector3[] usefulPatrolPoints;
    int index = 0;
    [HideInInspector]public bool gameStart = false;

    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();

        // The points are captured once at the vehicle's starting height, so MoveTowards and LookAt
        // stay level.
        usefulPatrolPoints = new Vector3[patrolPoints.Length];
        for(int i = 0;i < patrolPoints.Length;i++)
        {
            usefulPatrolPoints[i] = new Vector3(patrolPoints[i].transform.position.x, gameObject.transform.position.y, patrolPoints[i].transform.position.z);
        }
    }

    // Update is called once per frame
    public override void Update()
    {
        // base.Update applies the fall pull and spin once the vehicle has been launched.
        base.Update();

        if(!isJumping && gameStart)
        {
            // The step is 0.05 units per frame, which is 3 units per second at 60 fps.
            gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, usefulPatrolPoints[index], 0.05f);
            gameObject.transform.LookAt(usefulPatrolPoints[index]);

            // Within 1 unit the index advances; for example, with three points it runs 0, 1, 2,
            // then back to 0.
            if(Vector3.Distance(gameObject.transform.position, usefulPatrolPoints[index]) <= 1)
            {
                if(index != usefulPatrolPoints.Length - 1)
                {
                    index++;
                }
                else
                {
                    index = 0;
                }
            }
        }
    }
}
