// The start: does Unity's part for the scripts. It builds the scene's objects as a scene file
// would, sends Awake and Start, calls the scripts' public methods as the rest of the game would,
// steps frames, delivers collisions and prints what each script changed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Build makes every object, wires the script fields and sends Awake then Start. The singleton
// fields (GameScene.instance, FDShootOut.instance) are therefore set before any call below.
Scene.Build();
PoleObject l_pole = Scene.Pole;

// The test that retries Spawn with index 21 expects the following after a spawn that shows the
// coin: the preset "x2" multiplier text cleared, the sub coin and coin shown, and the sub pipes
// hidden.
l_pole.Spawn(0, 25);
Console.WriteLine("Spawn: multiplier '" + l_pole.m_textMultiplier.text + "', sub coin shown " + l_pole.m_objectSubCoin.activeSelf
    + ", coin shown " + l_pole.m_objectCoin.activeSelf + ", checker at " + l_pole.m_objectActivationChecker.transform.localPosition
    + ", sub pipes shown " + l_pole.m_topPipeObject2.activeSelf);

// The gap is applied on top of the base pipe positions set in Build, (0, 0.64) and (0, -1.97). The
// test with 0.3 expects 0.94 and -2.27, each pipe pushed out by the gap.
l_pole.Tuning_SetGapDistance(0.2f);
l_pole.SetPipeColor(4);
// IndexOf gives which of the three materials in m_listColorMaterials the top pipe's renderer now
// holds, or -1 if it holds none of them.
Console.WriteLine("Gap 0.2: top pipe at " + l_pole.m_topPipeObject.transform.localPosition + ", bottom at " + l_pole.m_bottomPipeObject.transform.localPosition
    + "; colour 4: material " + l_pole.m_listColorMaterials.IndexOf(l_pole.m_topPipeObject.GetComponent<Renderer>().material));

// The test expects Activate with this behaviour to jump the pole from y 100 to 50 and then
// ping-pong between 50 and 100, two seconds each way.
l_pole.Behavior_GapMoving();
l_pole.Activate();
Console.WriteLine("Gap moving: pole jumps to " + l_pole.transform.position);
// C# evaluates the concatenation left to right, so the second FramesThen runs after the first and
// reads the pole at 240 frames (4 s at 1/60 s a frame).
Console.WriteLine("   after 2 s: " + Scene.FramesThen(120, () => l_pole.transform.position) + "; after 2 s more: " + Scene.FramesThen(120, () => l_pole.transform.position));
// The ping-pong tween never ends on its own, because LeanTween.update keeps ping-pong tweens.
// Without this cancel it would keep moving the pole under the next behaviour's tweens.
l_pole.CancelAnims();
l_pole.Behavior_GapFixedAnim();
l_pole.Activate();
// The test, starting from y 100, expects this behaviour to drop the pole to 85 and bring it back
// after 42 frames (0.7 s).
Console.WriteLine("   gap fixed anim: pole starts at " + l_pole.transform.position + ", after 0.7 s: " + Scene.FramesThen(42, () => l_pole.transform.position));
l_pole.Behavior_GapClosing();
l_pole.Activate();
Console.WriteLine("   gap closing: top pipe opens to " + l_pole.m_topPipeObject.transform.localPosition + ", after 3.5 s: " + Scene.FramesThen(210, () => l_pole.m_topPipeObject.transform.localPosition));

// The test expects Score to set isHit, move both score particle systems onto the Score1 and Score2
// markers and emit 15 to 19 particles at speed 50 from each. It also expects Score to tween the
// markers to m_colorScore and close the pipes.
l_pole.Score();
GameObject l_particle = Scene.Game.m_particleScore1;
Console.WriteLine("Score: hit " + l_pole.isHit + ", particles at " + l_particle.transform.position + ", " + l_particle.GetComponent<ParticleSystem>().particleCount
    + " emitted at speed " + l_particle.GetComponent<ParticleSystem>().startSpeed + ", marker colour after 0.2 s " + Scene.FramesThen(12, () => l_pole.m_objectScore1.GetComponent<Renderer>().material.color)
    + ", top pipe closes to " + Scene.FramesThen(60, () => l_pole.m_topPipeObject.transform.localPosition));
