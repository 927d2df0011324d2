/*
 * xUnit checks of the constructor mode and the orbit camera, each run through a disposable Game
 * that plays scripted steps such as click, send, wait, drag and zoom, then reads transforms,
 * renderer colours, UI texts and fields. The theories run each scenario twice, with device false
 * and with device true. Building, erasing and recentring all start from g.Constructor(), while the
 * camera tests drive orbit_camera directly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Building, removing, recentring and the orbit camera.
public class ConstructorTests
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Click_on_a_joint_previews_the_part_and_Create_builds_it_there(bool device)
    {
        using (var g = new Game(device))
        {
            g.Constructor();
            g.Do("click root/joint#0", "wait 0.2");
            GameObject preview = g.preview;
            Assert.Equal(g["root/joint#0"].transform.position, preview.transform.position);
            g.Do("send orbit_cam/camera rotate");
            // The third argument is xUnit's decimal precision, so the angle must match 90 to two
            // places.
            Assert.Equal(90, preview.transform.localEulerAngles.z, 2);
            g.Do("wait 0.2", "send orbit_cam/camera Create", "wait 0.02");
            Transform block = g["root/block"].transform;
            Assert.Equal(g["root/joint#0"].transform.position, block.position);
            Assert.Equal(90, block.localEulerAngles.z, 2);
            g.Build(0, "root/block/joint#0");
            Assert.Equal("block", g["root/block"].transform.Find("block").name);
        }
    }

    [Fact]
    public void A_preview_over_a_part_is_red_and_is_not_built()
    {
        using (var g = new Game())
        {
            g.Constructor();
            g.Build(0, "root/joint#0");
            g.Build(0, "root/joint#2");
            // Turned by 10 degrees, the preview on the front block's top reaches into the top block.
            g.Do("click root/block#0/joint#3", "send orbit_cam/camera rotate_ten", "wait 0.2");
            // Red marks an overlapping preview, and Create then builds nothing: the root still has
            // exactly two children named block.
            Assert.Equal(Color.red, g.preview.GetComponent<Renderer>().material.color);
            g.Do("send orbit_cam/camera Create", "wait 0.02");
            Assert.Equal(2, g["root"].transform.Cast<Transform>().Count(t => t.name == "block"));
            // Turned every frame for longer than the settle delay, it stays red.
            for (int i = 0; i < 7; i++) g.Do("send orbit_cam/camera rotate_ten");
            Assert.Equal(Color.red, g.preview.GetComponent<Renderer>().material.color);
            // The cons object's can_create field stays false while the turning goes on.
            Assert.False(Game.Field<bool>(g.cons, "can_create"));
            g.Do("send orbit_cam/camera rotate_ten", "wait 0.2");
            // After one more turn and a 0.2 second wait the preview settles into half-transparent
            // green, alpha 0.5, which marks a free place.
            Assert.Equal(new Color(0, 1, 0, 0.5f), g.preview.GetComponent<Renderer>().material.color);
        }
    }

    [Fact]
    public void A_click_while_the_gui_is_pressed_does_nothing()
    {
        using (var g = new Game())
        {
            g.Constructor();
            // While the GUI is held down a click gives no preview; after Up the same click does.
            g.Do("send GUI/constructor Down", "click root/joint#0");
            Assert.Null(g.preview);
            g.Do("send GUI/constructor Up", "click root/joint#0");
            Assert.NotNull(g.preview);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Destroy_mode_paints_the_clicked_part_and_Create_removes_it_with_what_stands_on_it(bool device)
    {
        using (var g = new Game(device))
        {
            g.Constructor();
            g.Build(0, "root/joint#0");
            g.Build(0, "root/block/joint#0");
            g.Do("send orbit_cam/camera destr");
            Assert.Equal("Erase", g.Get<Text>("GUI/constructor/build/Text").text);
            // A joint picks its part.
            g.Do("click root/block/joint#1");
            // Red paint marks the part chosen for erasing; ToDestroy sets it back to white and the
            // game stays in the constructor state.
            Assert.Equal(Color.red, g.Get<Renderer>("root/block").material.color);
            g.Do("send GUI/constructor/destroy ToDestroy");
            Assert.Equal(Color.white, g.Get<Renderer>("root/block").material.color);
            Assert.Equal("constructor", g.state);
            // Create in erase mode removes the block together with the block built on its joint,
            // so no object named block is left in Host.objects.
            g.Do("send orbit_cam/camera destr", "click root/block", "send orbit_cam/camera Create");
            Assert.Null(g["root"].transform.Find("block"));
            Assert.DoesNotContain(Host.objects, o => o.name == "block");
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Recenter_points_the_orbit_camera_at_a_clicked_part(bool device)
    {
        using (var g = new Game(device))
        {
            g.Constructor();
            g.Build(0, "root/joint#0");
            g.Do("send orbit_cam/camera RecenterCamera", "wait 0.2");
            // RecenterCamera shows the help panel and relabels the button Back until a part is
            // clicked.
            Assert.True(g["GUI/recenter_help"].activeSelf);
            Assert.Equal("Back", g.Get<Text>("GUI/recenter/Text").text);
            g.Do("click root/block/joint#1", "wait 0.1");
            // After the click the camera targets the block and moves onto its position; a second
            // RecenterCamera puts the label back to Zoom.
            Assert.Same(g["root/block"].transform, g.Get<orbit_camera>("orbit_cam").target);
            Assert.Equal(g["root/block"].transform.position, g["orbit_cam"].transform.position);
            g.Do("send orbit_cam/camera RecenterCamera");
            Assert.Equal("Zoom", g.Get<Text>("GUI/recenter/Text").text);
            Assert.Equal("constructor", g.state);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Orbit_camera_turns_and_zooms_within_its_limits(bool device)
    {
        using (var g = new Game(device))
        {
            orbit_camera oc = g.Get<orbit_camera>("orbit_cam");
            // A small drag moves yaw past 210 and pitch past -25; drags and zooms far past the
            // range must then pin angle.x and dist.z exactly to the min values, and the opposite
            // ones to the max values.
            g.Do("drag 20 10");
            Assert.True(oc.angle.y > 210);
            Assert.True(oc.angle.x > -25);
            g.Do("zoom 2");
            Assert.True(oc.dist.z < 10);
            g.Do("drag 0 -500", "zoom 100");
            Assert.Equal(oc.min_angle, oc.angle.x);
            Assert.Equal(oc.min_dist, oc.dist.z);
            g.Do("drag 0 900", "zoom -100");
            Assert.Equal(oc.max_angle, oc.angle.x);
            Assert.Equal(oc.max_dist, oc.dist.z);
        }
    }

    [Fact]
    public void Ground_in_the_cameras_way_pitches_it_up()
    {
        using (var g = new Game())
        {
            orbit_camera oc = g.Get<orbit_camera>("orbit_cam");
            // The collider is a unit box scaled to 100 by 1 by 100 at y -6, so its top is at y
            // -5.5.
            GameObject ground = new GameObject("ground");
            ground.AddComponent<Collider>();
            ground.transform.position = new Vector3(0, -6, 0);
            ground.transform.localScale = new Vector3(100, 1, 100);
            g.Do("drag 0 12");
            float pitch = oc.angle.x;
            // With the ground in the way, the second drag must leave the pitch less than 15
            // degrees above its earlier value.
            g.Do("drag 0 5", "wait 0.1");
            Assert.True(oc.angle.x < pitch + 15);
        }
    }

    [Fact]
    public void Orbit_camera_waits_while_paused_or_while_the_gui_is_pressed()
    {
        using (var g = new Game())
        {
            orbit_camera oc = g.Get<orbit_camera>("orbit_cam");
            float y = oc.angle.y;
            // can_orbit(false) freezes the camera, and so does a pressed GUI; only after Up does
            // the drag change angle.y.
            oc.can_orbit(false);
            g.Do("drag 20 0");
            Assert.Equal(y, oc.angle.y);
            oc.can_orbit(true);
            g.Do("send GUI/constructor Down", "drag 20 0");
            Assert.Equal(y, oc.angle.y);
            g.Do("send GUI/constructor Up", "drag 20 0");
            Assert.NotEqual(y, oc.angle.y);
        }
    }
}
