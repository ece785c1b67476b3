/*
 * Checks the motion components by building objects inside Load, advancing engine time with
 * EngineHost.Run and reading their transforms. Positions and angles are checked against ranges
 * rather than exact values, because time advances in frame steps.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MotionTests : SceneTest
{
    [Fact]
    public void SpinTurnsBySpeedTimesTimeAfterItsDelay()
    {
        MGSpin spin = null;
        // At 90 degrees per second after a 0.5 s delay: 0 at 0.4 s, then at 1.5 s in total it has
        // turned for 1 s, about 90 degrees.
        Load(() => { spin = new GameObject("Spin").AddComponent<MGSpin>(); spin.speed = 90; spin.startDelay = 0.5f; });
        EngineHost.Run(0.4f);
        Assert.Equal(0f, spin.transform.eulerAngles.z, 1);
        EngineHost.Run(1.1f);
        Assert.InRange(spin.transform.eulerAngles.z, 87f, 93f);
    }

    [Fact]
    public void SpinReversesOnTheLeftAndZeroesOnEnable()
    {
        MGSpin spin = null;
        Load(() =>
        {
            spin = new GameObject("Spin").AddComponent<MGSpin>();
            // At x -1 the turn reverses to -90 degrees per second, and the 45 degree start is
            // zeroed on enable. After one second: 0 - 90 = -90, read back as 270.
            spin.speed = 90; spin.reverseOnNegX = true; spin.zeroOnEnable = true;
            spin.transform.position = new Vector3(-1, 0, 0);
            spin.transform.rotation = Quaternion.Euler(0, 0, 45);
        });
        EngineHost.Run(1f);
        Assert.InRange(spin.transform.eulerAngles.z, 267f, 273f);
    }

    [Fact]
    public void KeepRotationHoldsItsWorldRotationUnderATurningParent()
    {
        GameObject child = null, parent = null;
        Load(() =>
        {
            parent = new GameObject("Parent");
            // The parent turns about 90 degrees in one second, while the child's world rotation
            // must stay exactly identity.
            parent.AddComponent<MGSpin>().speed = 90;
            child = Child(parent, "Child");
            child.AddComponent<MGKeepRotation>();
        });
        EngineHost.Run(1f);
        Assert.InRange(parent.transform.eulerAngles.z, 80f, 100f);
        Assert.Equal(Quaternion.identity, child.transform.rotation);
    }

    [Fact]
    public void TweenPositionMovesThereAndBackWithPingPong()
    {
        MGTweenPosition twn = null;
        Load(() =>
        {
            twn = new GameObject("Ship").AddComponent<MGTweenPosition>();
            // 0 to 10 in one second. Near 5 at 0.5 s. Near 10 at 1.1 s, just after turning back.
            // At 2.2 s it has finished one there-and-back and rests at 0.
            twn.playOnAwake = true; twn.isPingPong = true; twn.to = new Vector3(10, 0, 0); twn.duration = 1;
        });
        EngineHost.Run(0.5f);
        Assert.InRange(twn.transform.localPosition.x, 4f, 6f);
        EngineHost.Run(0.6f);
        Assert.InRange(twn.transform.localPosition.x, 9f, 10f);
        EngineHost.Run(1.1f);
        Assert.Equal(0f, twn.transform.localPosition.x, 3);
    }

    [Fact]
    public void TweenPositionStopHoldsWhereItIs()
    {
        MGTweenPosition twn = null;
        Load(() =>
        {
            twn = new GameObject("Ship").AddComponent<MGTweenPosition>();
            twn.playOnAwake = true; twn.to = new Vector3(10, 0, 0); twn.duration = 1;
        });
        EngineHost.Run(0.5f);
        // Stopped halfway, near x 5, it must not move during the next second.
        twn.Stop();
        float x = twn.transform.localPosition.x;
        EngineHost.Run(1f);
        Assert.Equal(x, twn.transform.localPosition.x);
        Assert.InRange(x, 4f, 6f);

        // Stopped while it waits out its delay, it does not set off.
        twn.delay = 0.5f;
        // Played again with a 0.5 s delay and stopped at once, the tween must stay where it was.
        twn.PlayForward(false);
        twn.Stop();
        EngineHost.Run(1f);
        Assert.Equal(x, twn.transform.localPosition.x);
    }

    [Fact]
    public void TweenRotationTurnsThroughEachPairOnce()
    {
        MGTweenRotation rot = null;
        Load(() =>
        {
            rot = new GameObject("Rot").AddComponent<MGTweenRotation>();
            // Two target angles. Each play is expected to use a pair not used before, so the two
            // end angles must be 90 and 270 in either order.
            rot.randomPairs = new List<MGRotationPair>
            {
                new MGRotationPair { to = new Vector3(0, 0, 90) },
                new MGRotationPair { to = new Vector3(0, 0, 270) }
            };
        });
        EngineHost.Run(1.1f);
        float first = rot.transform.localEulerAngles.z;
        rot.Play();
        EngineHost.Run(1.1f);
        float second = rot.transform.localEulerAngles.z;
        Assert.Equal(new[] { 90, 270 }, new[] { Mathf.RoundToInt(first), Mathf.RoundToInt(second) }.OrderBy(z => z));
    }

    [Fact]
    public void RandomFlyByFliesItsShipAcrossAgainAndAgain()
    {
        MGRandomFlyBy fly = null;
        Transform ship = null, col = null;
        Load(() =>
        {
            var root = new GameObject("FlyBy");
            ship = Child(root, "Ship").transform;
            col = Child(root, "Col").transform;
            fly = root.AddComponent<MGRandomFlyBy>();
            fly.twn = ship.gameObject.AddComponent<MGTweenPosition>();
            fly.cols = new[] { col };
            // One path from x -10 to x 10, with Col as its only column.
            fly.pairs = new[] { new MGVectorPair { from = new Vector3(-10, 0, 0), to = new Vector3(10, 0, 0) } };
            fly.runOnEnabled = true;
        });
        // At 0.3 s the ship still waits at the start. By 1.7 s it is near x 10 and the column's y
        // scale is close to 3. At 2.6 s it is flying the path again, between -10 and -5.
        EngineHost.Run(0.3f);
        Assert.Equal(-10f, ship.localPosition.x);
        EngineHost.Run(1.4f);
        Assert.InRange(ship.localPosition.x, 9f, 10f);
        Assert.InRange(col.localScale.y, 2.9f, 3f);
        EngineHost.Run(0.9f);
        Assert.InRange(ship.localPosition.x, -10f, -5f);
    }

    [Fact]
    public void RandomFlyByWithNoColumnsFliesAgainToo()
    {
        Transform ship = null;
        Load(() =>
        {
            var root = new GameObject("FlyBy");
            ship = Child(root, "Ship").transform;
            var fly = root.AddComponent<MGRandomFlyBy>();
            fly.twn = ship.gameObject.AddComponent<MGTweenPosition>();
            fly.pairs = new[] { new MGVectorPair { from = new Vector3(-10, 0, 0), to = new Vector3(10, 0, 0) } };
            fly.runOnEnabled = true;
        });
        // Without any columns the ship is still expected to be back on a second flight at 2.6 s.
        EngineHost.Run(2.6f);
        Assert.InRange(ship.localPosition.x, -10f, -5f);
    }

    [Fact]
    public void PlayerAIMovesOffTheWayOfAFallingShot()
    {
        MGPlayerAI ai = null;
        Load(() =>
        {
            // The pool holds one EBull shot with speed 5. The AI senses layer 8 and starts at x 0,
            // so any move sideways shows up as a nonzero x.
            var pool = new GameObject("Pool").AddComponent<UbhObjectPool>();
            Child(pool.gameObject, "Shot").AddComponent<EBull>().speed = 5;
            ai = new GameObject("AI").AddComponent<MGPlayerAI>();
            ai.sensorLayer = 1 << 8;
            ai.transform.position = new Vector3(0, -2, 0);
        });
        // The global game state is set to Playing before time runs, and after one second the AI
        // must have left x 0.
        GameManager.state = GameManager.State.Playing;
        EngineHost.Run(1f);
        Assert.NotEqual(0f, ai.transform.position.x);
    }
}
