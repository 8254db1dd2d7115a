/*
 * Runs the rules of a round. Update reads the title state and the work and shop zone results from
 * BgCTRL each frame. During play it drains life and turns key presses into work, shop and score.
 * Outside play it refills life, respawns the player and clears the bars. Flips are started through
 * BgCTRL.BgSpriteSet, and BgCTRL calls back UiGame once a flip ends. The shared timer spaces out
 * the automatic day turns.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameCtrl : MonoBehaviour
{
    [HideInInspector] public bool game;
        
    float timer;
    float delay;
    
    /// <summary>
    /// Each play-time day turn that costs life removes 20, so a full 120 reaches exactly 0 after
    /// six such turns, or seven from the 140 the title can set.
    /// </summary>
    [HideInInspector] public int lifeMax = 120;
    [HideInInspector] public int life;

    int workMax = 100;
    float work;
    float workShift;

    int shopMax = 100;
    float shop;
    float shopShift;

    public Character character;
    public UiCtrl uiCtrl;
    public BgCTRL bgCtrl;

    public Tomb tomb;

    public SpriteRenderer title;
    public Sprite titleSprite;
    public GameObject pole;

    public GameObject barTitle;
    public GameObject barGame;
    public SpriteRenderer workKey;
    public Sprite[] workKeySprite;
    public SpriteRenderer shopKey;
    public Sprite[] shopKeySprite;
    public SpriteRenderer markerMin;
    public SpriteRenderer markerMax;
    public Sprite markerSprite;
    public Image markerBorder;
    /// <summary>
    /// Counts key releases in the work zone. The markers move when it reaches 2, and Start sets it
    /// to 2 so the first visit places them at once.
    /// </summary>
    int markerChange;
    int pointMin;
    int pointMax;

    public AudioSource audioSource;
    public AudioClip completeSong;
    public AudioClip pushSound;

    void Start()
    {
        tomb.LoadTomb();

        if(SaveLoad.complete) {
            audioSource.clip = completeSong;
            pole.SetActive(false);
        }

        timer = Time.time;
        delay = 10f;
        life = lifeMax;
        work = 0;
        shop = 0;
        workShift = 50f;
        shopShift = 25f;
        markerChange = 2;
    }

    /// <summary>
    /// Starts a day turn each time 10 s have passed since the timer was last set. Flips also reset
    /// the timer, which delays the next day turn.
    /// </summary>
    void FixedUpdate() {
        if(Time.time > timer + delay) {
            bgCtrl.bgDayRot = true;
            timer = Time.fixedTime;
        }
    }

    // Update is called once per frame
    void Update()
    {
        bool title = bgCtrl.GetTitle();
        bool complete = SaveLoad.complete;
        GameObject player = GameObject.Find("Player");

        // Space on the title starts the flip into play, but only while a player exists and the
        // chain has not been broken.
        if(Input.GetKeyDown(KeyCode.Space) && title && player && !complete) {
            bgCtrl.BgSpriteSet(1f, 0.05f);
            timer = Time.fixedTime;
        }
        
        if(game) {
            LifeSet(complete);
            BuildCheck(complete);
        }
        else {
            // After a death flip, life is refilled and a new chained player is spawned, once per
            // death because life is no longer 0 afterwards.
            if(life == 0) {
                life = lifeMax;
                if (!complete) {
                    character.PlayerInstantiate();
                }
            }

            if (complete) {
                pole.SetActive(false);
                if (uiCtrl.message != uiCtrl.endMsg) {      // 중복 방지
                    uiCtrl.message = uiCtrl.endMsg;
                    uiCtrl.index = 0;
                    uiCtrl.MessageBox();
                }
            }
            
            // Bars are cleared every frame outside play.
            work = 0f;
            shop = 0f;
            uiCtrl.WorkBar(work);
            uiCtrl.ShopBar(shop);
        }

        // Music restarts on the title whenever it stops. After Complete stops it, the complete
        // song is loaded first.
        if(title && !audioSource.isPlaying) {
            if(complete) {
                audioSource.clip = completeSong;
            }
            audioSource.Play();
        }
        
        if (Input.GetKeyDown(KeyCode.Escape)) {
            EscQuit();
        }
    }

    public void Complete() {
        // The 0.1 amount overrides any running 0.05 shake, because StartShake only accepts an
        // amount at least as large as the current one.
        bgCtrl.BgSpriteSet(2.5f, 0.1f);
        timer = Time.fixedTime;
        title.sprite = titleSprite;
        audioSource.Stop();
    }

    public void UiTitle(bool active) {
        uiCtrl.enabled = true;
        barTitle.SetActive(active);
        character.PlayerInstantiate();
        uiCtrl.message = uiCtrl.titleMsg;
        uiCtrl.index = 0;
        uiCtrl.MessageBox();
    }

    /// <summary>
    /// Called by BgCTRL after a flip, with game already updated. The title message is skipped once
    /// the end message is showing, so the end text is not replaced.
    /// </summary>
    public void UiGame() {
        barGame.SetActive(game);
        uiCtrl.MaxScore(game);
        if(game) {
            uiCtrl.message = uiCtrl.gameMsg;
            uiCtrl.index = 0;
            uiCtrl.MessageBox();
        }
        else {      // 중복 방지
            if (uiCtrl.message != uiCtrl.endMsg) {
                uiCtrl.message = uiCtrl.titleMsg;
                uiCtrl.index = 0;
                uiCtrl.MessageBox();
            }
        }
    }

    void LifeSet(bool complete) {
        // At zero life during play, a flip back to the title starts and, if the player child is
        // the body, a tomb is placed at its x before it is destroyed.
        if(life == 0 && !complete) {
            bgCtrl.BgSpriteSet(1f, 0.05f);
            timer = Time.fixedTime;
            if(GameObject.Find("Player").transform.GetChild(0).name == "Body") {
                GameObject player = GameObject.Find("Player").transform.GetChild(0).gameObject;
                tomb.TombInstantiate(player.transform.position.x);
                player.GetComponent<PlayerCTRL>().PlayerDead();
            }
        }
        uiCtrl.LifeBar(life);
    }

    public void BuildCheck(bool complete) {
        if(bgCtrl.GetIsWork() && !complete) {
            if((Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S)) && shop < shopMax) {
                SoundFx();
            }

            // Holding down raises work at 50 per second and releasing lowers it, so 0 to 100 takes
            // 2 s. Work stops rising once shop is full.
            if((Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S)) && shop < shopMax) {
                workKey.sprite = workKeySprite[1];
                WorkSet(workShift);
            }
            else {
                workKey.sprite = workKeySprite[0];
                WorkSet(-workShift);
            }

            markerMin.sprite = markerSprite;
            markerMax.sprite = markerSprite;
            MarkerSet();
        }
        else {
            workKey.sprite = null;
            markerMin.sprite = null;
            markerMax.sprite = null;
            WorkSet(-workShift);
            markerChange = 0;
        }

        if(bgCtrl.GetIsShop() && !complete) {
            if((Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S)) && shop > 0)  {
                shopKey.sprite = shopKeySprite[1];
            } else {
                shopKey.sprite = shopKeySprite[0];
            }

            // Each press in the shop zone calls ShopSet(-250), which removes about 4.2 shop at 60
            // fps, then updates the score.
            if((Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S)) && shop > 0) {
                ShopSet(-10 * shopShift);
                uiCtrl.ScoreBox();
                SoundFx();
            }
        }
        else {
            shopKey.sprite = null;
        }
    }

    /// <summary>
    /// Places a target window on the work bar and fills shop at 25 per second while work is inside
    /// it.
    /// </summary>
    void MarkerSet() {
        float scaleX = Mathf.Abs(transform.lossyScale.x);
        float borders = markerBorder.sprite.bounds.extents.x * scaleX;
        float leftEdge = markerBorder.transform.position.x - borders;

        float step = borders * 2 / 10;
        int workStep = workMax / 10;
        
        bool interval = Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.S);

        if(markerChange < 2) {
            if(interval && shop < shopMax) {
                markerChange++;
            } 
        }
        else {
            // Example: if the border half-width is 5, then step is 1. With min 3 and max 2, the
            // markers sit 3 and 5 units from the left edge, and the window is work between 30 and
            // 50.
            int min = Random.Range(1, 7);
            float pointMin = leftEdge + step * min;
            markerMin.transform.position = new Vector3(pointMin, markerMin.transform.position.y, markerMin.transform.position.z);
            int max = Random.Range(2, 4);
            float pointMax = pointMin + step * max;
            markerMax.transform.position = new Vector3(pointMax, markerMax.transform.position.y, markerMax.transform.position.z);
            // The locals above shadow these int fields; the fields keep the window in work units
            // between repositionings.
            this.pointMin = min * workStep;
            this.pointMax = (min + max) * workStep;
            markerChange = 0;
        }

        // Both bounds are exclusive.
        if(work > pointMin && work < pointMax && shop < shopMax) {
            ShopSet(shopShift);
        }
    }

    void WorkSet(float shift) {
        work += shift * Time.deltaTime;
        work = Mathf.Clamp(work, 0, workMax);
        uiCtrl.WorkBar(work);
    }

    void ShopSet(float shift) {
        // shift is cast to int before it is scaled, so only whole rates take effect; 25 and -250
        // are unchanged.
        shop += (int)shift * Time.deltaTime;
        shop = Mathf.Clamp(shop, 0, shopMax);
        uiCtrl.ShopBar(shop);
    }

    public void SoundFx() {
        audioSource.PlayOneShot(pushSound);
    }
    
    /// <summary>
    /// Escape during play reloads the scene, and anywhere else it quits.
    /// </summary>
    void EscQuit() {
        if(game) {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        else {
            Application.Quit();
        }
    }
}
