/*
 * Runs the intro. After 1.5 s it flips the background, and 2.5 s later it breaks this letter's
 * hinge so it falls. Once the letter drops below y -32, it enables GameCtrl, shows the title UI
 * and pole, swaps the building sprite and destroys its parent.
 */
using UnityEngine;

public class Logo : MonoBehaviour {
    // Start is called before the first frame update

    public GameCtrl gameCtrl;
    public BgCTRL bgCtrl;
    public GameObject pole;
    public SpriteRenderer build;
    public Sprite buildSprite;
    public SpriteRenderer title;
    public Sprite titleSprite;

    void Start() {
        Invoke("LogoRot", 1.5f);
    }

    // Update is called once per frame
    void Update() {
        if (transform.position.y < -32) {
            gameCtrl.enabled = true;
            gameCtrl.UiTitle(true);
            pole.SetActive(true);
            build.sprite = buildSprite;
            Destroy(transform.parent.gameObject);
        }
    }

    void LogoRot() {
        bgCtrl.BgSpriteSet(1f, 0.05f);
        Invoke("LetterJoint", 2.5f);
        if (SaveLoad.complete) {
            title.sprite = titleSprite;
        }
        CancelInvoke("LogoRot");
    }

    void LetterJoint() {
        HingeJoint2D joint = GetComponent<HingeJoint2D>();
        // A break force of 0 is exceeded by any load, so the joint breaks on the next physics
        // step.
        joint.breakForce = 0f;
        CancelInvoke("LetterJoint");
    }
}
