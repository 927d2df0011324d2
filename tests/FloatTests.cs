/*
 * Each test boots a Game, usually enters the constructor, builds numbered parts onto joint paths,
 * starts play with the space key and advances time with wait commands before reading component
 * state. Private fields such as the float's voxels are read by reflection through Game.Field. The
 * float tests check lift, voxel counts and the clamp on root speed, and the others check the
 * underwater camera, how a broken part sheds its children, and effects that remove themselves.
 * Disposing each Game at the end of its using block also asserts that no errors were recorded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Floating, part damage and effects.
public class FloatTests
{
    [Fact]
    public void A_float_under_the_water_lifts_the_vehicle_and_welds_its_voxels()
    {
        using (var g = new Game())
        {
            g.Constructor();
            g.Do("drag 0 30");
            g.Build(9, "root/joint#5");
            Buoyancy b = g.Get<Buoyancy>("root/float");
            // The limit is set before the space key starts play, and the count check below expects
            // exactly this 4.
            b.voxelsLimit = 4;
            g.Do("key space", "wait 0.5");
            Assert.True(g["root"].transform.position.y > 0.01f);
            Assert.Equal(4, Game.Field<List<Vector3>>(b, "voxels").Count);
            // Expected lift per voxel is 1000 * 9.81 * 10 / 500 / 4 = 49.05, compared to 3
            // decimals. The trailing / 4 is the voxelsLimit set above, so changing one means
            // changing the other.
            Assert.Equal(1000 * 9.81f * 10 / 500 / 4, Game.Field<Vector3>(b, "localArchimedesForce").y, 3);
            Assert.NotEmpty(Gizmos.lines);
        }
    }

    [Fact]
    public void A_float_point_lifts_below_its_level_and_the_root_speed_is_clamped()
    {
        using (var g = new Game())
        {
            g.Constructor();
            g.Do("drag 0 30");
            g.Build(10, "root/joint#0");
            Rigidbody root = g.Get<Rigidbody>("root");
            root.transform.position = new Vector3(0, -2, 0);
            g.Do("key space", "wait 0.2");
            // 1 unit under the water: lift 3 g on a body of mass 10, 10 steps, barely damped.
            Assert.InRange(root.velocity.y, 0.5f, 0.59f);
            // One 0.02 s step later x falls from 500 to 100 and y from -500 to just above -100,
            // yet z stays near 50. Each axis is therefore held to 100 on its own rather than the
            // whole vector being scaled down.
            root.velocity = new Vector3(500, -500, 50);
            g.Do("wait 0.02");
            Assert.Equal(100, root.velocity.x, 2);
            Assert.True(root.velocity.y >= -100 && root.velocity.y < -99);
            Assert.Equal(50, root.velocity.z, 1);
        }
    }

    [Fact]
    public void Under_water_the_camera_swaps_fog_water_and_sky()
    {
        using (var g = new Game())
        {
            float fog = RenderSettings.fogDensity;
            // Pitching the orbit camera to 80 takes the view under the water, and -25 further down
            // brings it back up.
            g["orbit_cam"].GetComponent<orbit_camera>().angle = new Vector3(80, 0, 0);
            g.Do("wait 0.02");
            Assert.Equal(0.03f, RenderSettings.fogDensity);
            // While underwater the water object is turned 180 degrees about z, and above water it
            // returns to 0.
            Assert.Equal(180, g["water"].transform.eulerAngles.z, 2);
            Assert.Equal(g.Get<under_water>("orbit_cam/camera").underwater_color, RenderSettings.skybox.GetColor("_Tint"));
            g["orbit_cam"].GetComponent<orbit_camera>().angle = new Vector3(-25, 0, 0);
            g.Do("wait 0.02");
            Assert.Equal(fog, RenderSettings.fogDensity);
            Assert.Equal(0, g["water"].transform.eulerAngles.z, 2);
        }
    }

    [Fact]
    public void A_broken_part_drops_its_parts_as_loose_pieces_and_goes()
    {
        using (var g = new Game())
        {
            g.Constructor();
            g.Build(9, "root/joint#0");
            g.Build(0, "root/float/joint#0");
            g.Do("key space");
            // Handles are taken before any damage, because after the break these children no
            // longer have the float as parent and the paths would not find them.
            GameObject a = g["root/float"], b = g["root/float/block"], patrs = g["root/float/patrs"];
            g["root"].SendMessage("Damage", 10);
            // A first hit of 1 spawns one dust clone and lowers the float's energy from 3 to 2.
            a.SendMessage("Damage", 1);
            Assert.Single(Host.objects, o => o.name == "dust(Clone)");
            Assert.Equal(2, a.GetComponent<obj_tupe>().energy);
            // A hit of 2 brings the energy to 0, which breaks the float.
            a.SendMessage("Damage", 2);
            // One piece every 0.1 s, each kinematic for that time.
            Assert.True(patrs.transform.parent == null && patrs.GetComponent<Rigidbody>().isKinematic);
            g.Do("wait 0.1");
            Assert.False(patrs.GetComponent<Rigidbody>().isKinematic);
            // Unlike patrs, the block is also a trigger while kinematic, but its joint child keeps
            // a solid collider.
            Assert.True(b.transform.parent == null && b.GetComponent<Rigidbody>().isKinematic && b.GetComponent<Collider>().isTrigger);
            Assert.False(b.transform.Find("joint").GetComponent<Collider>().isTrigger);
            g.Do("wait 0.02");
            // The block touches the float's joint, a vehicle's part, and sticks to it.
            Assert.Equal("joint", b.transform.parent.name);
            Assert.Null(b.GetComponent<Rigidbody>());
            g.Do("wait 0.2");
            // About 0.3 s after the break the float itself is gone, while the root that took 10
            // damage earlier remains.
            Assert.True(a == null);
            Assert.NotNull(g["root"]);
        }
    }

    [Fact]
    public void A_float_without_a_splash_emitter_or_with_a_scaled_concave_collider_keeps_its_voxels()
    {
        using (var g = Game.Built("9 root/joint#0"))
        {
            GameObject f = g["root/float"];
            // Removing the splash emitter from patrs and adding a scaled concave MeshCollider must
            // leave the voxel setup working.
            Object.Destroy(g.Get<ParticleEmitter>("root/float/patrs"));
            f.transform.localScale = Vector3.one * 0.4f;
            f.AddComponent<MeshCollider>();
            f.GetComponent<Buoyancy>().isConcave = true;
            g["root"].transform.position = new Vector3(0, -3, 0);
            g.Do("wait 0.02", "key space", "wait 0.1");
            // Eight voxels even though this test sets no voxelsLimit.
            Assert.Equal(8, Game.Field<List<Vector3>>(f.GetComponent<Buoyancy>(), "voxels").Count);
            Assert.True(g.Get<Rigidbody>("root").velocity.y > 0);
        }
    }

    [Fact]
    public void Hits_past_zero_still_free_every_piece()
    {
        using (var g = Game.Built("9 root/joint#0", "0 root/float/joint#0", "key space"))
        {
            GameObject a = g["root/float"], patrs = g["root/float/patrs"];
            // Energy 3 drops to 0 and then to -1, and the extra hit must not stop the pieces from
            // being released.
            a.SendMessage("Damage", 3);
            a.SendMessage("Damage", 1);
            g.Do("wait 0.1");
            Assert.False(patrs.GetComponent<Rigidbody>().isKinematic);
        }
    }

    [Fact]
    public void A_box_breaks_at_zero_and_a_blade_takes_blood()
    {
        using (var g = new Game())
        {
            g.Constructor();
            g.Build(1, "root/joint#0");
            g.Build(15, "root/joint#2");
            GameObject box = g["root/box"];
            box.SendMessage("Damage", 1);
            Assert.Contains(Host.objects, o => o.name == "dust(Clone)" && o.transform.position == box.transform.Find("inst_pos").position);
            // A second hit of 1 takes the box to zero, and one step later it is gone.
            box.SendMessage("Damage", 1);
            g.Do("wait 0.02");
            Assert.True(box == null);
            Renderer blade = g.Get<Renderer>("root/blade");
            // The first Blood message switches the blade's texture to blood1 and the third to
            // blood2.
            blade.gameObject.SendMessage("Blood");
            Assert.Equal("blood1", blade.material.mainTexture.name);
            blade.gameObject.SendMessage("Blood");
            blade.gameObject.SendMessage("Blood");
            Assert.Equal("blood2", blade.material.mainTexture.name);
        }
    }

    [Fact]
    public void Effects_end_themselves()
    {
        using (var g = new Game())
        {
            EnemySpawn spawner = g.Get<EnemySpawn>("Respawn");
            Goblin gb = spawner.enemys[0].GetComponent<Goblin>();
            // Prefabs from the constructor's first part, a spawned goblin, the mine and the
            // spawner, all placed at the origin. Indexes 0 to 4 are used below.
            GameObject[] fx = new[] { g.cons.objs[0].GetComponent<obj_tupe>().dust, gb.molnia_dead, g.Get<unwat_bomb>("mine").sound, gb.blood_fontain, spawner.inst_effect }
                .Select(p => (GameObject)Object.Instantiate(p, Vector3.zero, Quaternion.identity)).ToArray();
            Quaternion spin = fx[4].transform.rotation;
            g.Do("wait 0.5");
            Assert.NotEqual(spin, fx[4].transform.rotation);
            Assert.True(fx[2].GetComponent<AudioSource>().isPlaying);
            g.Do("wait 0.6");
            Assert.True(fx[1] == null && fx[2] == null);
            Assert.Contains(Host.objects, o => o.name == "dust(Clone)" && o.transform.position == Vector3.up * 1.5f);
            // The dust outlives the lightning death and the mine sound, and is gone only after
            // another second.
            Assert.True(fx[0] != null);
            g.Do("wait 1");
            Assert.True(fx[0] == null);
            // The blood fountain object is kept but has lost its sounds and AudioSource components
            // by now.
            Assert.Null(fx[3].GetComponent<sounds>());
            Assert.Null(fx[3].GetComponent<AudioSource>());
        }
    }
}
