/*
 * Drives the HUD: three sliders, a four-digit score readout and a message box that cycles through
 * the message array. ScoreBox adds 10 per call, MaxScore(true) clears the score for a new game and
 * MaxScore(false) shows the best score, saving it when beaten. FixedUpdate and MessageBox share
 * index, timer and delay to time each message.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiCtrl : MonoBehaviour
{
    public Slider life;
    public Slider work;
    public Slider shop;

    public Text scoreText;
    int score;
    int maxScore;

    public Text messageText;

    [HideInInspector]
    public string[] message;

    public string[] titleMsg;
    public string[] gameMsg;
    public string[] chainMsg;
    public string[] endMsg;

    [HideInInspector]
    public int index;

    float timer;
    float delay;

    void Start()
    {
        score = 0;
        maxScore = SaveLoad.maxScore;
        scoreText.text = maxScore.ToString("D4");
    }

    private void FixedUpdate()
    {
        // Timer and delay start at zero, so the first fixed step advances at once; with three
        // messages the first shown is index 1 unless MessageBox ran earlier.
        if (Time.time > timer + delay)
        {
            if (index < message.Length - 1)
            {
                index++;
            }
            else
            {
                index = 0;
            }

            MessageBox();
        }
    }

    private void Update()
    {
    }

    public void LifeBar(int value)
    {
        life.value = value;
    }

    public void WorkBar(float value)
    {
        work.value = value;
    }

    public void ShopBar(float value)
    {
        shop.value = value;
    }

    //점수판에 표시되는 점수 변경
    public void ScoreBox()
    {
        score += 10;
        score = Mathf.Clamp(score, 0, 9999);
        scoreText.text = score.ToString("D4");
    }

    //최대 점수 갱신
    public void MaxScore(bool game)
    {
        if (game)
        {
            score = 0;
            scoreText.text = score.ToString("D4");
        }
        else
        {
            //이번 게임에서 얻은 점수가 최대 점수보다 크다면 변경
            if (score > maxScore)
            {
                maxScore = score;
                PlayerPrefs.SetInt("MaxScore", maxScore);
            }

            scoreText.text = maxScore.ToString("D4");
        }
    }

    //메시지 박스에 메시지 적용
    public void MessageBox()
    {
        messageText.text = message[index];
        timer = Time.time;
        // A 12-character message stays 12 × 0.125 + 0.5 = 2 seconds.
        delay = message[index].Length * 0.125f + 0.5f;
    }
}
