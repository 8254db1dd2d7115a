using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveLoad : MonoBehaviour
{
    [HideInInspector]
    public static bool complete;

    [HideInInspector]
    public static int maxScore;

    //무덤 좌표 배열, 무덤 인덱스 카운트
    [HideInInspector]
    public static float[] tombPosition;
    [HideInInspector]
    public static int tombIndex;

    public string[] resetPassword;
    private int index;

    void Start()
    {
        // Read on every load; the reset sequence is only checked once this is true.
        complete = PlayerPrefsX.GetBool("Complete");

        if (PlayerPrefs.HasKey("MaxScore"))
        {
            maxScore = PlayerPrefs.GetInt("MaxScore");
        }
        else
        {
            maxScore = 0;
        }

        if (PlayerPrefs.HasKey("TombIndex"))
        {
            tombPosition = PlayerPrefsX.GetFloatArray("TombPosition");
            tombIndex = PlayerPrefs.GetInt("TombIndex");
        }
        else
        {
            // Fixed 100 slots; Tomb writes to slot tombIndex % 100, so the oldest is overwritten.
            tombPosition = new float[100];
            tombIndex = 0;
        }

        index = 0;
    }

    private void Update()
    {
        if (Input.anyKeyDown)
        {
            if (complete)
            {
                // inputString holds every character typed this frame and is empty for keys without
                // one, so each entry must match it whole.
                DataReset(Input.inputString);
            }
        }
    }

    private void DataReset(string key)
    {
        //배열에 담긴 문자열과 입력된 문자가 다르면 인덱스 0으로 돌아감.
        if (key == resetPassword[index])
        {
            index++;

            //인덱스 값이 배열의 크기와 같은 경우 데이터 초기화 후 현재 씬 다시 로드
            if (index == resetPassword.Length)
            {
                // Only the stored prefs are cleared; the static fields keep their values until
                // they are read again.
                DataList();

                string sceneName = SceneManager.GetActiveScene().name;
                SceneManager.LoadScene(sceneName);
            }
        }
        else
        {
            // The mismatching key is not rechecked against the first entry.
            index = 0;
        }
    }

    private void DataList()
    {
        PlayerPrefsX.SetBool("Complete", false);
        PlayerPrefs.SetInt("MaxScore", 0);
        PlayerPrefsX.SetFloatArray("TombPosition", new float[100]);
        PlayerPrefs.SetInt("TombIndex", 0);
    }
}