l_pole.EmitSuccess();
l_pole.Reset();
l_pole.SpawnSubs(2);
// The stub's particleCount only adds up with each Emit, so this is the total from Score and
// EmitSuccess together.
Console.WriteLine("   success: " + l_particle.GetComponent<ParticleSystem>().particleCount + " emitted in all; reset: hit " + l_pole.isHit
    + ", marker " + l_pole.m_objectScore1.GetComponent<Renderer>().material.color + ", sub pipes shown " + l_pole.m_topPipeObject2.activeSelf);

// Die keeps the larger of m_score and m_bestScore, so 12 becomes the best score here (it starts at
// 0).
Scene.Game.m_score = 12;
// Hit makes a throwaway object with the "Die" tag and calls ProjectileChecker's OnCollisionEnter2D
// with it. The state starts at INGAME, the enum's first value; the test shows a Die hit in RESULTS
// changes nothing.
Scene.Hit(Scene.Projectile.gameObject, "Die");
Console.WriteLine("Projectile hits Die: state " + Scene.Game.m_eState + ", best score " + Scene.Game.GetBestScore()
    + ", collider on " + Scene.Projectile.GetComponent<BoxCollider2D>().enabled + ", kinematic " + Scene.Projectile.GetComponent<Rigidbody2D>().isKinematic);

SBBall l_ball = Scene.Ball;
// ResetBall reads the selected bird through GameScene. It must be set first, or the test shows the
// reset ball would sound like another type.
Scene.Game.m_currentSelectedBird = 1;
l_ball.EnableBall(1);
l_ball.ResetBall();
Console.WriteLine("Ball 1 (" + l_ball.m_listOfBallTypes[1].Material + "): shown " + l_ball.m_listOfBallTypes[1].Obj.activeSelf + ", ball 0 shown " + l_ball.m_listOfBallTypes[0].Obj.activeSelf
    + ", shadow " + l_ball.m_fakeShadow.name + ", scale " + l_ball.transform.localScale + ", alive " + l_ball.m_IsStillAlive);

// The position is set after ResetBall, so the reset does not undo it. Level-based play is switched
// on for the slow motion that the tests tie to this flag.
l_ball.transform.position = new Vector3(3, 40, 0);
Scene.Game.m_isLevelBased = true;
l_ball.GetComponent<Rigidbody2D>().velocity = new Vector3(0, 260, 0);
Scene.Hit(l_ball.gameObject, "Ring");
// velocity is a Vector2, which has no formatted ToString in the stub, so it is cast to Vector3 to
// print as numbers. Find returns the most recently made active object named BallParticle.
Console.WriteLine("Ring hit: slow motion " + l_ball.m_isInSlowMo + ", velocity " + (Vector3)l_ball.GetComponent<Rigidbody2D>().velocity
    + ", ball particle at " + GameObject.Find("BallParticle").transform.position);
// The scripts never lower the time scale themselves; the start does, to show the ball restoring it.
Time.timeScale = 0.3f;
Scene.Frames(20);
// Frames sets deltaTime to 1/60 whatever the time scale. The test finds slow motion still on after
// 17 frames and over, with the scale back at 1, after 19.
Console.WriteLine("After 20 frames: shadow x " + l_ball.m_fakeShadow.transform.position.x + ", slow motion " + l_ball.m_isInSlowMo + ", time scale " + Time.timeScale);
// The tests show a Die hit raises m_scoreIncrementor only in mode 1 and only for a ball not
// already killed or scored since ResetBall. Ball 1 is HEAVY, which the theory test shows halving
// the velocity.
Scene.Game.m_mode = 1;
Scene.Hit(l_ball.gameObject, "Die");
Console.WriteLine("Die hit in mode 1: velocity " + (Vector3)l_ball.GetComponent<Rigidbody2D>().velocity + ", score incrementor " + FDShootOut.instance.m_scoreIncrementor);

