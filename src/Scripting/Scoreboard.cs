using UnityEngine;
#if UNITY_EDITOR
    using UnityEditor.SceneManagement;
#endif
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Scoreboard : MonoBehaviour
{
    public Text     m_textAverageScore;
    public Text     m_textPerfectStreak;
    public Text     m_textTotalShots;
    public Text     m_textPlayerGrade;
    public Text     m_textHighScore;

    public void Initialize(int p_shotsMade, int p_totalShots, int p_perfectStreak, int p_averageScore)
    {
        m_textTotalShots.text = "SHOTS MADE:\n" + p_shotsMade + "/" + p_totalShots;

        m_textPlayerGrade.text = string.Empty + GameScene.instance.GetScore();
        m_textHighScore.text = string.Empty + GameScene.instance.GetBestScore();

    }

    public string GetPlayerGrade(int p_shotsMade, int p_shotsScored)
    {
        float _value = (float)p_shotsMade / p_shotsScored * 100.0f;
        Debug.Log(string.Empty);

        string _Grade = "A";

        if (_value > 80)
        {
            _Grade = "S+";
        }
        else if (_value > 75)
        {
            _Grade = "S";
        }
        else if (_value > 70)
        {
            _Grade = "S-";
        }
        else if (_value > 65)
        {
            _Grade = "A+";
        }
        else if (_value > 60)
        {
            _Grade = "A";
        }
        else if (_value > 55)
        {
            _Grade = "A-";
        }
        else if (_value > 50)
        {
            _Grade = "B+";
        }
        else if (_value > 45)
        {
            _Grade = "B";
        }
        else if (_value > 40)
        {
            _Grade = "C+";
        }
        else if (_value > 35)
        {
            _Grade = "C";
        }
        else if (_value > 30)
        {
            _Grade = "C-";
        }
        else if (_value > 25)
        {
            _Grade = "D+";
        }
        else if (_value > 20)
        {
            _Grade = "D";
        }
        else if (_value > 15)
        {
            _Grade = "D-";
        }
        else if (_value > 10)
        {
            _Grade = "F+";
        }
        else if (_value > 5)
        {
            _Grade = "F";
        }
        else
        {
            _Grade = "F-";
        }



        return _Grade;
    }
}
