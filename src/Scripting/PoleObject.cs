/*
 * Sets up and animates one pole: a top and bottom pipe pair with a gap, an optional second pair,
 * coins, score markers and an activation checker. The spawner calls Spawn, then SetPipeColor and
 * Tuning_SetGapDistance, then one Behavior_ method that records a POLE_STATE. Some behaviors also
 * clear isActivate. A later Activate call starts the matching LeanTween motion once: a ping-pong
 * drift, a forced close or a short slide-in. Score and Reset toggle isHit and the marker colours,
 * and Score moves and fires the two shared particle systems held by GameScene.instance.
 * m_gapDistanceTuning is the shared state that the gap-setting, moving and closing methods all
 * read.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Rto;

/// <summary>
/// Activate has cases only for GAPMOVING, GAPCLOSING and GAPFIXEDANIM. The other states are stored
/// but start no motion.
/// </summary>
public enum POLE_STATE
{
    GAPFIXED,
    GAPMOVING,
    GAPCLOSING,
    GAPCHANGEPOS,
    GAPCHOMPING,
    GAPFIXEDANIM,
}


public class PoleObject : MonoBehaviour
{
    public GameObject           m_objectScore1;
    public GameObject           m_objectScore2;
    public GameObject           m_objectScore3;
    public GameObject           m_objectScore4;

    public GameObject           m_topPipeObject;
    public GameObject           m_bottomPipeObject;

    public GameObject           m_topPipeObject2;
    public GameObject           m_bottomPipeObject2;

    /// <summary>
    /// Resting local positions of the two main pipes. Gap changes are applied as vertical offsets
    /// from these, upward for the top pipe and downward for the bottom pipe.
    /// </summary>
    public Vector3              m_topPipePosition;
    public Vector3              m_bottomPipePosition;
    /// <summary>
    /// x and y are the bounds of a Random.Range draw in Tuning_SetGapDistance.
    /// </summary>
    public Vector2              m_difficultyChange;

    public TextMesh             m_textMultiplier;
    public GameObject           m_objectCoin;

    public GameObject           m_objectSubCoin;

    /// <summary>
    /// Its local X depends on the game mode: Spawn sets 2.17 in mode 0 and 1.17 in mode 1, and
    /// MoveFixedAnimPole moves it to 1.17 in mode 0.
    /// </summary>
    public GameObject           m_objectActivationChecker;
        
    /// <summary>
    /// Indexed modulo its count in SetPipeColor, so any non-negative index wraps around the list.
    /// </summary>
    public List<Material>       m_listColorMaterials;
    
    public int                  m_debugTuning;
    
    private int                 m_tuningDifficulty;
    private int                 m_currentIndex;
    /// <summary>
    /// Offset added to each main pipe, so the gap grows by twice this value. MovePole and
    /// ForceClose build on it, so Tuning_SetGapDistance should run before them.
    /// </summary>
    private float               m_gapDistanceTuning;
    private POLE_STATE          m_poleType;
    
    public  Color               m_colorScore;

    /// <summary>
    /// Score sets this and Reset clears it.
    /// </summary>
    public  bool                isHit = true;
    /// <summary>
    /// Starts true, so Activate does nothing until Behavior_GapMoving, Behavior_GapClosing or
    /// Behavior_GapFixedAnim clears it. Activate then sets it again, so each of those behaviors
    /// triggers its motion only once.
    /// </summary>
    private bool                isActivate = true;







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

    }

    /// <summary>
    /// Stores the difficulty and index for later tuning, clears the multiplier text and rolls the
    /// coins. It then places the activation checker for the current mode and hides the second pipe
    /// pair.
    /// </summary>
    public void Spawn(int tuningDifficulty, int currentIndex)
    {
        m_tuningDifficulty = tuningDifficulty;
        m_currentIndex = currentIndex;

        m_textMultiplier.text = string.Empty;

        //
        // Coin stages;
        //
        if (currentIndex > 20)
        {
            SpawnCoin();
        }
        else if (currentIndex > 15)
        {
            // Random.Range with int bounds returns 0 to 99, so this passes 79 times in 100. The
            // lower bands pass 59, 39 and 29 times in 100; above index 20 the sub-coin always
            // appears, and at index 0 or 1 it never does.
            if (Random.Range(0, 100) > 20)
            {
                SpawnCoin();
            }
            else
            {

            }
        }
        else if (currentIndex > 10)
        {
            if (Random.Range(0, 100) > 40)
            {
                SpawnCoin();
            }
            else
            {

            }
        }
        else if (currentIndex > 5)
        {
            if (Random.Range(0, 100) > 60)
            {
                SpawnCoin();
            }
            else
            {

            }
        }
        else if (currentIndex > 1)
        {
            if (Random.Range(0, 100) > 70)
            {
                SpawnCoin();
            }
            else
            {

            }
        }

        // Independent of the sub-coin roll: the main coin shows 39 times in 100, placed just below
        // the pole origin.
        int randomCoin = Random.Range(0, 100);

        if (randomCoin > 60)
        {
            m_objectCoin.SetActive(true);
            m_objectCoin.transform.localPosition = new Vector3(0.0f, -0.665f, 0);
        }

        // Modes other than 0 and 1 leave the checker where it is.
        switch (GameScene.instance.GetMode())
        {
            case 0: m_objectActivationChecker.transform.localPosition = new Vector3(2.17f, 0.0f, 0.0f); break;
            case 1: m_objectActivationChecker.transform.localPosition = new Vector3(1.17f, 0.0f, 0.0f); break;
        }

        

        // The second pair stays hidden until SpawnSubs shows it.
        m_topPipeObject2.gameObject.SetActive(false);
        m_bottomPipeObject2.gameObject.SetActive(false);
    }

    private void SpawnCoin()
    {
        m_objectSubCoin.SetActive(true);
    }

    public void FlyCoin()
    {
    }

    /// <summary>
    /// Gives all four pipes the same material, chosen by index modulo the list size. A negative
    /// index yields a negative remainder and fails the list lookup, and an empty list throws on the
    /// modulo.
    /// </summary>
    public void SetPipeColor(int index)
    {
        m_topPipeObject.GetComponent<Renderer>().material = m_listColorMaterials[index % m_listColorMaterials.Count];
        m_bottomPipeObject.GetComponent<Renderer>().material = m_listColorMaterials[index % m_listColorMaterials.Count];

        m_topPipeObject2.GetComponent<Renderer>().material = m_listColorMaterials[index % m_listColorMaterials.Count];
        m_bottomPipeObject2.GetComponent<Renderer>().material = m_listColorMaterials[index % m_listColorMaterials.Count];
    }

    /// <summary>
    /// Cancels any running pipe tweens first, so the positions set at the end are not overwritten
    /// by an old animation.
    /// </summary>
    public void Tuning_SetGapDistance(float gapDistance)
    {
        LeanTween.cancel(m_bottomPipeObject);
        LeanTween.cancel(m_topPipeObject);

        m_gapDistanceTuning = Random.Range(m_difficultyChange.x, m_difficultyChange.y);

        int _score = GameScene.instance.GetBestScore();

        if (m_currentIndex > (50) - _score)
        {
            m_gapDistanceTuning = Random.Range(-0.025f, -0.02f);
        }
        else if (m_currentIndex > (40) - _score)
        {
            m_gapDistanceTuning = Random.Range(-0.02f, -0.01f);
        }
        else if (m_currentIndex > (30) - _score)
        {
            m_gapDistanceTuning = Random.Range(0.0f, -0.01f);
        }
        else if (m_currentIndex > (20) - _score)
        {
            m_gapDistanceTuning = Random.Range(0.0f, 0.02f);
        }
        else if (m_currentIndex > (10) - _score)
        {
            m_gapDistanceTuning = Random.Range(0.0f, 0.035f);
        }
        else if(m_currentIndex > (7) - _score)
        {
            m_gapDistanceTuning = Random.Range(0.035f, 0.04f);
        }
        else if (m_currentIndex > (5) - _score)
        {
            m_gapDistanceTuning = Random.Range(0.035f, 0.05f);
        }
        else
        {
            m_gapDistanceTuning = Random.Range(0.05f, 0.06f);
        }

        float _fMultiplier = 1.0f;

        if (m_currentIndex <= 5 && GameScene.instance.GetBestScore() < 5)
        {
            m_gapDistanceTuning = (0.24f * _fMultiplier);
        }
        else if (m_currentIndex <= 10 && GameScene.instance.GetBestScore() < 10)
        {
            m_gapDistanceTuning = (0.21f * _fMultiplier);
        }
        else if (m_currentIndex >= 20)
        {
            m_gapDistanceTuning = (0.19f * _fMultiplier);
        }
        else if (m_currentIndex >= 10)
        {
            m_gapDistanceTuning = (0.20f * _fMultiplier);
        }
        else
        {
            m_gapDistanceTuning = (0.21f * _fMultiplier);
        }
        

        // The offset actually applied is the gapDistance argument. For example, 0.2 raises the top
        // pipe by 0.2 and lowers the bottom pipe by 0.2 from their resting positions.
        m_gapDistanceTuning = gapDistance;
        m_topPipeObject.transform.localPosition = m_topPipePosition + new Vector3(0, m_gapDistanceTuning, 0);
        m_bottomPipeObject.transform.localPosition = m_bottomPipePosition - new Vector3(0, m_gapDistanceTuning, 0);
    }

    public void IntroAnim_Fixed()
    {
    }

    public void IntroAnim_ClawIn()
    {
    }

    public void IntroAnim_MoveIn()
    {
    }

    public void Behavior_GapFixed()
    {
        m_poleType = POLE_STATE.GAPFIXED;
    }

    /// <summary>
    /// Clearing isActivate arms Activate to start MovePole later.
    /// </summary>
    public void Behavior_GapMoving()
    {
        isActivate = false;

        m_poleType = POLE_STATE.GAPMOVING;
    }

    public void Behavior_GapClosing()
    {
        isActivate = false;

        m_poleType = POLE_STATE.GAPCLOSING;
    }

    /// <summary>
    /// Like Behavior_GapFixed and Behavior_Chomping, this only records the state; isActivate is
    /// left unchanged.
    /// </summary>
    public void Behavior_GapChangePos()
    {
        m_poleType = POLE_STATE.GAPCHANGEPOS;
    }

    public void Behavior_Chomping()
    {
        m_poleType = POLE_STATE.GAPCHOMPING;
    }

    public void Behavior_GapFixedAnim()
    {
        isActivate = false;

        m_poleType = POLE_STATE.GAPFIXEDANIM;
    }

    /// <summary>
    /// Moves the whole pole 15 world units away from its Y, then tweens it back to that Y over 0.7
    /// seconds, so it slides into place.
    /// </summary>
    public void MoveFixedAnimPole()
    {
        GameObject l_pole = this.gameObject;

        float l_initialY = 0;

        l_initialY = l_pole.transform.position.y;

        // Poles above Y 87 start below their place and rise; all others start above it and fall.
        if(l_pole.transform.position.y > 87)
        {
            l_pole.transform.position = new Vector3(l_pole.transform.position.x, l_pole.transform.position.y - 15, l_pole.transform.position.z);
            LeanTween.moveY(l_pole, l_initialY, 0.7f);
        }
        else
        {
            l_pole.transform.position = new Vector3(l_pole.transform.position.x, l_pole.transform.position.y + 15, l_pole.transform.position.z);
            LeanTween.moveY(l_pole, l_initialY, 0.7f);
        }

        switch (GameScene.instance.GetMode())
        {
            case 0: m_objectActivationChecker.transform.localPosition = new Vector3(1.17f, 0.0f, 0.0f); break;
        }
    }

    /// <summary>
    /// Stops tweens on both main pipes and on the pole itself, which covers the MovePole ping-pong
    /// as well.
    /// </summary>
    public void CancelAnims()
    {
        LeanTween.cancel(m_topPipeObject);
        LeanTween.cancel(m_bottomPipeObject);
        LeanTween.cancel(this.gameObject);
    }

    /// <summary>
    /// Offsets the pole 50 world units from its current Y, then ping-pongs it between that point
    /// and the original Y. The tween duration is 2 seconds per leg.
    /// </summary>
    public void MovePole()
    {
        GameObject l_pole = this.gameObject;

        float l_initialY = 0;

        float l_changeDir   = Random.Range(1.8f, 2.6f);

        l_changeDir = 2;

        l_initialY = l_pole.transform.position.y;

        if (l_pole.transform.position.y > 87)
        {
            l_pole.transform.position = new Vector3(l_pole.transform.position.x, l_pole.transform.position.y - 50, l_pole.transform.position.z);
            // The ping-pong loops until cancelled, for example by CancelAnims or CloseIn.
            LeanTween.moveY(l_pole, l_initialY, l_changeDir).setLoopPingPong();
        }
        else
        {
            l_pole.transform.position = new Vector3(l_pole.transform.position.x, l_pole.transform.position.y + 50, l_pole.transform.position.z);
            LeanTween.moveY(l_pole, l_initialY, l_changeDir).setLoopPingPong();
        }

        // Widens the gap by an extra 0.015 on each pipe beyond the tuned offset.
        m_topPipeObject.transform.localPosition = m_topPipePosition + new Vector3(0, m_gapDistanceTuning + 0.015f, 0);
        m_bottomPipeObject.transform.localPosition = m_bottomPipePosition - new Vector3(0, m_gapDistanceTuning + 0.015f, 0);
    }

    /// <summary>
    /// Opens the gap wider at once, then tweens the pipes toward fixed closing positions. Mode 0
    /// opens by 0.5 extra per pipe and closes over 3.5 seconds. Mode 1 and any other mode use 0.3
    /// and 2.7 seconds.
    /// </summary>
    public void ForceClose()
    {
        LeanTween.cancel(m_bottomPipeObject);
        LeanTween.cancel(m_topPipeObject);

        float l_height = 0.3f;
        float l_speed = 2.7f;
        
        switch (GameScene.instance.GetMode())
        {
            case 0: l_height = 0.5f; l_speed = 3.5f; break;
            case 1: l_height = 0.3f; l_speed = 2.7f; break;
        }

        m_topPipeObject.transform.localPosition = m_topPipePosition + new Vector3(0, m_gapDistanceTuning + l_height, 0);
        m_bottomPipeObject.transform.localPosition = m_bottomPipePosition - new Vector3(0, m_gapDistanceTuning + l_height, 0);

        // The targets 0.44 and -1.77 are absolute local Y values, not offsets from
        // m_topPipePosition or m_bottomPipePosition.
        LeanTween.moveLocalY(m_topPipeObject, 0.44f, l_speed);
        LeanTween.moveLocalY(m_bottomPipeObject, -1.77f, l_speed);
    }

    /// <summary>
    /// Tweens both pipes to the same closing targets as ForceClose, over 1 second, starting from
    /// wherever they currently are.
    /// </summary>
    private void CloseFromCurrentPos()
    {
        float l_speed = 1.0f;

        LeanTween.moveLocalY(m_topPipeObject, 0.44f, l_speed);
        LeanTween.moveLocalY(m_bottomPipeObject, -1.77f, l_speed);
    }

    /// <summary>
    /// Cancels every tween on the pole and its pipes, then narrows the gap. Each pipe moves between
    /// 0.3 and 0.5 toward the other over 2 to 2.8 seconds.
    /// </summary>
    private void CloseIn()
    {
        LeanTween.cancel(this.gameObject);
        LeanTween.cancel(m_bottomPipeObject);
        LeanTween.cancel(m_topPipeObject);

        float l_changeDir = Random.Range(2.0f, 2.8f);

        float l_distance = Random.Range(0.3f, 0.5f);

        LeanTween.moveLocal(m_topPipeObject,    this.m_topPipePosition      + new Vector3(0, -l_distance, 0), l_changeDir);
        // Subtracting a negative offset raises the bottom pipe, so the two pipes move toward each
        // other.
        LeanTween.moveLocal(m_bottomPipeObject, this.m_bottomPipePosition   - new Vector3(0, -l_distance, 0), l_changeDir);
    }

    /// <summary>
    /// Runs the motion for the stored behavior at most once per arming, and only if a behavior
    /// cleared isActivate beforehand.
    /// </summary>
    public void Activate()
    {
        if (isActivate)
            return;
        
        isActivate = true;

        Debug.Log("Activate");

        switch (m_poleType)
        {
            case POLE_STATE.GAPMOVING:
            {
                MovePole();
            }
            break;

            case POLE_STATE.GAPCLOSING:
            {
                ForceClose();
            }
            break;

            case POLE_STATE.GAPFIXEDANIM:
            {
                MoveFixedAnimPole();
            }
            break;
        }
    }

    /// <summary>
    /// Tints the four score markers over 0.2 seconds and bursts the two shared score particle
    /// systems at markers 1 and 2. It then stops the pipe tweens; in mode 0 it also closes the gap
    /// from the current positions.
    /// </summary>
    public void Score()
    {
        isHit = true;

        LeanTween.color(m_objectScore1, m_colorScore, 0.2f);
        LeanTween.color(m_objectScore2, m_colorScore, 0.2f);
        LeanTween.color(m_objectScore3, m_colorScore, 0.2f);
        LeanTween.color(m_objectScore4, m_colorScore, 0.2f);

        GameScene.instance.m_particleScore1.transform.position = m_objectScore1.transform.position;
		GameScene.instance.m_particleScore2.transform.position = m_objectScore2.transform.position;

        GameScene.instance.m_particleScore1.gameObject.SetActive(true);
        GameScene.instance.m_particleScore2.gameObject.SetActive(true);

        // Both systems are shared through GameScene.instance, so the last pole to call Score or
        // EmitSuccess sets their speed and position.
        GameScene.instance.m_particleScore1.gameObject.GetComponent<ParticleSystem>().startSpeed = 50;
        GameScene.instance.m_particleScore2.gameObject.GetComponent<ParticleSystem>().startSpeed = 50;

        // With int bounds the upper limit is exclusive, so each system emits 15 to 19 particles.
        GameScene.instance.m_particleScore1.gameObject.GetComponent<ParticleSystem>().Emit(Random.Range(15, 20));
        GameScene.instance.m_particleScore2.gameObject.GetComponent<ParticleSystem>().Emit(Random.Range(15, 20));

        LeanTween.cancel(this.m_topPipeObject);
        LeanTween.cancel(this.m_bottomPipeObject);

        switch (GameScene.instance.GetMode())
        {
            case 0: CloseFromCurrentPos(); break;
        }
    }

    /// <summary>
    /// Emits a larger, faster burst of 55 to 79 particles at whatever position Score last set.
    /// </summary>
    public void EmitSuccess()
    {
        GameScene.instance.m_particleScore1.gameObject.GetComponent<ParticleSystem>().startSpeed = 100;
        GameScene.instance.m_particleScore2.gameObject.GetComponent<ParticleSystem>().startSpeed = 100;

        GameScene.instance.m_particleScore1.gameObject.GetComponent<ParticleSystem>().Emit(Random.Range(55, 80));
        GameScene.instance.m_particleScore2.gameObject.GetComponent<ParticleSystem>().Emit(Random.Range(55, 80));
    }

    /// <summary>
    /// Puts the score markers back to white after a Score tint and clears isHit.
    /// </summary>
    public void Reset()
    {
        isHit = false;

        this.m_objectScore1.GetComponent<Renderer>().material.color = Color.white;
        this.m_objectScore2.GetComponent<Renderer>().material.color = Color.white;
        this.m_objectScore3.GetComponent<Renderer>().material.color = Color.white;
        this.m_objectScore4.GetComponent<Renderer>().material.color = Color.white;
    }

    ///
    /// SpawnSubs;
    /// 
    public void SpawnSubs(int count)
    {
        // Shows the second pipe pair that Spawn hides. The count argument does not change what is
        // shown.
        m_topPipeObject2.gameObject.SetActive(true);
        m_bottomPipeObject2.gameObject.SetActive(true);
    }

    public void Spawn_Old(int tuningDifficulty, int currentIndex)
    {
    }
};
