using UnityEngine;

public class Tomb : MonoBehaviour
{
    public GameObject tombPrefab;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// One marker per filled slot: tombIndex counts the markers placed, and every slot is filled
    /// once it reaches the array length.
    /// </summary>
    public void LoadTomb()
    {
        //씬 로드시, 무덤 생성
        for (int i = 0; i < SaveLoad.tombIndex && i < SaveLoad.tombPosition.Length; ++i)
        {
            float posX = SaveLoad.tombPosition[i];
            Vector3 pos = new Vector3(posX, tombPrefab.transform.position.y, tombPrefab.transform.position.z);
            GameObject tomb = Instantiate(tombPrefab, pos, Quaternion.identity);

            tomb.transform.SetParent(this.transform);
            // SetParent keeps world scale by default; forcing one makes markers take the parent's
            // scale.
            tomb.transform.localScale = Vector3.one;
        }
    }

    public void TombInstantiate(float posX)
    {
        SaveLoad.tombPosition[SaveLoad.tombIndex % SaveLoad.tombPosition.Length] = posX;
        SaveLoad.tombIndex++;

        // The 101st marker goes to slot 0 and overwrites the oldest entry; past 100 the index
        // cycles through 100 to 199, so every slot stays loaded.
        if (SaveLoad.tombIndex == 2 * SaveLoad.tombPosition.Length)
        {
            SaveLoad.tombIndex = SaveLoad.tombPosition.Length;
        }

        //무덤 생성
        Vector3 pos = new Vector3(posX, tombPrefab.transform.position.y, tombPrefab.transform.position.z);
        GameObject tomb = Instantiate(tombPrefab, pos, Quaternion.identity);

        tomb.transform.SetParent(this.transform);
        tomb.transform.localScale = Vector3.one;

        //저장
        PlayerPrefsX.SetFloatArray("TombPosition", SaveLoad.tombPosition);
        PlayerPrefs.SetInt("TombIndex", SaveLoad.tombIndex);
    }
}
