/*
 * Once SaveLoad.complete is set, each chain link removes its hinge, turns off gravity and gets a
 * random push of length at most 1. It then destroys itself as soon as no camera renders it.
 */
using UnityEngine;

public class Chain : MonoBehaviour
{
    SpriteRenderer rend;
    Rigidbody2D rb;
    HingeJoint2D joint;

    PlayerCTRL playerCtrl;
    // Start is called before the first frame update
    void Start()
    {
        rend = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        joint = GetComponent<HingeJoint2D>();
        playerCtrl = GameObject.Find("Body").GetComponent<PlayerCTRL>();
    }

    // Update is called once per frame
    void Update()
    {
        bool complete = SaveLoad.complete;
        // The joint check makes the release run once, because after Destroy the joint compares as
        // null on later frames.
        if(complete && joint){
            joint.breakForce = 0;
            Destroy(joint);
            rb.gravityScale = 0;
            Vector2 force =  Random.insideUnitCircle;
            rb.AddForce(force);
        }

        if(complete && !rend.isVisible) {
            Destroy(this.gameObject);
        }
    }
}