// The test shows the first two arguments become the "SHOTS MADE" text as made/total. The score and
// best texts come from GameScene, here 12 and 12.
Scene.Board.Initialize(7, 10, 3, 50);
// Replace keeps the two-line shots text on one printed line.
Console.WriteLine("Scoreboard: " + Scene.Board.m_textTotalShots.text.Replace("\n", " ") + ", score " + Scene.Board.m_textPlayerGrade.text
    + ", best " + Scene.Board.m_textHighScore.text + ", grade " + Scene.Board.GetPlayerGrade(7, 10));

/// The scene, as a scene file would lay it out, and the frame loop.
public static class Scene
{
    public static GameScene         Game;
    public static PoleObject        Pole;
    public static SBBall            Ball;
    public static ProjectileChecker Projectile;
    public static Scoreboard        Board;

    /// <summary>
    /// Every object Make created, in creation order. Objects made with new GameObject elsewhere
    /// (hit partners, spawned particles) are not here, so they get no Awake, Start or Update.
    /// </summary>
    private static List<GameObject> s_objects;

    /// <summary>
    /// A fresh list on each call lets every test rebuild the scene. The time scale is reset because
    /// Time is static and the start and tests lower it.
    /// </summary>
    public static void Build()
    {
        s_objects = new List<GameObject>();
        Time.timeScale = 1.0f;

        GameObject l_scene = Make("GameScene");
        Game = l_scene.AddComponent<GameScene>();
        // FDShootOut shares the GameScene object, and each sets its own static instance in Awake.
        l_scene.AddComponent<FDShootOut>();
        Game.m_particleScore1 = Make("ParticleScore1");
        Game.m_particleScore1.AddComponent<ParticleSystem>();
        Game.m_particleScore2 = Make("ParticleScore2");
        Game.m_particleScore2.AddComponent<ParticleSystem>();

        GameObject l_pole = Make("Pole");
        // The tests' expected pole heights (50, 85, 110) are measured from this y of 100.
        l_pole.transform.position = new Vector3(0, 100, 0);
        Pole = l_pole.AddComponent<PoleObject>();
        Pole.m_topPipeObject = Part("TopPipe", l_pole);
        Pole.m_bottomPipeObject = Part("BottomPipe", l_pole);
        Pole.m_topPipeObject2 = Part("TopPipe2", l_pole);
        Pole.m_bottomPipeObject2 = Part("BottomPipe2", l_pole);
        // Base pipe positions that the gap, closing and scoring offsets are applied to.
        Pole.m_topPipePosition = new Vector3(0, 0.64f, 0);
        Pole.m_bottomPipePosition = new Vector3(0, -1.97f, 0);
        Pole.m_objectScore1 = Part("Score1", l_pole);
        Pole.m_objectScore2 = Part("Score2", l_pole);
        Pole.m_objectScore3 = Part("Score3", l_pole);
        Pole.m_objectScore4 = Part("Score4", l_pole);
        // Score moves the particles to these markers' world positions: the pole's position plus
        // these offsets.
        Pole.m_objectScore1.transform.localPosition = new Vector3(-0.3f, -0.6f, 0);
        Pole.m_objectScore2.transform.localPosition = new Vector3(0.3f, -0.6f, 0);
        Pole.m_textMultiplier = Make("Multiplier", l_pole).AddComponent<TextMesh>();
        // Preset so the printout shows whether Spawn clears it.
        Pole.m_textMultiplier.text = "x2";
        Pole.m_objectCoin = Make("Coin", l_pole);
        // Both coins start hidden, so any coin shown afterwards was shown by Spawn.
        Pole.m_objectCoin.SetActive(false);
        Pole.m_objectSubCoin = Make("SubCoin", l_pole);
        Pole.m_objectSubCoin.SetActive(false);
        Pole.m_objectActivationChecker = Make("ActivationChecker", l_pole);
        // Three materials; the test expects colour 5 to pick the third, so indices past the list
        // wrap.
        Pole.m_listColorMaterials = new List<Material> { new Material(), new Material(), new Material() };
        // The test checks the green of 0.8 on every marker once Score's colour tween ends.
        Pole.m_colorScore = new Color(1, 0.8f, 0, 1);

        GameObject l_ball = Make("Ball");
        l_ball.AddComponent<Rigidbody2D>();
        l_ball.AddComponent<TrailRenderer>();
        Ball = l_ball.AddComponent<SBBall>();
        // Index 0 is the bouncy basketball, index 1 the heavy bowling ball. Each type's object is
        // a child of the ball, for EnableBall to show or hide.
        Ball.m_listOfBallTypes = new List<BallType> { BallOf("Basketball", BallMaterial.BOUNCY, l_ball), BallOf("Bowling", BallMaterial.HEAVY, l_ball) };

        GameObject l_projectile = Make("Projectile");
        Projectile = l_projectile.AddComponent<ProjectileChecker>();
        l_projectile.AddComponent<BoxCollider2D>();
        l_projectile.AddComponent<Rigidbody2D>();

        GameObject l_board = Make("Scoreboard");
        Board = l_board.AddComponent<Scoreboard>();
        Board.m_textAverageScore = Make("AverageScore", l_board).AddComponent<Text>();
        Board.m_textPerfectStreak = Make("PerfectStreak", l_board).AddComponent<Text>();
        Board.m_textTotalShots = Make("TotalShots", l_board).AddComponent<Text>();
        Board.m_textPlayerGrade = Make("PlayerGrade", l_board).AddComponent<Text>();
        Board.m_textHighScore = Make("HighScore", l_board).AddComponent<Text>();

        // Awake goes to every active object before any Start, so instance fields set in Awake
        // exist when Start code runs. Each message reaches every component on an object.
        Send("Awake");
        Send("Start");
    }

