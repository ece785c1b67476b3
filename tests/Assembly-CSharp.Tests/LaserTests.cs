/*
 * Builds laser objects by hand inside Load and checks which parts are visible as engine time
 * passes. Beam attaches an MGLaserMatrixBeam with inactive Muzzle, Ray and Laser children. State
 * turns a beam's visibility into a short string: "charge" when Laser is active, "ray" when both
 * Ray and Muzzle are active, and empty when neither holds. The timings are asserted through State.
 */
using UnityEngine;
using Xunit;

public class LaserTests : SceneTest
{
    static MGLaserMatrixBeam Beam(GameObject parent, string name)
    {
        var beam = Child(parent, name).AddComponent<MGLaserMatrixBeam>();
        beam.muzzle = Child(beam.gameObject, "Muzzle", false);
        beam.ray = Child(beam.gameObject, "Ray", false);
        beam.laser = Child(beam.gameObject, "Laser", false);
        return beam;
    }

    /// <summary>
    /// Both parts can appear together, giving "chargeray", which no assertion here expects.
    /// </summary>
    static string State(MGLaserMatrixBeam b) =>
        $"{(b.laser.activeSelf ? "charge" : "")}{(b.ray.activeSelf && b.muzzle.activeSelf ? "ray" : "")}";

    [Fact]
    public void LaserMatrixChargesThenFiresEachSequenceOnEnable()
    {
        MGLaserMatrixBeam first = null, second = null;
        Load(() =>
        {
            var root = new GameObject("Matrix");
            first = Beam(root, "Beam1");
            second = Beam(root, "Beam2");
            var matrix = root.AddComponent<MGLaserMatrix>();
            // Timeline traced by the asserts, with delayAfter counted from the start of the first
            // sequence. The first beam charges from 0 to 0.5 s and fires until 1.5 s. The second
            // charges from 0.3 to 0.8 s and fires until 1.8 s. The checks at 0.1, 0.65, 0.95 and
            // 1.95 s read charge/none, ray/charge, ray/ray and none/none.
            matrix.chargeTime = 0.5f;
            matrix.lifeTime = 1f;
            matrix.sequences = new System.Collections.Generic.List<MGLaserMatrixSeq>
            {
                new MGLaserMatrixSeq { beams = new[] { first }, delayAfter = 0.3f },
                new MGLaserMatrixSeq { beams = new[] { second } }
            };
        });
        EngineHost.Run(0.1f);
        Assert.Equal(("charge", ""), (State(first), State(second)));
        EngineHost.Run(0.55f);
        Assert.Equal(("ray", "charge"), (State(first), State(second)));
        EngineHost.Run(0.3f);
        Assert.Equal(("ray", "ray"), (State(first), State(second)));
        EngineHost.Run(1f);
        Assert.Equal(("", ""), (State(first), State(second)));
    }

    [Fact]
    public void LaserMatrixStopPutsOutEveryBeam()
    {
        MGLaserMatrix matrix = null;
        MGLaserMatrixBeam beam = null;
        Load(() =>
        {
            var root = new GameObject("Matrix");
            beam = Beam(root, "Beam");
            matrix = root.AddComponent<MGLaserMatrix>();
            // Uses the matrix's default timings. After 0.6 s Stop is called, and one second later
            // the beam must show nothing.
            matrix.sequences = new System.Collections.Generic.List<MGLaserMatrixSeq> { new MGLaserMatrixSeq { beams = new[] { beam } } };
        });
        EngineHost.Run(0.6f);
        matrix.Stop();
        EngineHost.Run(1f);
        Assert.Equal("", State(beam));
    }

    [Fact]
    public void LaserWheelShowsAndHidesItsParts()
    {
        GameObject charge = null, laser = null, painter = null;
        Load(() =>
        {
            var root = new GameObject("Wheel");
            var wheel = root.AddComponent<MGLaserWheel>();
            // Only Charge is assigned to a field. Laser and LaserPainter sit under Arm by name and
            // are still expected to be switched by the wheel.
            wheel.charge = charge = Child(root, "Charge");
            var arm = Child(root, "Arm");
            laser = Child(arm, "Laser");
            laser.AddComponent<BoxCollider2D>();
            painter = Child(arm, "LaserPainter");
        });
        Assert.False(charge.activeSelf || laser.activeSelf || painter.activeSelf);
        // ShowLasers shows Laser only. ShowCharges shows Charge and LaserPainter and hides Laser.
        // HideAll hides all three.
        Commands.Run("MGLaserWheel.ShowLasers");
        Assert.Equal((false, true, false), (charge.activeSelf, laser.activeSelf, painter.activeSelf));
        Commands.Run("MGLaserWheel.ShowCharges");
        Assert.Equal((true, false, true), (charge.activeSelf, laser.activeSelf, painter.activeSelf));
        Commands.Run("MGLaserWheel.HideAll");
        Assert.False(charge.activeSelf || laser.activeSelf || painter.activeSelf);
    }

    [Fact]
    public void TrailColliderReportsTheCollidersItsTrailCrosses()
    {
        MGTrailCollider trail = null;
        GameObject rock = null;
        Load(() =>
        {
            var blade = new GameObject("Blade");
            // The blade sweeps from x -5 to x 5 over one second, pulling the trail across the
            // origin.
            blade.transform.position = new Vector3(-5, 0, 0);
            var move = blade.AddComponent<MGTweenPosition>();
            move.playOnAwake = true; move.to = new Vector3(5, 0, 0); move.duration = 1;
            trail = blade.AddComponent<MGTrailCollider>();
            trail.tr = blade.AddComponent<TrailRenderer>();
            trail.width = 0.2f;
            // The mask holds only layer 8. OtherLayer is on the default layer and Far is on layer
            // 8 but offset 5 units up, off the sweep line, so only Rock should be reported.
            trail.layer = 1 << 8;
            rock = new GameObject("Rock") { layer = 8 };
            rock.AddComponent<BoxCollider2D>();
            var other = new GameObject("OtherLayer");
            other.AddComponent<BoxCollider2D>();
            new GameObject("Far") { layer = 8 }.AddComponent<BoxCollider2D>().offset = new Vector2(0, 5);
        });
        var hit = new System.Collections.Generic.HashSet<string>();
        // A set is used because the same collider can be reported on many frames.
        trail.onCollide = hits => { foreach (RaycastHit2D h in hits) hit.Add(h.collider.name); };
        // After 0.3 s the blade is near x -2, short of Rock's box at the origin, so nothing is hit
        // yet. By 1.3 s the sweep is over.
        EngineHost.Run(0.3f);
        Assert.Empty(hit);
        EngineHost.Run(1f);
        Assert.Equal(new[] { "Rock" }, hit);
    }
}
