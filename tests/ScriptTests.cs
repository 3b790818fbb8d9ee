/*
 * xUnit tests that drive the scene scripts through the start's Scene class. Because xUnit makes a
 * new instance per test, the constructor rebuilds the scene before each one. Tests call the
 * scripts' public methods, step frames and deliver tagged hits, then check fields, transforms,
 * materials, particle counts and captured console text. Parallel runs are off because Scene, Time,
 * LeanTween and Console are static and shared between tests. Near compares vectors to three
 * decimals, and Output captures what the stub audio source logs.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each test builds the start's scene anew and runs the scripts through it.
public class ScriptTests
{
    private readonly PoleObject m_pole;
    private readonly SBBall     m_ball;

    /// <summary>
    /// The stub's GameObject keeps objects from earlier builds in its static list; GameObject.Find
    /// returns the newest active one of a name.
    /// </summary>
    public ScriptTests()
    {
        Scene.Build();
        m_pole = Scene.Pole;
        m_ball = Scene.Ball;
    }

    [Fact]
    public void PoleSpawnClearsTextShowsCoinsPlacesCheckerAndHidesSubs()
    {
        m_pole.SpawnSubs(2);
        // Spawn is retried, up to 50 times, until the coin shows. The coin checks below then read
        // a spawn that showed it, and the other checks hold for that same last spawn.
        for (int _try = 0; _try < 50 && !m_pole.m_objectCoin.activeSelf; _try++)
        {
            m_pole.Spawn(0, 21);
        }

        Assert.Equal(string.Empty, m_pole.m_textMultiplier.text);
        Assert.True(m_pole.m_objectSubCoin.activeSelf);
        Assert.True(m_pole.m_objectCoin.activeSelf);
        // The coin's expected y is the midpoint of the base pipe positions set in Build: (0.64 +
        // (-1.97)) / 2 = -0.665.
        Near(new Vector3(0, -0.665f, 0), m_pole.m_objectCoin.transform.localPosition);
        // With index 21 in mode 0 the checker sits at x 2.17; the mode 1 test with index 1 expects
        // 1.17.
        Near(new Vector3(2.17f, 0, 0), m_pole.m_objectActivationChecker.transform.localPosition);
        Assert.False(m_pole.m_topPipeObject2.activeSelf);
        Assert.False(m_pole.m_bottomPipeObject2.activeSelf);
    }

    [Fact]
    public void PoleGapMovesPipesApartAndColourWrapsTheMaterials()
    {
        m_pole.Tuning_SetGapDistance(0.3f);
        m_pole.SetPipeColor(5);

        // 0.64 + 0.3 = 0.94 and -1.97 - 0.3 = -2.27: each pipe moves out by the gap.
        Near(new Vector3(0, 0.94f, 0), m_pole.m_topPipeObject.transform.localPosition);
        Near(new Vector3(0, -2.27f, 0), m_pole.m_bottomPipeObject.transform.localPosition);
        foreach (GameObject _pipe in new[] { m_pole.m_topPipeObject, m_pole.m_bottomPipeObject, m_pole.m_topPipeObject2, m_pole.m_bottomPipeObject2 })
        {
            // Same checks reference equality, which holds because the stub's Renderer.material is
            // a plain field. The sub pipes get the colour too.
            Assert.Same(m_pole.m_listColorMaterials[2], _pipe.GetComponent<Renderer>().material);
        }
    }

    [Fact]
    public void PoleGapMovingActivatesOncePingPongsAndCancels()
    {
        m_pole.Behavior_GapMoving();
        m_pole.Activate();
        // The third argument rounds both sides to three decimals before comparing.
        Assert.Equal(50, m_pole.transform.position.y, 3);
        // 120 frames at 1/60 s is 2 s, one leg of the ping-pong from 50 to 100; 120 more bring the
        // pole back to 50.
        Scene.Frames(120);
        Assert.Equal(100, m_pole.transform.position.y, 2);
        Scene.Frames(120);
        Assert.Equal(50, m_pole.transform.position.y, 2);

        // The second Activate leaves the pole at 50, and after the cancel 60 more frames do not
        // move it.
        m_pole.Activate();
        m_pole.CancelAnims();
        Scene.Frames(60);
        Assert.Equal(50, m_pole.transform.position.y, 2);
    }

    [Fact]
    public void PoleActivateBranchesByBehaviourAndHeight()
    {
        m_pole.Behavior_Chomping();
        m_pole.Activate();
        m_pole.Behavior_GapChangePos();
        m_pole.Activate();
        // Neither of these behaviours moves the pole on Activate.
        Assert.Equal(100, m_pole.transform.position.y);

        m_pole.Behavior_GapFixedAnim();
        m_pole.Activate();
        // The fixed animation starts 15 below the pole's height and tweens back to 100 within 42
        // frames (0.7 s).
        Assert.Equal(85, m_pole.transform.position.y, 3);
        Near(new Vector3(1.17f, 0, 0), m_pole.m_objectActivationChecker.transform.localPosition);
        Scene.Frames(42);
        Assert.Equal(100, m_pole.transform.position.y, 2);

        // From 60, below the start height, the same behaviour jumps the pole up 50 to 110 rather
        // than down 50: the branch follows the height.
        m_pole.transform.position = new Vector3(0, 60, 0);
        m_pole.Behavior_GapMoving();
        m_pole.Activate();
        Assert.Equal(110, m_pole.transform.position.y, 3);

        m_pole.Behavior_GapClosing();
        m_pole.Activate();
        // Opened 0.5 past each base position: 0.64 + 0.5 = 1.14, -1.97 - 0.5 = -2.47.
        Near(new Vector3(0, 1.14f, 0), m_pole.m_topPipeObject.transform.localPosition);
        Near(new Vector3(0, -2.47f, 0), m_pole.m_bottomPipeObject.transform.localPosition);
        Scene.Frames(211);
        // Closed to 0.2 inside each base position: 0.64 - 0.2 = 0.44, -1.97 + 0.2 = -1.77.
        Near(new Vector3(0, 0.44f, 0), m_pole.m_topPipeObject.transform.localPosition);
        Near(new Vector3(0, -1.77f, 0), m_pole.m_bottomPipeObject.transform.localPosition);
    }

    [Fact]
    public void PoleScoreColoursEmitsAndClosesThenResetWhitens()
    {
        m_pole.Tuning_SetGapDistance(0.2f);
        m_pole.Score();
        ParticleSystem l_particles1 = Scene.Game.m_particleScore1.GetComponent<ParticleSystem>();
        ParticleSystem l_particles2 = Scene.Game.m_particleScore2.GetComponent<ParticleSystem>();

        Assert.True(m_pole.isHit);
        // World positions here are the pole's position plus each marker's local offset.
        Near(m_pole.m_objectScore1.transform.position, Scene.Game.m_particleScore1.transform.position);
        Near(m_pole.m_objectScore2.transform.position, Scene.Game.m_particleScore2.transform.position);
        Assert.Equal(50, l_particles1.startSpeed);
        // InRange includes both bounds.
        Assert.InRange(l_particles1.particleCount, 15, 19);
        Assert.InRange(l_particles2.particleCount, 15, 19);
        // 13 frames let the colour tween reach m_colorScore's green of 0.8 on all four markers.
        Scene.Frames(13);
        foreach (GameObject _marker in new[] { m_pole.m_objectScore1, m_pole.m_objectScore2, m_pole.m_objectScore3, m_pole.m_objectScore4 })
        {
            Assert.Equal(0.8f, _marker.GetComponent<Renderer>().material.color.g, 3);
        }
        Scene.Frames(60);
        Near(new Vector3(0, 0.44f, 0), m_pole.m_topPipeObject.transform.localPosition);
        Near(new Vector3(0, -1.77f, 0), m_pole.m_bottomPipeObject.transform.localPosition);

        // The stub's count only accumulates, so the count before is kept to measure EmitSuccess
        // alone.
        int l_before = l_particles2.particleCount;
        m_pole.EmitSuccess();
        Assert.Equal(100, l_particles2.startSpeed);
        Assert.InRange(l_particles2.particleCount - l_before, 55, 79);

        m_pole.Reset();
        m_pole.SpawnSubs(1);
        Assert.False(m_pole.isHit);
        Assert.Equal(Color.white, m_pole.m_objectScore4.GetComponent<Renderer>().material.color);
        // After SpawnSubs(1) the sub pipes are shown, whereas the first test, spawning after
        // SpawnSubs(2), finds them hidden.
        Assert.True(m_pole.m_topPipeObject2.activeSelf);
        Assert.True(m_pole.m_bottomPipeObject2.activeSelf);
    }

    [Fact]
    public void PoleModeOneAndEarlyIndexBranches()
    {
        Scene.Game.m_mode = 1;
        // Mode 1 with index 1 hides the sub coin and puts the checker at 1.17 rather than 2.17.
        m_pole.Spawn(0, 1);
        Assert.False(m_pole.m_objectSubCoin.activeSelf);
        Near(new Vector3(1.17f, 0, 0), m_pole.m_objectActivationChecker.transform.localPosition);

        m_pole.Behavior_GapClosing();
        m_pole.Activate();
        Near(new Vector3(0, 0.94f, 0), m_pole.m_topPipeObject.transform.localPosition);

        m_pole.Score();
        Scene.Frames(60);
        // In this case neither GapClosing nor Score moves the top pipe away from 0.94.
        Near(new Vector3(0, 0.94f, 0), m_pole.m_topPipeObject.transform.localPosition);
    }

    [Fact]
    public void ProjectileDieHitEndsTheRun()
    {
        Scene.Game.m_score = 9;
        Scene.Game.m_bestScore = 12;
        // A lower score keeps the best at 12; the direct Die below then raises it to 15.
        Scene.Hit(Scene.Projectile.gameObject, "Die");

        Assert.Equal(GAME_STATE.RESULTS, Scene.Game.m_eState);
        Assert.Equal(12, Scene.Game.GetBestScore());
        Assert.False(Scene.Projectile.GetComponent<BoxCollider2D>().enabled);
        Assert.True(Scene.Projectile.GetComponent<Rigidbody2D>().isKinematic);

        Scene.Game.m_score = 15;
        Scene.Game.Die();
        Assert.Equal(15, Scene.Game.GetBestScore());
    }

    [Fact]
    public void IgnoredCollisionsChangeNothing()
    {
        // A hit with another tag changes nothing. A Die hit once the state is RESULTS also changes
        // nothing, so the collider stays on and the body dynamic.
        Scene.Hit(Scene.Projectile.gameObject, "Enemy");
        Scene.Game.m_eState = GAME_STATE.RESULTS;
        Scene.Hit(Scene.Projectile.gameObject, "Die");
        Assert.True(Scene.Projectile.GetComponent<BoxCollider2D>().enabled);
        Assert.False(Scene.Projectile.GetComponent<Rigidbody2D>().isKinematic);

        m_ball.EnableBall(0);
        m_ball.ResetBall();
        m_ball.transform.localPosition = new Vector3(-9, -9, 0);
        m_ball.GetComponent<Rigidbody2D>().velocity = new Vector3(0, 35, 0);
        string l_output = Output(() => Scene.Hit(m_ball.gameObject, "Board"));
        Assert.False(m_ball.m_isInSlowMo);
        Assert.Equal(35, m_ball.GetComponent<Rigidbody2D>().velocity.y);
        Assert.Equal(string.Empty, l_output);
        // Particles from earlier tests stay in the stub's static scene, so the check passes if
        // none exists or the newest is not at x -9.
        Assert.True(GameObject.Find("BallParticle") == null || GameObject.Find("BallParticle").transform.position.x != -9);

        Scene.Hit(m_ball.gameObject, "Die");
        Scene.Game.m_mode = 1;
        Scene.Hit(m_ball.gameObject, "Die");
        m_ball.ResetBall();
        m_ball.m_DidScore = true;
        Scene.Hit(m_ball.gameObject, "Die");
        // Neither a Die hit in mode 0, nor a second one in mode 1, nor one after scoring raises
        // the counter.
        Assert.Equal(0, FDShootOut.instance.m_scoreIncrementor);
    }

    [Fact]
    public void BallChoiceShowsOneTypeAndResetTakesTheSelectedBall()
    {
        m_ball.EnableBall(1);
        Assert.False(m_ball.m_listOfBallTypes[0].Obj.activeSelf);
        Assert.True(m_ball.m_listOfBallTypes[1].Obj.activeSelf);
        // EnableBall shows only the chosen type and supplies a shadow named BallShadow.
        Assert.Equal("BallShadow", m_ball.m_fakeShadow.name);

        Rigidbody2D l_body = m_ball.GetComponent<Rigidbody2D>();
        l_body.velocity = new Vector3(3, 3, 0);
        l_body.angularVelocity = 5;
        m_ball.m_DidScore = true;
        Scene.Game.m_currentSelectedBird = 1;
        // ResetBall reads the selected bird set just above and resets the body, the scale and the
        // flags.
        m_ball.ResetBall();

        Assert.True(l_body.isKinematic);
        Assert.Equal(0, l_body.velocity.x);
        Assert.Equal(0, l_body.angularVelocity);
        Assert.Equal(85, m_ball.transform.localScale.y);
        Assert.True(m_ball.m_IsStillAlive && m_ball.m_isRingless);
        Assert.False(m_ball.m_DidScore || m_ball.m_isInSlowMo);
        l_body.velocity = new Vector3(0, 50, 0);
        // A Floor hit plays a Bowling clip, showing that ResetBall switched to the selected type
        // 1.
        Assert.Contains("plays Bowling", Output(() => Scene.Hit(m_ball.gameObject, "Floor")));
    }

    [Fact]
    public void BallPropKeepsItsOwnShadowAndHidesItOnReset()
    {
        GameObject l_shadow = new GameObject("PropShadow");
        m_ball.m_isProps = true;
        m_ball.m_fakeShadow = l_shadow;
        m_ball.EnableBall(0);
        m_ball.ResetBall();

        // A prop ball keeps its own shadow instead of getting BallShadow, and ResetBall hides it.
        Assert.Same(l_shadow, m_ball.m_fakeShadow);
        Assert.False(l_shadow.activeSelf);
    }

    [Fact]
    public void BallFramesFollowTheShadowAndEndSlowMotion()
    {
        Scene.Game.m_isLevelBased = true;
        m_ball.EnableBall(0);
        m_ball.ResetBall();
        m_ball.transform.position = new Vector3(4, 30, 0);
        Scene.Hit(m_ball.gameObject, "Board");
        // The scripts never lower the time scale, so the test does, to see the ball restore it.
        Time.timeScale = 0.3f;

        // Slow motion still holds after 17 frames and ends by 19, with the scale back at 1.
        Scene.Frames(17);
        Assert.Equal(4, m_ball.m_fakeShadow.transform.position.x);
        Assert.True(m_ball.m_isInSlowMo);
        Assert.Equal(0.3f, Time.timeScale);
        Scene.Frames(2);
        Assert.False(m_ball.m_isInSlowMo);
        Assert.Equal(1.0f, Time.timeScale);
    }

    [Fact]
    public void BallCollisionsSlowDownSpawnParticlesAndSound()
    {
        Scene.Game.m_isLevelBased = true;
        Scene.Game.m_mode = 1;
        m_ball.EnableBall(0);
        m_ball.ResetBall();
        m_ball.transform.localPosition = new Vector3(6, 7, 0);
        m_ball.GetComponent<Rigidbody2D>().velocity = new Vector3(0, 260, 0);
        string l_output = Output(() => Scene.Hit(m_ball.gameObject, "Ring"));

        Assert.True(m_ball.m_isInSlowMo);
        Assert.False(m_ball.GetComponent<TrailRenderer>().enabled);
        // A Ring hit at 260 leaves the level-based ball at 200.
        Assert.Equal(200, m_ball.GetComponent<Rigidbody2D>().velocity.y, 3);
        Near(new Vector3(6, 7, 0), GameObject.Find("BallParticle").transform.position);
        // The clip may be either of the basketball's two. The volume is captured as the stub logs
        // it, formatted "0.##".
        Match l_sound = Regex.Match(l_output, "plays BasketballBounce[12] at volume (\\S+)");
        Assert.True(l_sound.Success, l_output);
        Assert.InRange(float.Parse(l_sound.Groups[1].Value), 0.5f, 0.9f);

        Scene.Hit(m_ball.gameObject, "Die");
        // In mode 1 a Die hit divides the bouncy ball's velocity by 1.1 and counts one point.
        Assert.Equal(200 / 1.1f, m_ball.GetComponent<Rigidbody2D>().velocity.y, 3);
        Assert.Equal(1, FDShootOut.instance.m_scoreIncrementor);
    }

    [Theory]
    [InlineData(BallMaterial.SQUISHY, 1.5f)]
    [InlineData(BallMaterial.HEAVY, 2.0f)]
    public void BallDieHitDividesTheVelocityByMaterial(BallMaterial p_material, float p_divider)
    {
        m_ball.m_listOfBallTypes[0].Material = p_material;
        m_ball.EnableBall(0);
        m_ball.ResetBall();
        m_ball.GetComponent<Rigidbody2D>().velocity = new Vector3(0, 30, 0);
        Scene.Hit(m_ball.gameObject, "Die");

        // 30 / 1.5 = 20 for SQUISHY and 30 / 2 = 15 for HEAVY.
        Assert.Equal(30 / p_divider, m_ball.GetComponent<Rigidbody2D>().velocity.y, 3);
    }

    [Fact]
    public void ScoreboardWritesShotsAndScores()
    {
        Scene.Game.m_score = 7;
        Scene.Game.m_bestScore = 20;
        // The last two arguments show in none of the texts checked here.
        Scene.Board.Initialize(3, 4, 0, 0);

        Assert.Equal("SHOTS MADE:\n3/4", Scene.Board.m_textTotalShots.text);
        Assert.Equal("7", Scene.Board.m_textPlayerGrade.text);
        Assert.Equal("20", Scene.Board.m_textHighScore.text);
        // 3 of 4 shots, 75 %, gives S-.
        Assert.Equal("S-", Scene.Board.GetPlayerGrade(3, 4));
    }

    [Theory]
    [InlineData(81, "S+")]
    [InlineData(80, "S")]
    [InlineData(41, "C+")]
    [InlineData(6, "F")]
    [InlineData(5, "F-")]
    public void GradeThresholdsAreStrict(int p_shotsMade, string p_grade)
    {
        // Over 100 shots, 81 gives S+ but 80 only S, and 6 gives F but 5 gives F-, so each
        // threshold must be exceeded, not just met.
        Assert.Equal(p_grade, Scene.Board.GetPlayerGrade(p_shotsMade, 100));
    }

    private static void Near(Vector3 p_expected, Vector3 p_actual)
    {
        Assert.Equal(p_expected.x, p_actual.x, 3);
        Assert.Equal(p_expected.y, p_actual.y, 3);
        Assert.Equal(p_expected.z, p_actual.z, 3);
    }

    private static string Output(Action p_action)
    {
        TextWriter l_console = Console.Out;
        StringWriter l_output = new StringWriter();
        Console.SetOut(l_output);
        try
        {
            p_action();
        }
        finally
        {
            // Restored in finally, so an action that throws does not leave the console redirected
            // for later tests.
            Console.SetOut(l_console);
        }
        return l_output.ToString();
    }
}
