/*
 * Drives the player's spinning top: joystick movement through the CharacterController, scaling by
 * hp, pulling in and eating nearby diamonds, and reacting to collisions with buildings and AI
 * opponents. Update moves the player unless a jump or slide coroutine has set isJumping, then
 * calls SyncHp, SwipeCarOrVehicle, SearchDiamond and EatDiamond in that order. Jump and Slide
 * share isJumping and cancel each other through StopAllCoroutines, and currentTuoluo receives
 * their animation calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class PlayerControllerScript : MonoBehaviour
{
    [HideInInspector]
    public TuoluoScript currentTuoluo;
    public GameObject[] tuoluos;
    [HideInInspector]
    public Vector3 moveDirection;
    public float speed = 0.0f;
    public CinemachineImpulseSource impulseSource;
    [HideInInspector]
    public CharacterController c;
    private bool isJumping = false;
    /// <summary>
    /// Counts consecutive bounces off buildings too strong to break; it resets when a jump lands or
    /// on the contact after the fifth bounce.
    /// </summary>
    private int jumpCount = 0;
    // Start is called before the first frame update
    void Start()
    {
        c = GetComponent<CharacterController>();
        ChangeTuoLuo();
    }

    public void StartGame()
    {
        currentTuoluo.StartMove();
    }

    public void EndGame()
    {
        currentTuoluo.EndMove();
        // With speed at 0 the joystick still sets moveDirection, but SimpleMove no longer moves
        // the player.
        speed = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (null != ControlPannelScript.instance && ControlPannelScript.instance.gameObject.activeSelf)
        {
            moveDirection = new Vector3(ControlPannelScript.instance.direction.x, 0, ControlPannelScript.instance.direction.y);
            if (false == isJumping)
            {
                c.SimpleMove(moveDirection * speed);
            }
        }
        SyncHp();
        SwipeCarOrVehicle();
        SearchDiamond();
        EatDiamond();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Layer 7 is handled as buildings and layer 16 as AI opponents.
        if (other.gameObject.layer == 7)
        {
            BuildingScript building = other.gameObject.GetComponent<BuildingScript>();
            // A building whose hp is at least the player's hp bounces the player back against its
            // current velocity, so equal hp does not break it.
            if (GameInstance.instance.currentHp <= building.Hp)
            {
                // After five bounces in a row, the sixth contact is not bounced and only resets
                // the count, so the next contact bounces again.
                if (jumpCount < 5)
                {
                    Vector3 dir = -c.velocity.normalized;
                    Jump(dir);
                    other.GetComponent<BuildingScript>().ChangeTextColorRed();
                    GameStatus.instance.audioManager.PlayCollideWall();
                    GameStatus.instance.Vibrate();
                    jumpCount++;
                }
                else
                {
                    jumpCount = 0;
                }
            }
            else
            {
                GameInstance.instance.AddDestroyedScore(building.Hp);
                building.Broken();
                GameStatus.instance.audioManager.PlayHouseBroken();
                GameStatus.instance.Vibrate();
            }
        }
        else
        if (other.gameObject.layer == 16)
        {
            AIScript ai = other.gameObject.GetComponent<AIScript>();
            Vector3 dir = (other.gameObject.transform.position - gameObject.transform.position).normalized;
            dir = new Vector3(dir.x, 0, dir.z).normalized;
            // Only close fights push the player back: 1200 hp against an AI at 800 is a gap of
            // 400, which triggers a slide.
            if (GameInstance.instance.currentHp - ai.hp < 500)
            {
                // dir points from the player to the AI; when the AI's forward points the same way,
                // the push-back is cut to a third.
                if (Vector3.Dot(dir, other.gameObject.transform.forward) > 0)
                {
                    Slide(-dir / 3.0f);
                }
                else
                {
                    Slide(-dir);
                }
            }

            if (GameInstance.instance.currentHp > ai.hp)
            {
                // Asks the AI to lose a quarter of the player's hp (400 hp gives -100 by integer
                // division) and adds whatever ReduceHp returns to currentHp; a kill counts only
                // when the AI ends at exactly 0.
                int reduced = ai.ReduceHp(-GameInstance.instance.currentHp / 4);
                GameInstance.instance.currentHp += reduced;
                if (ai.hp == 0)
                {
                    GameInstance.instance.AddKillNum();
                }
            }
            // The spark effect is loaded from Resources on every hit, scaled to five times the
            // player's scale and destroyed after 2 seconds.
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>("Effect/pengzhuang_huohua"));
            obj.transform.localScale = gameObject.transform.localScale * 5;
            obj.transform.position = other.ClosestPoint(gameObject.transform.position);
            Destroy(obj, 2);
            GameStatus.instance.audioManager.PlayCollideTuoluo();
            impulseSource.GenerateImpulse();
        }
    }

    public void Jump(Vector3 direction)
    {
        // Stops any running jump or slide on this component first, so only the new coroutine will
        // clear isJumping.
        StopAllCoroutines();
        StartCoroutine(DoJump(direction));
    }

    private IEnumerator DoJump(Vector3 direction)
    {
        impulseSource.GenerateImpulse();
        isJumping = true;
        // Vertical speed starts at half the move speed and drops by 0.5 per frame toward -speed.
        // With speed 20 it starts rising at 10, peaks after 20 frames, then falls until the
        // controller is grounded.
        float targetSpeed = speed / 2.0f;
        currentTuoluo?.StartCollide();
        do
        {
            c.Move((direction * speed / 4 + new Vector3(0, targetSpeed, 0)) * Time.deltaTime);
            targetSpeed = Mathf.MoveTowards(targetSpeed, -speed, 0.5f);
            yield return null;
        }
        while (c.isGrounded == false);
        currentTuoluo?.EndCollide();
        isJumping = false;
        jumpCount = 0;
    }
    public void Slide(Vector3 direction)
    {
        StopAllCoroutines();
        StartCoroutine(DoSlide(direction));
    }
    private IEnumerator DoSlide(Vector3 direction)
    {
        impulseSource.GenerateImpulse();
        isJumping = true;
        // The slide lasts about half a second, and slideSpeed falls from 30 by 0.5 per frame, so
        // its decay follows frame count rather than time.
        float passedTime = 0;
        float slideSpeed = 30.0f;
        currentTuoluo?.StartCollide();
        do
        {
            c.Move(direction * slideSpeed * Time.deltaTime);
            slideSpeed = Mathf.MoveTowards(slideSpeed, 0, 0.5f);
            yield return null;
            passedTime += Time.deltaTime;
        } while (passedTime < 0.5f);

        currentTuoluo?.EndCollide();
        isJumping = false;
    }

    public void SyncHp()
    {
        float scale = 1.0f;
        // At or above originHp the scale is Lerp(1, 10, hp/2000), so 1000 hp gives 5.5; below
        // originHp it is Lerp(0.5, 1, hp/24), so 12 hp gives 0.75; Lerp clamps both.
        if (GameInstance.instance.currentHp >= GameInstance.instance.originHp)
        {
            float t = GameInstance.instance.currentHp / 1.0f / (2000.0f);
            scale = Mathf.Lerp(1.0f, 10f, t);
        }
        else
        {
            float t = GameInstance.instance.currentHp / 1.0f / (24);
            scale = Mathf.Lerp(0.5f, 1f, t);
        }
        gameObject.transform.localScale = new Vector3(scale, scale, scale);
    }

    public void ChangeTuoLuo()
    {
        for (int i = 0; i < tuoluos.Length; i++)
        {
            // If no child name matches, every top is hidden and currentTuoluo keeps its previous
            // value.
            if (tuoluos[i].name.Equals(GameStatus.instance.selectedTuoluoName))
            {
                tuoluos[i].SetActive(true);
                currentTuoluo = tuoluos[i].GetComponent<TuoluoScript>();
            }
            else
            {
                tuoluos[i].SetActive(false);
            }
        }
    }


    public void TryToEquipTuoluo(string tuoluoName)
    {
        for (int i = 0; i < tuoluos.Length; i++)
        {
            if (tuoluos[i].name.Equals(tuoluoName))
            {
                tuoluos[i].SetActive(true);
                currentTuoluo = tuoluos[i].GetComponent<TuoluoScript>();
            }
            else
            {
                tuoluos[i].SetActive(false);
            }
        }
    }
    public void SwipeCarOrVehicle()
    {
        // The radius is the controller radius times the current scale, plus 0.5; every Tree-layer
        // collider inside it is told to jump away from the player.
        Collider[] colliders = Physics.OverlapSphere(gameObject.transform.position, c.radius * transform.localScale.x + 0.5f, 1 << LayerMask.NameToLayer("Tree"));
        for (int i = 0; i < colliders.Length; i++)
        {
            Vector3 dir = (colliders[i].gameObject.transform.position - gameObject.transform.position).normalized;
            colliders[i].gameObject.GetComponent<TreeScript>().Jump(dir);
        }
    }

    public void SearchDiamond()
    {
        // The search radius is 1.5 larger than the eat radius, so gems are claimed and pulled in
        // before they are close enough to eat.
        Collider[] colliders = Physics.OverlapSphere(gameObject.transform.position, c.radius * transform.localScale.x + 1.5f, 1 << LayerMask.NameToLayer("Diamond"));
        for (int i = 0; i < colliders.Length; i++)
        {
            DiamondSript diamondScript = colliders[i].gameObject.GetComponent<DiamondSript>();
            // Go still refuses a gem whose target is set, even an inactive one, until that gem's
            // coroutine clears the target.
            if (null == diamondScript.target || false == diamondScript.target.activeSelf)
            {
                diamondScript.Go(gameObject);
            }
        }
    }

    public void EatDiamond()
    {
        Collider[] colliders = Physics.OverlapSphere(gameObject.transform.position, c.radius * transform.localScale.x, 1 << LayerMask.NameToLayer("Diamond"));
        for (int i = 0; i < colliders.Length; i++)
        {
            DiamondSript diamondScript = colliders[i].gameObject.GetComponent<DiamondSript>();
            // A gem can be eaten when unclaimed, when its target is inactive, or when this player
            // claimed it, but never while it is locked.
            if (null == diamondScript.target || false == diamondScript.target.activeSelf || diamondScript.target == gameObject)
            {
                if (false == diamondScript.onlyCanBeEatenAfterPassedTime)
                {
                    GameInstance.instance.AddHp(diamondScript.AddHp);
                    GameObject.Destroy(colliders[i].gameObject);
                    GameStatus.instance.audioManager.EatDiamond();
                }
            }
        }
    }

    public void OverlapOther()
    {
        // Applies the same hp exchange as an AI hit in OnTriggerEnter, without knock-back or
        // effects, to each layer-16 collider overlapping the player.
        Collider[] colliders = Physics.OverlapSphere(gameObject.transform.position, c.radius * transform.localScale.x, 1 << 16);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject.layer == 16)
            {
                AIScript ai = colliders[i].gameObject.GetComponent<AIScript>();
                if (GameInstance.instance.currentHp > ai.hp)
                {
                    int reduced = ai.ReduceHp(-GameInstance.instance.currentHp / 4);
                    GameInstance.instance.currentHp += reduced;
                    if (ai.hp == 0)
                    {
                        GameInstance.instance.AddKillNum();
                    }
                }
                GameStatus.instance.audioManager.PlayCollideTuoluo();
            }
        }
    }
}
