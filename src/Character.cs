/*
 * Replaces this object's child with a fresh player. The chain prefab is used before completion and
 * the body prefab after it. The new player is parented here and named "Player", which is the name
 * other scripts pass to GameObject.Find.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    GameObject playerPrefab;  // 플레이어 프리팹을 담을 변수
    public GameObject playerChain;
    public GameObject playerBody;

    void Start () {
        
    }

    void Update () {
        
    }

    public void PlayerInstantiate () {
        if(transform.childCount > 0) {
            // Destroy takes effect at the end of the frame, so the old child, also named "Player",
            // lingers until then.
            Destroy(transform.GetChild(0).gameObject);
        }

        if(SaveLoad.complete) {
            playerPrefab = playerBody;
        }
        else {
            playerPrefab = playerChain;
        }
        Vector3 playerPos = playerPrefab.transform.position;
        GameObject player = Instantiate(playerPrefab, playerPos, Quaternion.identity);      // player에 새로운 Player 생성 (오브젝트, 위치, 각도)
        player.transform.SetParent(transform);
        // Reset after parenting so the player takes its scale from this parent.
        player.transform.localScale = Vector3.one;
        player.name = "Player";
    }
}
