/*
 * Turns two background transforms a step each frame. bgSprite flips between the title side and the
 * play side, and bgDay turns between its two day targets. BgSpriteSet starts a flip along with a
 * camera shake, and Update turns bgSprite only once CamShake has counted that shake back to zero.
 * When a turn reaches its target, BgRotate mirrors the stored target for next time, tells GameCtrl
 * whether play is on, and adjusts life. BuildCheck uses the flip target to decide whether the work
 * and shop boxes can detect the player.
 */
using UnityEngine;


public class BgCTRL : MonoBehaviour
{
    public Transform bgSprite;
    bool bgSpriteRot;
    float bgSpriteTarget;
    float bgSpriteSpeed;
    
    public Transform bgDay;
    [HideInInspector] public bool bgDayRot;
    float bgDayTarget = -180;
    float bgDaySpeed;
    float bgBound;

    bool isWork;
    public Transform workCheck;
    bool isShop;
    public Transform shopCheck;

    LayerMask whatIsCurrent;
    public LayerMask whatIsNothing;
    public LayerMask whatIsPlayer;

    public GameCtrl gameCtrl;
    PlayerCTRL playerCtrl;

    public Dithering dither;
    public CamShake camShake;

    // Start is called before the first frame update
    void Start()
    {
                
    }

    // Update is called once per frame
    void Update()
    {
        // The flip waits for the shake to end, which is when EndShake sets shakeDuration back to
        // 0.
        if(bgSpriteRot && (camShake.shakeDuration == 0)) {
            // Speeds are in degrees per second, so a 180 degree flip at 480 takes 0.375 s.
            bgSpriteSpeed = 480;
            BgRotate(bgSpriteTarget, bgSpriteSpeed, bgSprite);
            // When bgDayTarget is 0 (GetDay false), a day turn starts too, so both backgrounds
            // turn together.
            if(!GetDay() && !bgDayRot) {
                bgDayRot = true;
            }
        }
        if(bgDayRot) {
            BgDaySet();
        }       
        BuildCheck();
    }

    public void BgSpriteSet(float duration, float amount) {
        if(!bgSpriteRot) {
            bgSpriteRot = true;
            camShake.StartShake(duration, amount, 1f);
        }
    }

    void BgDaySet() {
        bgDaySpeed = 320;
        BgRotate(bgDayTarget, bgDaySpeed, bgDay);
    }
    
    /// <summary>
    /// RotateTowards moves at most speed × deltaTime degrees per call, e.g. 320 × 1/60 ≈ 5.3
    /// degrees for bgDay. Both completion checks below read bgSprite and bgDay directly rather than
    /// bg, so either can fire during either turn.
    /// </summary>
    void BgRotate(float rot, float speed, Transform bg) {
        Quaternion target = Quaternion.Euler(0, 0, rot);
        bg.rotation = Quaternion.RotateTowards(bg.rotation, target, speed * Time.deltaTime);
        if(Mathf.Abs(bgSprite.rotation.eulerAngles.z) == Mathf.Abs(bgSpriteTarget)) {
            bg.rotation = Quaternion.Inverse(bg.rotation);
            // The flip target alternates 180 and 0. A new target of 180 makes GetTitle true and
            // sets game false, and a new target of 0 starts play.
            bgSpriteTarget = bgSpriteTarget * -1 + 180;
            bgSpriteRot = false;
            gameCtrl.game = !GetTitle();
            gameCtrl.UiGame();
            camShake.StartShake(.25f, .2f, 1f);
            // A grounded player gets an upward velocity of jumpForce and is marked as jumping.
            if(GameObject.Find("Player")) {
                playerCtrl = GameObject.Find("Player").transform.GetChild(0).GetComponent<PlayerCTRL>();
                if(playerCtrl && !playerCtrl.isJumping) {
                    playerCtrl.rb.velocity = Vector2.up * playerCtrl.jumpForce;
                    playerCtrl.isJumping = true;
                }
            }
        }
        if(Mathf.Abs(bgDay.rotation.eulerAngles.z) == Mathf.Abs(bgDayTarget)) {
            bg.rotation = Quaternion.Inverse(bg.rotation);
            // The day target alternates: -(-180) - 180 = 0, and -(0) - 180 = -180.
            bgDayTarget = bgDayTarget * -1 - 180;
            bgDayRot = false;
            // night_day becomes 1 for a new target of -180 and 0 for a new target of 0.
            dither.night_day = (int)Mathf.Abs(bgDayTarget / 180);
            if(!GetTitle()) {
                // During play, a new target of -180 costs 20 life (-180 / 9) and a new target of 0
                // costs nothing. On the title, life is refilled, with 20 extra when the new target
                // is 0.
                gameCtrl.life += (int)bgDayTarget/9;
            }
            else {
                if(GetDay()) {
                    gameCtrl.life = gameCtrl.lifeMax;
                }
                else {
                    gameCtrl.life = gameCtrl.lifeMax + 20;
                }
            }

        }
    }

    void BuildCheck() {
        // Only with the flip target at 0, the state in which play runs, do the boxes test the
        // player layer. Otherwise they test the whatIsNothing mask.
        if(bgSpriteTarget == 0) {
            whatIsCurrent = whatIsPlayer;
        }
        else {
            whatIsCurrent = whatIsNothing;
        }

        float scaleX = Mathf.Abs(transform.lossyScale.x);
        // Box width follows the root scale, so at a scale of 1.33 the box is 5.32 by 2. The angle
        // argument is the flip target in degrees.
        Vector2 workArea = new Vector2(4 * scaleX, 2);
        isWork = Physics2D.OverlapBox(workCheck.position, workArea, bgSpriteTarget, whatIsCurrent);

        Vector2 shopArea = new Vector2(4 * scaleX, 2);
        isShop = Physics2D.OverlapBox(shopCheck.position, shopArea, bgSpriteTarget, whatIsCurrent);
    }

    public bool GetIsWork () {
        return isWork;
    }

    public bool GetIsShop () {
        return isShop;
    }

    public bool GetTitle () {
        return (bgSpriteTarget == 180);
    }

    public bool GetDay () {
        return (bgDayTarget == -180);
    }

    /// <summary>
    /// Returns the half-width of child 0's sprite in sprite units, without scale. PlayerCTRL
    /// multiplies it by its own lossy scale.
    /// </summary>
    public float GetBgBound () {
        SpriteRenderer bgRend = transform.GetChild(0).GetComponent<SpriteRenderer>();
        bgBound = bgRend.sprite.bounds.extents.x;
        return bgBound;
    }
}
