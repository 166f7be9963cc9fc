/*
 * Tap-to-move control for the player: each frame, Update reads a tap through MoveTouchMouse and
 * then MovePlayer carries out the move. A tap counts when it is not over UI, the game is running
 * and no move is in progress. It sets a target x clamped to ±moveLimit at the current height,
 * zeroes velocity and makes the body kinematic. MovePlayer slides the body there and hands it back
 * to physics on arrival. Swipe, tilt and arrow-key movement with a double jump sit in
 * MoveMouseSwipe and MoveAccKeys, which Update does not call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerMovement : MonoBehaviour
{

    #region Parameters
    [Header("Player Movement Parameters")]
    public float speed;
    public float firstJumpForce;
    public float secondJumpForce;
    public float moveLimit;
    public float jumpLimit;
    /// <summary>
    /// Target of the current scripted move; MovePlayer reads it.
    /// </summary>
    Vector3 tempPos = Vector3.zero;
    Vector3 swipeStartPos = Vector3.zero;
    Vector3 lastSwipePos = Vector3.zero;
    /// <summary>
    /// Starting height; move targets never go below it.
    /// </summary>
    float yLowerLimit;

    Animator anim;
    Rigidbody rbody;
    ParticleSystem collectEffect;

    bool firstJump;
    bool secondJump;
    bool swipe;
    /// <summary>
    /// True during a scripted move; it blocks new taps and swipes until MovePlayer arrives.
    /// </summary>
    bool moveFlag;
    float swipeStartTime;

    #endregion


    // Use this for initialization
    void Start()
    {
        anim = GetComponentInChildren<Animator>();
        rbody = GetComponent<Rigidbody>();
        collectEffect = GetComponentInChildren<ParticleSystem>();
        yLowerLimit = transform.position.y;
        firstJump = false;
        secondJump = false;
        swipe = false;
    }

    // Update is called once per frame
    void Update()
    {
        MoveTouchMouse();
        MovePlayer();
    }

    void MoveMouseSwipe()
    {
        // A held press that has not moved since the last frame and is at least 0.25 s old stops
        // counting as a swipe.
        if(swipe && lastSwipePos == Input.mousePosition && Time.time - swipeStartTime >= 0.25f)
        {
            swipe = false;
        }
        lastSwipePos = Input.mousePosition;
        // Input Start Swipe
        if (Input.GetMouseButtonDown(0))
        {
            swipe = true;
            swipeStartPos = Input.mousePosition;
            lastSwipePos = swipeStartPos;
            swipeStartTime = Time.time;
        }
        // Input End Swipe
        if (Input.GetMouseButtonUp(0) && !moveFlag && swipe)
        {
            // Releases within 100 pixels of the start count as taps, not swipes.
            if (Vector3.Distance(swipeStartPos, Input.mousePosition) <= 100f)
            {
                swipe = false;
                return;
            }
            // The depth passed is the camera's distance from z = 0, the plane MovePlayer moves in.
            tempPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
            if (tempPos.x > moveLimit)
            {
                tempPos.x = moveLimit;
            }
            else if (tempPos.x < -moveLimit)
            {
                tempPos.x = -moveLimit;
            }

            // A swipe may also raise the target, within yLowerLimit and jumpLimit.
            if (tempPos.y > jumpLimit)
            {
                tempPos.y = jumpLimit;
            }

            if (tempPos.y < yLowerLimit)
            {
                tempPos.y = yLowerLimit;
            }
            // Stops physics from fighting the scripted move until arrival.
            rbody.velocity = Vector3.zero;
            rbody.isKinematic = true;
            firstJump = true;
            moveFlag = true;
            swipe = false;
        }
    }

    bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        // Any UI hit under the pointer means the tap belongs to the UI, not to the game.
        return results.Count > 0;
    }

    void MoveTouchMouse()
    {
        if (Input.GetMouseButtonDown(0) && !moveFlag && GameManager.instance.IsGameStarted && !GameManager.instance.IsGamePaused && !IsPointerOverUIObject())
        {
            tempPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
            if (tempPos.x > moveLimit)
            {
                tempPos.x = moveLimit;
            }
            else if (tempPos.x < -moveLimit)
            {
                tempPos.x = -moveLimit;
            }
            // A tap moves only sideways, so the height stays where the player is.
            tempPos.y = transform.position.y;
            if (tempPos.y < yLowerLimit)
            {
                tempPos.y = yLowerLimit;
            }
            rbody.velocity = Vector3.zero;
            rbody.isKinematic = true;
            firstJump = true;
            moveFlag = true;
        }
    }

    //Movimentacao com Aceletrometro e Teclas
    void MoveAccKeys()
    {
        float dir = 0f;
        bool movementInput = false;
        // Tilt beyond 0.1 moves at half speed toward its side, and an arrow key checked afterward
        // overrides it at full speed; there is no sideways move while airborne.
        movementInput = Mathf.Abs(Input.acceleration.x) > 0.1 && !firstJump;
        dir = Input.acceleration.x > 0 ? 0.5f : -0.5f;
        if (Input.GetKey(KeyCode.LeftArrow) && !firstJump)
        {
            movementInput = true;
            dir = -1f;
        }
        if (Input.GetKey(KeyCode.RightArrow) && !firstJump)
        {
            movementInput = true;
            dir = 1f;
        }
        if (Input.GetKeyDown(KeyCode.Space) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            // Allows at most two jumps before landing: the first press sets firstJump, the second
            // sets secondJump and later presses do nothing.
            if (!firstJump || !secondJump)
            {
                if (firstJump)
                    secondJump = true;
                firstJump = true;
                Jump();
            }
        }
        // add forces
        if (movementInput)
        {
            transform.Translate(dir * speed * Time.deltaTime, 0, 0);
            // limit player position 
            if (Mathf.Abs(transform.position.x) >= moveLimit)
            {
                // At the edge the player is clamped back, and the method returns before the Moving
                // flag is set.
                transform.position = new Vector3(Mathf.Clamp(transform.position.x, -moveLimit, moveLimit),
                                                transform.position.y, transform.position.z);
                return;
            }
            anim.SetBool("Moving", true);
        }
        else
        {
            anim.SetBool("Moving", false);
        }
    }

    // realiza o pulo duplo do eggmon
    void Jump()
    {
        if (firstJump && !secondJump)
        {
            rbody.AddForce(Vector3.up * firstJumpForce);
        }
        else if (secondJump)
        {
            // Zeroing velocity first gives the second jump the same lift whether the player is
            // rising or falling.
            rbody.velocity = Vector3.zero;
            rbody.AddForce(Vector3.up * secondJumpForce);
        }
    }

    // identifica colisao do player com os objetos
    void OnCollisionEnter(Collision col)
    {
        
        // colidiu com o chao
        if (col.gameObject.tag == "Ground")
        {
            // Landing clears both jump flags so the player can jump again.
            rbody.velocity = Vector3.zero;
            firstJump = false;
            secondJump = false;
        }

        // colidiu com as maças coloridas
        if (col.gameObject.tag == "Apple" || col.gameObject.tag == "PowerUp")
        {
            // Both kinds of pickup play the collect animation; only apples also play the particle
            // effect.
            anim.SetTrigger("Collect");
            if(col.gameObject.tag == "Apple") collectEffect.Play();
        }
    }

    void MovePlayer()
    {
        anim.SetBool("Moving", moveFlag);
        if (moveFlag)
        {
            // Moves at 100 units per second, about 3.3 units a frame at 30 fps. MoveTowards lands
            // exactly on the target once it is within one step, so the exact equality test below
            // does end the move.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(tempPos.x, tempPos.y, 0), 100 * Time.deltaTime);
            if (transform.position.Equals(new Vector3(tempPos.x, tempPos.y, 0)))
            {
                // Hands the body back to physics and allows new input.
                rbody.isKinematic = false;
                moveFlag = false;
            }
        }
    }
}
