/*
 * Holds the run's state, mode flags and scores, and sets a static instance in Awake. The getters
 * return the fields as they stand; GetMode and GetCurrentMode both return m_mode. Die moves to
 * RESULTS, and SpawnBallParticle hands the position to ZObjectMgr, made on first use by
 * ZSingleton.
 */
using UnityEngine;
using Rto;

public enum GAME_STATE
{
    INGAME,
    RESULTS,
}

public class GameScene : MonoBehaviour
{
    public static GameScene instance;

    public GAME_STATE   m_eState;

    public GameObject   m_particleScore1;
    public GameObject   m_particleScore2;

    public int          m_mode;
    public bool         m_isLevelBased;
    public int          m_currentSelectedBird;
    public int          m_score;
    public int          m_bestScore;

    void Awake()
    {
        instance = this;
    }

    public int GetMode()
    {
        return m_mode;
    }

    public int GetCurrentMode()
    {
        return m_mode;
    }

    public bool IsLevelBased()
    {
        return m_isLevelBased;
    }

    public int GetCurrentSelectedBird()
    {
        return m_currentSelectedBird;
    }

    public int GetScore()
    {
        return m_score;
    }

    public int GetBestScore()
    {
        return m_bestScore;
    }

    public void Die()
    {
        m_eState = GAME_STATE.RESULTS;

        // Strictly greater, so a score equal to the best leaves it unchanged.
        if (m_score > m_bestScore)
        {
            m_bestScore = m_score;
        }
    }

    public void SpawnBallParticle(Vector3 p_position)
    {
        ZSingleton<ZObjectMgr>.Instance.Spawn3D("BallParticle", p_position);
    }
}
