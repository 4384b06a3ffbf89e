/*
 * Drives a NavMeshAgent opponent whose hp sets its size, what it may chase and who loses hp when
 * two bodies meet. Start picks a random name, one active tuoluo, a colour and a patrol point, then
 * calls StartGame. While isStarted is true, each Update runs the Patrol/Chase state machine, then
 * rescales through SyncHp and runs the overlap checks for trees and diamonds. Patrol calls
 * SearchTarget, which can switch the state to Chase; Chase drops back to Patrol once the target is
 * gone or no longer smaller. Trigger contacts call Slide, whose coroutine holds the Jump state
 * until it can restore Chase or Patrol, and ReduceHp moves hp from loser to winner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class AIScript : MonoBehaviour
{
    /// <summary>
    /// Update does nothing for Jump; DoSlide sets that state, moves the object itself and then puts
    /// back Chase or Patrol.
    /// </summary>
    public enum AiStatus
    {
        Patrol,
        Chase,
        Jump,
    }

    /// <summary>
    /// If 24 is below GameInstance.originHp, SyncHp gives weight 24 / 24 = 1, so the starting scale
    /// is 1 and the agent radius is 2.
    /// </summary>
    public int hp = 24;
    /// <summary>
    /// Set in Start to the one tuoluo left active; it is null before that, which is why StartGame
    /// and DoSlide use ?. on it.
    /// </summary>
    [HideInInspector]public TuoluoScript currentTuoluo;
    public TuoluoScript[] tuoluos;
    public string AIName = "NPC";

    public NavMeshAgent agent;
    public AiStatus aiStatus;
    /// <summary>
    /// GetComponentsInChildren includes the parent's own Transform, so the parent's position is
    /// also a possible patrol destination.
    /// </summary>
    Transform[] patrolPoints;
    Transform currentTargetPatrolPoint;
    /// <summary>
    /// Every overlap query uses c.radius times localScale.x as its base reach; this matches the
    /// true size because SyncHp keeps the scale uniform.
    /// </summary>
    CapsuleCollider c;
    [HideInInspector] public Transform chaseTarget;
    [HideInInspector] public bool isStarted = false;
    [HideInInspector]public Color randomColor;

    // Start is called before the first frame update
    void Start()
    {
        // The name is drawn from GameStatus.instance.randomsNames at a random index in [0,
        // Length).
        AIName = GameStatus.instance.randomsNames[Random.Range(0, GameStatus.instance.randomsNames.Length)];

        // The overlap queries in Update read c, so it must be set here before the first frame
        // runs.
        c = GetComponent<CapsuleCollider>();

        //陀螺随机
        int currentIndex = Random.Range(0, tuoluos.Length);
        // Exactly one tuoluo stays active. For example, with three tuoluos and currentIndex 1,
        // index 1 is shown and indices 0 and 2 are hidden.
        for (int i = 0; i < tuoluos.Length; i++)
        {
            if (currentIndex == i)
            {
                tuoluos[i].gameObject.SetActive(true);
                currentTuoluo = tuoluos[i].GetComponent<TuoluoScript>();
            }
            else
            {
                tuoluos[i].gameObject.SetActive(false);
            }
        }

        randomColor = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));

        // The patrol set is looked up by object name once and is never refreshed.
        patrolPoints = GameObject.Find("AiPatrolPoints").GetComponentsInChildren<Transform>();
        currentTargetPatrolPoint = patrolPoints[Random.Range(0, patrolPoints.Length)];

        // StartGame runs at once, so isStarted is already true on the first Update.
        StartGame();
    }

    // Update is called once per frame
    void Update()
    {
        // When isStarted is false, only movement is skipped; hp sync, tree swiping and diamond
        // pickup still run.
        if(isStarted)
        {
            switch (aiStatus)
            {
                case AiStatus.Jump:
                    break;
                case AiStatus.Patrol:
                    Patrol();
                    break;
                case AiStatus.Chase:
                    Chase();
                    break;
                default:
                    break;
            }
        }

        SyncHp();
        SwipeCarOrVehicle();

        SearchDiamond();
        EatDiamond();
    }

    void Patrol()
    {
        // On arrival within 1 unit a new random point is drawn, and the destination is only set on
        // the next frame. If the draw repeats the same point, the check fires again and re-rolls.
        if(Vector3.Distance(currentTargetPatrolPoint.position,transform.position) <= 1)
        {
            currentTargetPatrolPoint = patrolPoints[Random.Range(0, patrolPoints.Length)];
        }
        else
        {
            agent.destination = currentTargetPatrolPoint.position;
        }
        // Scanning on every patrol frame lets Chase begin on any frame.
        SearchTarget();
    }

    void Chase()
    {
        // The Unity null comparison also treats a destroyed target as null, and activeSelf covers
        // a target that has only been disabled.
        if(null != chaseTarget && chaseTarget.gameObject.activeSelf)
        {
            AIScript aiScript;
            // An AI target is compared by its own hp. The chase goes on only while this AI is
            // strictly larger; equal hp gives up and returns to Patrol.
            if(chaseTarget.gameObject.TryGetComponent(out aiScript))
            {
                if(hp > aiScript.hp)
                {
                    agent.destination = chaseTarget.position;
                }
                else
                {
                    chaseTarget = null;
                    aiStatus = AiStatus.Patrol;
                }
                // The return keeps an AI target from also being tested as a
                // PlayerControllerScript.
                return;
            }
            PlayerControllerScript playerControllerScript;
            // This target is weighed against GameInstance.instance.currentHp. A target with
            // neither component keeps the Chase state and its last destination.
            if(chaseTarget.gameObject.TryGetComponent(out playerControllerScript))
            {
                if(hp > GameInstance.instance.currentHp)
                {
                    agent.destination = chaseTarget.position;
                }
                else
                {
                    chaseTarget = null;
                    aiStatus = AiStatus.Patrol;
                }
            }
        }
        else
        {
            chaseTarget = null;
            aiStatus = AiStatus.Patrol;
        }
    }

    void SearchTarget()
    {
        // The reach is the scaled radius plus 5; for example, radius 0.5 at scale 2 gives 6. Only
        // layers 12 and 16 are queried, and a later qualifying overlap overwrites an earlier one.
        Collider[] overlaps = Physics.OverlapSphere(gameObject.transform.position, c.radius * transform.localScale.x + 5, (1 << 12 | 1 << 16));
        for (int i = 0; i < overlaps.Length; i++)
        {
            if(overlaps[i].gameObject.layer == 12)
            {
                if(hp > GameInstance.instance.currentHp)
                {
                    chaseTarget = overlaps[i].gameObject.transform;
                    aiStatus = AiStatus.Chase;
                }
            }
            else if(overlaps[i].gameObject.layer == 16)
            {
                AIScript aiScript = overlaps[i].GetComponent<AIScript>();
                    
                // If this AI's own collider is among the overlaps, hp > aiScript.hp is false for
                // itself, so it never picks itself.
                if(hp > aiScript.hp)
                {
                    chaseTarget = overlaps[i].gameObject.transform;
                    aiStatus = AiStatus.Chase;
                }
            }
        }
    }

    public void StartGame()
    {
        isStarted = true;
        // currentTuoluo is null-checked because Start may leave it unset when the tuoluos array is
        // empty.
        currentTuoluo?.StartMove();
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == 7)
        {
            BuildingScript buildingScript = other.gameObject.GetComponent<BuildingScript>();
            // A building breaks only when this AI's hp strictly exceeds its Hp; otherwise the
            // contact has no effect.
            if(hp > buildingScript.Hp)
            {
                other.gameObject.GetComponent<BuildingScript>().Broken();
            }
        }
        else if(other.gameObject.layer == 12)
        {
            // The direction is flattened to XZ so the knockback stays horizontal. It is normalized
            // again because dropping y shortens the vector.
            Vector3 direction = (other.gameObject.transform.position - gameObject.transform.position).normalized;
            direction = new Vector3(direction.x,0,direction.z).normalized;

            // Knockback applies only while this AI leads by less than 500 hp, so much larger AIs
            // push straight through. A smaller AI always slides.
            if(hp - GameInstance.instance.currentHp < 500)
            {
                // A positive dot means the other's forward points away from this AI, so this AI
                // hit it from behind and slides only a third as far.
                if(Vector3.Dot(direction, other.gameObject.transform.forward) > 0)
                {
                    Slide(-direction / 3);
                }
                else
                {
                    Slide(-direction);
                }
            }
            
            // The spark effect is scaled to 5 times this AI's scale, placed at the closest point
            // on the other collider, and destroyed after 2 seconds.
            GameObject effectObj = GameObject.Instantiate(Resources.Load<GameObject>("Effect/pengzhuang_huohua"));
            effectObj.transform.localScale = gameObject.transform.localScale * 5;
            effectObj.transform.position = other.ClosestPoint(gameObject.transform.position);
            Destroy(effectObj,2);

            if(hp > GameInstance.instance.currentHp)
            {
                // Integer division sets the steal to a quarter of this AI's hp (for example, 100
                // gives -25), and hp grows by whatever GameInstance.instance.ReduceHp returns.
                hp += GameInstance.instance.ReduceHp(-hp / 4);
            }
        }
        else if(other.gameObject.layer == 16)
        {
            AIScript aiScript = other.gameObject.GetComponent<AIScript>();

            Vector3 direction = (other.gameObject.transform.position - gameObject.transform.position).normalized;
            direction = new Vector3(direction.x,0,direction.z).normalized;

            if(hp - aiScript.hp < 500)
            {
                if(Vector3.Dot(direction, other.gameObject.transform.forward) > 0)
                {
                    Slide(-direction / 3);
                }
                else
                {
                    Slide(-direction);
                }
            }

            GameObject effectObj = GameObject.Instantiate(Resources.Load<GameObject>("Effect/pengzhuang_huohua"));
            effectObj.transform.localScale = gameObject.transform.localScale * 5;
            effectObj.transform.position = other.ClosestPoint(gameObject.transform.position);
            Destroy(effectObj,2);

            // Both AIs receive this trigger, but only the larger one steals. For example, at 100
            // versus 30, ReduceHp(-25) returns 25, giving 125 and 5; at 100 versus 20 it returns
            // 20 and the other reaches 0 and is destroyed.
            if(hp > aiScript.hp)
            {
                hp += aiScript.ReduceHp(-hp / 4);
            }
        }
    } 

    public void SyncHp()
    {
        float sizeResult = 1;
        float radiusResult = 2;//半径不一定是1
        // There are two ranges. Hp at or above originHp scales up from 1 against 2000, and hp
        // below it scales from 0.5 to 1 against 24.
        if (hp >= GameInstance.instance.originHp)
        {
            float maxNormal = 2000.0f;
            // For example, hp 1000 gives weight 0.5, scale 5.5 and radius 1.05. Mathf.Lerp clamps
            // the weight, so hp above 2000 stays at scale 10.
            float weight = hp / 1.0f / maxNormal;
            //参数形式为normalizedHp此怪物hp / 最大值hp
            sizeResult = Mathf.Lerp(1, 10, weight);
            radiusResult = Mathf.Lerp(2, 0.1f, weight);
        }
        else
        {
            float minNormal = 24;
            //参数形式为normalizedHp此怪物hp / 最大值hp
            float weight = hp / 1.0f / minNormal;
            sizeResult = Mathf.Lerp(0.5f, 1, weight);
            radiusResult = Mathf.Lerp(1.125f, 2, weight);
        }

        // Keeping all three axes equal is what lets every overlap query scale c.radius by
        // localScale.x alone.
        gameObject.transform.localScale = new Vector3(sizeResult, sizeResult, sizeResult);
        agent.radius = radiusResult;
    }

    public void SwipeCarOrVehicle()
    {
        // The reach is the scaled radius plus 0.5. TreeScript.Jump ignores repeat calls, so
        // hitting the same tree on every frame is harmless, and VehicleScript objects are found
        // here as TreeScript.
        Collider[] overlaps = Physics.OverlapSphere(gameObject.transform.position, c.radius * transform.localScale.x + 0.5f, 1 << LayerMask.NameToLayer("Tree"));
        for (int i = 0; i < overlaps.Length; i++)
        {
            Vector3 direction = (overlaps[i].gameObject.transform.position - gameObject.transform.position).normalized;
            overlaps[i].gameObject.GetComponent<TreeScript>().Jump(direction);
        }
    }

    public void SearchDiamond()
    {
        // This reach (plus 1.5) is larger than EatDiamond's bare radius, so a diamond is claimed
        // through Go before it gets close enough to be eaten. Diamonds claimed by an active object
        // are left alone.
        Collider[] overlaps = Physics.OverlapSphere(gameObject.transform.position, c.radius * transform.localScale.x + 1.5f, 1 << LayerMask.NameToLayer("Diamond"));
        for (int i = 0; i < overlaps.Length; i++)
        {
            DiamondSript diamondScript = overlaps[i].gameObject.GetComponent<DiamondSript>();
            if(null == diamondScript.target || !diamondScript.target.activeSelf)
            {
                diamondScript.Go(gameObject);
            }
        }
    }

    public void EatDiamond()
    {
        Collider[] overlaps = Physics.OverlapSphere(gameObject.transform.position, c.radius * transform.localScale.x, 1 << LayerMask.NameToLayer("Diamond"));
        for (int i = 0; i < overlaps.Length; i++)
        {
            DiamondSript diamondScript = overlaps[i].gameObject.GetComponent<DiamondSript>();
            // A diamond is eaten if it is unclaimed, claimed by an inactive object or claimed by
            // this AI, unless onlyCanBeEatenAfterPassedTime is still set.
            if(null == diamondScript.target || !diamondScript.target.activeSelf || diamondScript.target == gameObject)
            {
                if(!diamondScript.onlyCanBeEatenAfterPassedTime)
                {
                    hp += diamondScript.AddHp;
                    Destroy(overlaps[i].gameObject);
                }
            }
        }
    }

    public void OverlapOther()
    {
        // This uses the same contact rules as OnTriggerEnter but with the bare scaled radius. Only
        // layer 12 overlaps push this AI away, along the direction from the other object to this
        // one.
        Collider[] overlaps = Physics.OverlapSphere(gameObject.transform.position, c.radius * transform.localScale.x, (1 << 12 | 1 << 16));
        for (int i = 0; i < overlaps.Length; i++)
        {
            if(overlaps[i].gameObject.layer == 12)
            {
                if(hp > GameInstance.instance.currentHp)
                {
                    hp += GameInstance.instance.ReduceHp(-hp / 4);
                }

                Vector3 direction = (gameObject.transform.position - overlaps[i].gameObject.transform.position).normalized;
                direction = new Vector3(direction.x,0,direction.z).normalized;
                Slide(direction);
            }
            else if(overlaps[i].gameObject.layer == 16)
            {
                AIScript aiScript = overlaps[i].gameObject.GetComponent<AIScript>();
                if(hp > aiScript.hp)
                {
                    hp += aiScript.ReduceHp(-hp / 4);
                }
            }
        }
    }

    /// <summary>
    /// A negative delta removes hp, and the return value is the amount actually lost. For example,
    /// hp 30 with delta -25 returns 25 and leaves 5; hp 10 returns 10 and leaves 0. A diamond
    /// spawns on every call.
    /// </summary>
    public int ReduceHp(int delta)
    {
        GameInstance.instance.SpawnDiamond(gameObject.transform.position);
        int result = 0;
        if(hp + delta >= 0)
        {
            result = -delta;
        }
        else
        {
            result = hp;
        }
        
        // The clamp keeps hp from going below 0, so the hp == 0 check below catches every lethal
        // hit.
        hp = Mathf.Clamp(hp + delta, 0, int.MaxValue);
        if(hp == 0)
        {
            // The AI is removed from GameInstance.instance.ais before JudgeSucess runs, so that
            // check sees the updated list. Destroy itself takes effect at the end of the frame.
            GameInstance.instance.ais.Remove(this);
            Destroy(gameObject);
            GameInstance.instance.JudgeSucess();
        }
        return result;
    }

    public void Slide(Vector3 direction)
    {
        // Stopping first means a new hit restarts the slide instead of running two slides at once.
        StopAllCoroutines();
        StartCoroutine(DoSlide(direction));
    }

    IEnumerator DoSlide(Vector3 direction)
    {
        // An AI already at 0 hp does not slide.
        if (hp > 0)
        {
            aiStatus = AiStatus.Jump;
            agent.isStopped = true;
            float slideSpeed = 30;
            currentTuoluo?.StartCollide();

            float passedTime = 0;
            float duration = 0.5f;
            while (passedTime < duration)
            {
                transform.Translate(direction * slideSpeed * Time.deltaTime, Space.World);
                // The speed drops by 0.5 per frame whatever the frame time. At 60 fps, about 30
                // frames take it from 30 to roughly 15 over the 0.5 seconds.
                slideSpeed = Mathf.MoveTowards(slideSpeed, 0, 0.5f);
                yield return null;
                passedTime += Time.deltaTime;
            }
            agent.isStopped = false;
            currentTuoluo?.EndCollide();

            // Chase resumes only if the target still exists and is active; otherwise the AI
            // patrols.
            if(null != chaseTarget && chaseTarget.gameObject.activeSelf)
            {
                aiStatus = AiStatus.Chase;
            }
            else
            {
                aiStatus = AiStatus.Patrol;
            }
        }
    }
}
