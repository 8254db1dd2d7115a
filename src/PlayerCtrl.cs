/*
 * Controls the player body: movement and facing in FixedUpdate, then jumping, dropping through
 * platforms, animation choice, screen wrap and the chain-break goal in Update. The chain-break
 * goal is to stay jumping far enough from the centre while chained until a counter passes 24. That
 * finishes the game through GameCtrl.Complete and a saved flag. Collisions track the current
 * platform so its one-way effector can be flipped and restored.
 */
using UnityEngine;

public class PlayerCTRL : MonoBehaviour
{
    public float speed = 4;
    public float jumpForce = 24;
    float moveInput;
    [HideInInspector] public bool isJumping;
    float chainBreak;

    [SerializeField] RuntimeAnimatorController[] animclip;     // Player Prefab패키지 유니티 컨트롤러
    /// <summary>
    /// 0 idle, 1 walking, 2 airborne; selects the animator controller in animclip, and jumps are
    /// only accepted at 0 or 1.
    /// </summary>
    int index;

    Animator anim;
    SpriteRenderer rend;
    [HideInInspector] public Rigidbody2D rb;
    HingeJoint2D joint;

    public GameObject chainOrigin;
    public HingeJoint2D chainRoot;
    
    GameObject background;
    GameObject platform;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        rend = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        joint = GetComponent<HingeJoint2D>();
        background = GameObject.Find("Background");
    }

    void FixedUpdate() {
        float scaleX = Mathf.Abs(transform.lossyScale.x);
        // Speed follows the root scale, e.g. 4 × 1.33 = 5.32 units per second.
        float playerSpeed = speed * scaleX;
        moveInput = Input.GetAxisRaw("Horizontal");
        rb.velocity = new Vector2(moveInput * playerSpeed, rb.velocity.y);
        if(moveInput != 0) {  
            // GetAxisRaw gives -1, 0 or 1, so facing flips by mirroring x.
            transform.localScale = new Vector3(moveInput, 1, 1);
        }
    }

    // Update is called once per frame
    void Update()
    {
        float scaleX = Mathf.Abs(transform.lossyScale.x);

        if(Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S)) {
            if(index == 0 || index == 1) {
                if(platform && platform.GetComponent<PlatformEffector2D>()) {
                    // Turning the effector 180 degrees lets the player fall through.
                    // OnCollisionEnter2D sets it back to 0 on touching another object.
                    platform.GetComponent<PlatformEffector2D>().rotationalOffset = 180f;
                    isJumping = true;

                }
            }
        }
        if(Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)) {      // Tmap Jump UP
            if(index == 0 || index == 1) {                      // Tmap Jump Down
                rb.velocity = Vector2.up * jumpForce;
                isJumping = true;
            }
        }

        // Airborne needs vertical speed plus either a jump in progress or no hinge. A chained
        // player swinging without jumping keeps the ground animations.
        if(rb.velocity.y != 0 && (isJumping || !joint)) {         // Ground Check Jump Up
            index = 2;                                          // Chain Check Jump Down
        }
        else {
            if(moveInput != 0) {
                index = 1;
                isJumping = false;
            }
            else {
                index = 0;
                isJumping = false;
            }
        }
        anim.runtimeAnimatorController = animclip[index];
        
        
        float bgBound = background.GetComponent<BgCTRL>().GetBgBound();
        float playerBound = rend.sprite.bounds.extents.x;
        float playerPos = transform.position.x;
        // Wraps to the mirrored x, nudged inward by the player's half-width. With bgBound 10,
        // scale 1 and playerBound 0.5, x = 10.2 becomes -9.7.
        if(playerPos  < -(bgBound * scaleX)) {
            transform.position = new Vector3(-transform.position.x - playerBound, transform.position.y, transform.position.z);
        }
        else if(playerPos > bgBound * scaleX) {
            transform.position = new Vector3(-transform.position.x + playerBound, transform.position.y, transform.position.z);

        }

        GameCtrl gameCtrl = GameObject.Find("System").GetComponent<GameCtrl>();
        UiCtrl uiCtrl = GameObject.Find("UI").GetComponent<UiCtrl>();
        // The chain-break counter only works while chained and during play; otherwise it is held
        // at 0.
        if(joint && gameCtrl.game) {
            if(Mathf.Abs(transform.position.x) > 4.5f * scaleX) {
                if(isJumping) {
                    // Grows 2 per second only while jumping beyond |x| 4.5, so passing 24 takes 12
                    // s of such time.
                    chainBreak += 2 * Time.deltaTime;
                    if(chainBreak > 24) {
                        joint.breakForce = 0f;
                        Destroy(joint);
                        Destroy(chainOrigin);
                        gameCtrl.Complete();
                        SaveLoad.complete = true;
                        // Stores the completion flag so that it persists beyond this scene.
                        PlayerPrefsX.SetBool("Complete", SaveLoad.complete);
                        uiCtrl.message = uiCtrl.endMsg;
                        uiCtrl.index = 0;
                        uiCtrl.MessageBox();
                    }
                    else {      // 중복 방지
                        if (uiCtrl.message != uiCtrl.chainMsg) {
                            uiCtrl.message = uiCtrl.chainMsg;
                            uiCtrl.index = 0;
                            uiCtrl.MessageBox();
                        }
                    }
                }
            }
            else {
                // Back near the centre, the counter decays at 4 per second, twice its growth rate.
                if(chainBreak > 0) {
                    chainBreak -= 4 * Time.deltaTime;
                }
                else {
                    chainBreak = 0;
                }
                // The message is only reset when it differs, so the text is not restarted each
                // frame, and an end message is kept.
                if (uiCtrl.message != uiCtrl.gameMsg && uiCtrl.message != uiCtrl.endMsg) {
                    uiCtrl.message = uiCtrl.gameMsg;
                    uiCtrl.index = 0;
                    uiCtrl.MessageBox();
                }
            }
        }
        else {
            chainBreak = 0;
        }
    }

    public void PlayerDead() {
        // Sets both hinges to break before the body is destroyed, so the chain is released.
        chainRoot.breakForce = 0f;
        joint.breakForce = 0f;
        Destroy(this.gameObject);
    }

    private void OnCollisionEnter2D(Collision2D collision) {

        // A first contact with a new object restores the old platform's effector and records the
        // new one. A repeated contact with the same object counts as landing and clears isJumping.
        if(collision.gameObject != platform) {      // platformEffector 중복 방지
            if(platform && platform.GetComponent<PlatformEffector2D>()) {
                platform.GetComponent<PlatformEffector2D>().rotationalOffset = 0f;
            }
            platform = collision.gameObject;
        }
        else {
            isJumping = false;
        }
    }
}