    /// One frame at 60 a second: Update to each active object, then the tweens.
    public static void Frames(int p_count)
    {
        for (int _frame = 0; _frame < p_count; _frame++)
        {
            // Fixed at 1/60 s, so 60 frames are one second of tween time whatever Time.timeScale
            // holds.
            Time.deltaTime = 1.0f / 60.0f;
            Send("Update");
            // Tweens advance after the scripts' Update, once a frame.
            LeanTween.update();
        }
    }

    /// <summary>
    /// Used inside string concatenations, where the left-to-right order decides at which frame each
    /// value is read.
    /// </summary>
    public static T FramesThen<T>(int p_count, Func<T> p_read)
    {
        Frames(p_count);
        return p_read();
    }

    /// Delivers a collision with an object of that tag, as the physics engine would.
    public static void Hit(GameObject p_object, string p_tag)
    {
        // The tagged partner is made fresh for each hit and never enters s_objects.
        p_object.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = new GameObject(p_tag) { tag = p_tag } });
    }

    private static void Send(string p_message)
    {
        foreach (GameObject _object in s_objects)
        {
            // Only the object's own flag is checked; hidden objects get no message.
            if (_object.activeSelf)
            {
                _object.SendMessage(p_message);
            }
        }
    }

    private static GameObject Make(string p_name, GameObject p_parent = null)
    {
        GameObject l_object = new GameObject(p_name);
        if (p_parent != null)
        {
            // Parenting makes the position relative, so children move with the pole or ball.
            l_object.transform.parent = p_parent.transform;
        }
        s_objects.Add(l_object);
        return l_object;
    }

    private static GameObject Part(string p_name, GameObject p_parent)
    {
        GameObject l_object = Make(p_name, p_parent);
        // Pipes and markers need a renderer for the material swaps and colour tweens.
        l_object.AddComponent<Renderer>();
        return l_object;
    }

    private static BallType BallOf(string p_name, BallMaterial p_material, GameObject p_ball)
    {
        // Clips are named after the type, so the logged sound shows which ball type played; tests
        // match "plays Bowling".
        List<AudioClip> l_clips = new List<AudioClip> { new AudioClip { name = p_name + "Bounce1" }, new AudioClip { name = p_name + "Bounce2" } };
        // The test expects a played volume between these bounds, 0.5 and 0.9.
        return new BallType { ObjName = p_name, Obj = Make(p_name, p_ball), Material = p_material, AudioList = l_clips, minVolumeRange = 0.5f, maxVolumeRange = 0.9f };
    }
}
