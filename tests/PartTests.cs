/*
 * Probe records each control or death message its object receives as text, so a test can compare
 * the exact order of messages against a list. The part tests build a vehicle, start play and send
 * control messages to the camera object. They then check hinge motor speeds, emitters, velocity
 * changes and the records a Probe kept.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Records the control and death messages that reach its object.
public class Probe : MonoBehaviour
{
    public List<string> got = new List<string>();
    /// <summary>
    /// A bool formats as True or False, so the records read like go True.
    /// </summary>
    void go(bool b) { got.Add("go " + b); }
    void go_back(bool b) { got.Add("go_back " + b); }
    void turnleft(bool b) { got.Add("turnleft " + b); }
    void turnright(bool b) { got.Add("turnright " + b); }
    void fun_up(bool b) { got.Add("fun_up " + b); }
    void fun_down(bool b) { got.Add("fun_down " + b); }
    void fire(bool b) { got.Add("fire " + b); }
    void fireEnd(bool b) { got.Add("fireEnd " + b); }
    void go_fwd(bool b) { got.Add("go_fwd " + b); }
    void going_back(bool b) { got.Add("going_back " + b); }
    void go_left(bool b) { got.Add("go_left " + b); }
    void go_right(bool b) { got.Add("go_right " + b); }
    void DeadLite() { got.Add("DeadLite"); }
    void DeadOnHalfs() { got.Add("DeadOnHalfs"); }
    void DeadOnParts() { got.Add("DeadOnParts"); }
}

// The vehicle's parts in play.
public class PartTests
{
    const string cam = "orbit_cam/camera";

    static Game Started(params string[] builds)
    {
        Game g = Game.Built(builds);
        g.Do("key space");
        return g;
    }

    [Fact]
    public void Keys_and_screen_buttons_broadcast_the_controls_in_game()
    {
        using (var g = new Game())
        {
            g.Constructor();
            Probe p = new GameObject("probe").AddComponent<Probe>();
            // Parented under the root so the control messages sent down the vehicle reach it.
            p.transform.SetParent(g["root"].transform);
            g.Do("key space");
            // Records from starting play are dropped before the checked inputs.
            p.got.Clear();
            g.Do("key down", "key up", "key left", "key right", "key space");
            foreach (string m in new[] { "Rool", "RoolBack", "TurnLeft", "TurnRight", "FunUp", "FunDowm", "TFire", "FireEnd" })
                g.Do("send " + cam + " " + m + " true");
            // Each key gives True on press and False on release, with down mapped to go, up to
            // go_back, left to turnleft, right to turnright and space to fireEnd. The camera
            // messages are sent only with true and map Rool to go, RoolBack to go_back, FunDowm to
            // fun_down, TFire to fire and FireEnd to fireEnd.
            Assert.Equal(new[] { "go True", "go False", "go_back True", "go_back False", "turnleft True", "turnleft False",
                "turnright True", "turnright False", "fireEnd True", "fireEnd False", "go True", "go_back True", "turnleft True",
                "turnright True", "fun_up True", "fun_down True", "fire True", "fireEnd True" }, p.got);
        }
    }

    [Fact]
    public void A_wheel_turns_while_driven_and_goes_with_its_mount()
    {
        using (var g = Started("0 root/joint#0", "2 root/block/joint#1"))
        {
            GameObject wheel = Host.objects.First(o => o.name == "owheel");
            HingeJoint hinge = wheel.GetComponent<HingeJoint>();
            Assert.Same(g.Get<Rigidbody>("root"), hinge.connectedBody);
            Quaternion r = wheel.transform.rotation;
            g.Do("hold down", "wait 0.5");
            // Holding down drives the motor at -50, and the wheel turns.
            Assert.Equal(-50, hinge.motor.targetVelocity);
            Assert.NotEqual(r, wheel.transform.rotation);
            g.Do("release down");
            r = wheel.transform.rotation;
            g.Do("wait 0.2");
            // Once released, the wheel holds still over 0.2 s.
            Assert.Equal(r, wheel.transform.rotation);
            g.Do("send root/block RoolBack true");
            g.Do("send " + cam + " RoolBack true");
            Assert.Equal(50, hinge.motor.targetVelocity);
            g["root/block"].SendMessage("Damage", 3);
            g.Do("wait 0.5");
            // Damaging the wheel's mount block by 3 removes the wheel within 0.5 s.
            Assert.DoesNotContain(Host.objects, o => o.name == "wheel");
        }
    }

    [Fact]
    public void A_steering_hinge_picks_its_motor_sign_by_facing_and_passes_the_controls_on()
    {
        using (var g = Started("3 root/joint#0", "3 root/joint#1", "4 root/joint#2"))
        {
            // Hinges come in Host.objects order, the two part-3 hinges and then the part-4
            // propeller, as the expected arrays assume.
            HingeJoint[] hinges = Host.objects.Where(o => o.name == "owheel").Select(o => o.GetComponent<HingeJoint>()).ToArray();
            Probe p = hinges[0].gameObject.AddComponent<Probe>();
            g.Do("send " + cam + " TurnLeft true");
            // Facing back turns the other way from facing left; the propeller keeps still.
            Assert.Equal(new[] { -50f, 50f, 0f }, hinges.Select(h => h.motor.targetVelocity));
            g.Do("send " + cam + " TurnLeft false", "send " + cam + " FunUp true");
            // FunUp drives only the propeller hinge, and ending TurnLeft zeroes the other two.
            Assert.Equal(new[] { 0f, 0f, 50f }, hinges.Select(h => h.motor.targetVelocity));
            g.Do("send " + cam + " Rool true", "send " + cam + " RoolBack true", "send " + cam + " TurnRight true");
            // The probe gets go_left True and False from TurnLeft and nothing from FunUp. It then
            // gets go_fwd, going_back and go_right from Rool, RoolBack and TurnRight.
            Assert.Equal(new[] { "go_left True", "go_left False", "go_fwd True", "going_back True", "go_right True" }, p.got);
        }
    }

    [Fact]
    public void A_two_axis_hinge_drives_its_rods()
    {
        using (var g = Started("5 root/joint#0"))
        {
            HingeJoint fx = Host.objects.First(o => o.name == "fx_body").GetComponent<HingeJoint>();
            HingeJoint fy = Host.objects.First(o => o.name == "fy_body").GetComponent<HingeJoint>();
            Assert.Same(g.Get<Rigidbody>("root"), fx.connectedBody);
            // fy is joined to fx's body, and fx to the root.
            Assert.Same(fx.GetComponent<Rigidbody>(), fy.connectedBody);
            g.Do("send " + cam + " Rool true", "send " + cam + " TurnLeft true");
            Assert.Equal(50, fx.motor.targetVelocity);
            // Rool drives fx at 50 and TurnLeft drives fy at -50, and RoolBack and TurnRight flip
            // both signs.
            Assert.Equal(-50, fy.motor.targetVelocity);
            g.Do("send " + cam + " RoolBack true", "send " + cam + " TurnRight true");
            Assert.Equal(-50, fx.motor.targetVelocity);
            Assert.Equal(50, fy.motor.targetVelocity);
        }
    }

    [Fact]
    public void A_jet_pushes_above_the_water_and_a_water_motor_below()
    {
        using (var g = Started("6 root/joint#0", "7 root/joint#1"))
        {
            Rigidbody root = g.Get<Rigidbody>("root");
            ParticleEmitter flame = g["root/turbina#0/part"].GetComponent<ParticleEmitter>();
            ParticleEmitter screw = g["root/turbina#1/part"].GetComponent<ParticleEmitter>();
            g.Do("send " + cam + " TFire true", "wait 0.5");
            // Above the water only the jet's flame emits, and the root gains over 0.4 along z in
            // 0.5 s.
            Assert.True(root.velocity.z > 0.4f && flame.emit && !screw.emit);
            root.velocity = Vector3.zero;
            root.transform.position = new Vector3(0, -3, 0);
            g.Do("wait 0.5");
            // The water motor on the left side pushes along its right, +z too.
            Assert.True(root.velocity.z > 0.4f && root.velocity.z < 0.6f && !flame.emit && screw.emit);
            g.Do("send " + cam + " FireEnd false");
            Object.Destroy(g["root/turbina"]);
            g.Do("wait 0.1");
            // With the turbina destroyed, no jet child is left under the root.
            Assert.Null(g["root"].transform.Find("jet"));
        }
    }

    [Fact]
    public void A_wing_swings_its_flap_and_lifts_against_the_angle_of_attack()
    {
        using (var g = Started("8 root/joint#2"))
        {
            Transform zak = g["root/wing/zak"].transform;
            g.Do("send " + cam + " TurnLeft true");
            // 348 is -12 degrees wrapped into the 0 to 360 range, so TurnLeft tilts the flap by 12
            // degrees.
            Assert.Equal(348, zak.localEulerAngles.z, 2);
            g.Do("send " + cam + " TurnLeft false");
            Assert.Equal(0, zak.localEulerAngles.z, 2);
            Rigidbody root = g.Get<Rigidbody>("root");
            // The wing's lift is along world z: moving down z it pushes up z, and the other way.
            root.velocity = new Vector3(-5, 0, -1);
            g.Do("wait 0.1");
            // Moving along -z at 1, the lift raises z above -1 within 0.1 s. Moving along +z, it
            // brings z below 1.
            Assert.True(root.velocity.z > -1);
            root.velocity = new Vector3(-5, 0, 1);
            g.Do("wait 0.1");
            Assert.True(root.velocity.z < 1);
            // The wing drew debug lines during these steps.
            Assert.NotEmpty(Gizmos.lines);
        }
    }
}
