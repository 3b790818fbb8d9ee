/*
 * Drives one ball: choosing its visible model, resetting its physics, moving a fake shadow and
 * reacting to collisions. EnableBall picks the type and spawns a shadow for non-prop balls.
 * ResetBall restores the physics and scoring flags and loads the type's sounds, and
 * OnCollisionEnter2D depends on both. Each frame, Update makes the shadow follow the ball's X
 * position and ends a short slow-motion window in level-based play.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Rto;
using System;

using Random = UnityEngine.Random;

public enum BallMaterial
{
    BOUNCY,
    SQUISHY,
    HEAVY,
}

public enum Rarity
{
    COMMON,
    RARE,
}

/// <summary>
/// One selectable ball: its model object, a material that sets how much speed a "Die" bounce keeps,
/// a sound list and a volume range.
/// </summary>
[Serializable]
public class BallType
{
    public string           ObjName;
    public string           ObjDesc;
    public GameObject       Obj;
    
    public BallMaterial     Material;
    public Rarity           BallRarity;

    public List<AudioClip>  AudioList;

    public float            minVolumeRange;
    public float            maxVolumeRange;
}

public class SBBall : MonoBehaviour
{
    public List<GameObject> m_listOfBalls;
    public List<BallType>   m_listOfBallTypes;

    public string           m_tag;
    
    public bool             m_isProps;
    public bool             m_DidScore;
    public bool             m_IsStillAlive;
    public bool             m_isRingless;
    public bool             m_isInSlowMo;
    
    public GameObject       m_fakeShadow;

    public AudioClip        m_audioRingSfx;
    private List<AudioClip> m_listAudioBall;

    /// <summary>
    /// Index into m_listOfBallTypes; EnableBall and ResetBall set it, and every later type lookup
    /// relies on it being in range.
    /// </summary>
    private int             m_activeBall;

    public float            m_slowMoTimer;

	///
	/// Use this for initialization
	/// 
	void Start () 
	{
    }
	///
	/// Update is called once per frame
	/// 
	void Update () 
	{ 
        if (!m_isProps)
        {
            UpdateShadow();
        }

        // Time.deltaTime is scaled by timeScale, so the 0.3 window is counted in game time. Once
        // it passes, timeScale returns to 1.
        if (m_isInSlowMo && GameScene.instance.IsLevelBased())
        {
            m_slowMoTimer += Time.deltaTime;
            if (m_slowMoTimer > 0.3f)
            {
                Time.timeScale = 1.0f;
                m_isInSlowMo = false;
            }
        }
    }

    void UpdateShadow()
    {
        if (m_fakeShadow != null)
        {
            Vector3 _targetPosition = new Vector3(this.transform.position.x, m_fakeShadow.transform.position.y, m_fakeShadow.transform.position.z);
            m_fakeShadow.transform.position = _targetPosition;
        }
    }

    /// <summary>
    /// Hides every type's object before showing the chosen one, so exactly one model stays visible.
    /// Each non-prop call spawns a new shadow.
    /// </summary>
    public void EnableBall(int p_ball)
    {
        m_activeBall = p_ball;

        foreach(BallType _ball in m_listOfBallTypes)
        {
            _ball.Obj.SetActive(false);
        }

        m_listOfBallTypes[p_ball].Obj.SetActive(true);

        if (!m_isProps)
        {
            m_fakeShadow = ZSingleton<ZObjectMgr>.Instance.Spawn3D("BallShadow", Vector3.zero);
        }
    }

    public void ResetBall()
    {
        if(m_isProps)
        {
            m_fakeShadow.gameObject.SetActive(false);
        }

        // The active type is taken from the scene's current selection, overriding any earlier
        // EnableBall choice.
        m_activeBall = GameScene.instance.GetCurrentSelectedBird();

        this.GetComponent<Rigidbody2D>().isKinematic     = true;
        this.GetComponent<Rigidbody2D>().velocity        = Vector3.zero;
        this.GetComponent<Rigidbody2D>().angularVelocity = 0;

        this.transform.localEulerAngles = Vector3.zero;
        this.transform.localScale = new Vector3(85, 85, 85);

        m_listAudioBall     = GetActiveBall().AudioList;
        m_tag               = string.Empty;
        m_IsStillAlive  = true; 
        m_isRingless     = true;
        m_DidScore       = false;

        m_isInSlowMo        = false;
        m_slowMoTimer       = 0.0f;


    }
    
    /// <summary>
    /// Divides velocity by the material factor. For example, a HEAVY ball moving at (0, -100) keeps
    /// (0, -50), and a BOUNCY ball keeps about (0, -91).
    /// </summary>
    void BounceEffect()
    {
        Vector2 _velocity = this.GetComponent<Rigidbody2D>().velocity;

        float l_divider = 0.0f;

        switch (GetActiveBall().Material)
        {
            case BallMaterial.BOUNCY:       l_divider = 1.1f; break;
            case BallMaterial.SQUISHY:      l_divider = 1.5f; break;
            case BallMaterial.HEAVY:        l_divider = 2.0f; break;
        }

        this.GetComponent<Rigidbody2D>().velocity = _velocity / l_divider;
    }

    /// <summary>
    /// Maps linearly between ranges: remapValue(5, 0, 10, 0, 100) gives 50. Equal p_from1 and p_to1
    /// divide by zero.
    /// </summary>
    float remapValue(
    float p_value,
    float p_from1, float p_to1,
    float p_from2, float p_to2)
    {
        return (p_value - p_from1) / (p_to1 - p_from1) * (p_to2 - p_from2) + p_from2;
    }

    private BallType GetActiveBall()
    {
        return m_listOfBallTypes[m_activeBall];
    }

    /// <summary>
    /// Turns off the trail on any contact, then handles the tag and finally uses the post-bounce
    /// velocity for particles and sound.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll)
    {
        this.GetComponent<TrailRenderer>().enabled = false;

        if (coll.gameObject.tag == "Die")
        {
            BounceEffect(); 
            
            // Only the first "Die" contact can qualify, because m_IsStillAlive is cleared right
            // after.
            if (GameScene.instance.GetCurrentMode() == 1 && !m_DidScore && m_IsStillAlive)
            {
                FDShootOut.instance.m_scoreIncrementor = 1;
            }

            m_IsStillAlive = false;
        }
        else if (coll.gameObject.tag == "Board" || coll.gameObject.tag == "Ring")
        {
            // In level-based play, the first board or ring hit cuts speed by a factor of 1.3 and
            // starts the timer that Update uses to end slow motion. Further hits during that
            // window add no more slowdown.
            if(GameScene.instance.IsLevelBased() && !m_isInSlowMo)
            {
                m_isInSlowMo = true;
                m_slowMoTimer = 0;

                Vector3 _velocity = this.GetComponent<Rigidbody2D>().velocity / 1.3f;
                this.GetComponent<Rigidbody2D>().velocity = _velocity;
            }

            m_isRingless = false;
        }
        
        // An upward speed above 100 adds a particle burst; above 40 it also plays a sound.
        if (this.GetComponent<Rigidbody2D>().velocity.y > 100)
        {
            GameScene.instance.SpawnBallParticle(transform.localPosition);
        }

        if (this.GetComponent<Rigidbody2D>().velocity.y > 40)
        {
            float _minRange = m_listOfBallTypes[m_activeBall].minVolumeRange;
            float _maxRange = m_listOfBallTypes[m_activeBall].maxVolumeRange;

            // The random index 0 to 99 is wrapped by the clip count, and the volume is drawn from
            // the type's own range.
            ZSingleton<ZAudioMgr>.Instance.PlaySFXVolume(m_listAudioBall[Random.Range(0, 100) % m_listAudioBall.Count], Random.Range(_minRange, _maxRange));
        }
    }
}
