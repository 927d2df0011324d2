/*
 * Goblins are either sent by the spawner in waves or, through Quiet and Place, dropped by hand
 * into a game whose spawner stays idle. Deaths, added to the Respawn object, counts the IamDead
 * messages it receives, and Count reads that number to check that each death is reported once. The
 * weapon tests build a part, place a goblin near it and advance time in steps of 0.02 s or longer.
 * They then check state strings, part energy and spawned clones, found by name through Has.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Goblins and weapons.
public class GoblinTests
{
    // A started game whose spawner sends nobody, so goblins are placed by hand.
    static Game Quiet(params string[] builds)
    {
        Game g = Game.Built(builds);
        g.Get<EnemySpawn>("Respawn").enemys_max = -1000;
        // IamDead messages sent to Respawn land on this component and raise n.
        g["Respawn"].AddComponent<Deaths>();
        g.Do("key space");
        return g;
    }

    static Goblin Place(Game g, int kind, Vector3 at)
    {
        // Kind indexes the spawner's enemys: the tests below use 0 as a melee goblin and 1 as an
        // archer.
        return ((GameObject)Object.Instantiate(g.Get<EnemySpawn>("Respawn").enemys[kind], at, Quaternion.identity)).GetComponent<Goblin>();
    }

    /// <summary>
    /// Matches the exact name goblin, while Has adds (Clone) to the name it looks for.
    /// </summary>
    static int Alive() { return Host.objects.Count(o => o.name == "goblin"); }
    class Deaths : MonoBehaviour
    {
        public int n;
        void IamDead() { n++; }
    }
    static int Count(Game g) { return g.Get<Deaths>("Respawn").n; }
    static bool Has(string name) { return Host.objects.Any(o => o.name == name + "(Clone)"); }

    [Fact]
    public void Waves_keep_up_to_enemys_max_goblins_at_near_markers()
    {
        using (var g = new Game())
        {
            g.Constructor();
            g.Do("key space", "wait 1");
            Assert.Equal(1, Alive());
            g.Do("wait 6");
            // After 7 s three goblins are up, and every spawn effect lies within 100 of the
            // origin.
            Assert.Equal(3, Alive());
            Assert.All(Host.objects.Where(o => o.name == "inst_effect(Clone)"), e => Assert.True(e.transform.position.magnitude < 100));
            GameObject first = Host.objects.First(o => o.name == "goblin");
            // Killing one starts its removal. 2.5 s later it is gone, and a replacement brings the
            // count back to 3.
            first.SendMessage("DeadOnParts");
            g.Do("wait 2.5");
            Assert.True(first == null);
            Assert.Equal(3, Alive());
        }
    }

    [Fact]
    public void Every_death_tells_the_spawner_once()
    {
        using (var g = Quiet())
        {
            foreach (string death in new[] { "DeadLite", "DeadOnParts", "DeadOnHalfs", "ElectroDead", "ClodDead" })
            {
                Goblin gb = Place(g, 0, new Vector3(0, -0.5f, -20));
                int before = Count(g);
                // The first death message is counted, and the DeadLite and ElectroDead sent after
                // it must not count again. The total therefore rises by exactly one for each of
                // the five kinds.
                gb.SendMessage(death);
                gb.SendMessage("DeadLite");
                gb.SendMessage("ElectroDead");
                Assert.Equal(before + 1, Count(g));
                g.Do("wait 3.3");
                Assert.True(gb == null);
            }
        }
    }

    [Fact]
    public void A_melee_goblin_walks_to_a_wheel_and_strikes_its_parts()
    {
        using (var g = Quiet("0 root/joint#0", "2 root/block/joint#1"))
        {
            GameObject wheel = Host.objects.First(o => o.name == "owheel");
            Goblin gb = Place(g, 0, new Vector3(-6, -0.5f, -1));
            g.Do("wait 0.1");
            Assert.Same(wheel, Game.Field<GameObject>(gb, "player"));
            // Steps of 0.02 s, at most 500 of them (10 s in all), until the wheel's energy leaves
            // 3.
            for (int i = 0; i < 500 && wheel.GetComponent<obj_tupe>().energy == 3; i++) g.Do("wait 0.02");
            Assert.Equal("attak", gb.state);
            // One strike takes the wheel from 3 to 2, raises dust and plays one of the goblin's
            // hits clips.
            Assert.Equal(2, wheel.GetComponent<obj_tupe>().energy);
            Assert.True(Has("dust"));
            Assert.Contains(gb.GetComponent<AudioSource>().last_played, gb.hits);
        }
    }

    [Fact]
    public void A_small_goblin_strikes_without_damage_and_bursts_later()
    {
        using (var g = Quiet("0 root/joint#0"))
        {
            Goblin gb = Place(g, 0, new Vector3(0, -0.5f, -5));
            // DeadSmall shrinks the goblin to 0.9 and leaves it alive.
            gb.SendMessage("DeadSmall");
            Assert.Equal(0.9f, gb.transform.localScale.x);
            g.Do("wait 6.5");
            Assert.Equal("attak", gb.state);
            // It is still attacking after 6.5 s, yet the block keeps its energy of 3.
            Assert.Equal(3, g.Get<obj_tupe>("root/block").energy);
            g.Do("wait 0.6");
            Assert.True(gb == null && Has("goblin_parts"));
        }
    }

    [Fact]
    public void An_archer_aims_at_a_weapon_and_its_arrows_stick_in_parts()
    {
        using (var g = Quiet("11 root/joint#0", "0 root/joint#2"))
        {
            Goblin gb = Place(g, 1, new Vector3(0, -0.5f, -25));
            g.Do("wait 0.1");
            // With a cannon and a block on the vehicle, the archer picks the cannon as its target.
            Assert.Same(g["root/cannon"], Game.Field<GameObject>(gb, "player"));
            gb.SendMessage("DeadLite");
            // An arrow that meets the block's joint first damages the block, sticks and goes after 3 s.
            GameObject arrow = (GameObject)Object.Instantiate(gb.strela, new Vector3(0, 6.2f, 0), Quaternion.identity);
            g.Do("wait 0.2");
            // The arrow's hit lowers the block from 3 to 2.
            Assert.Equal(2, g.Get<obj_tupe>("root/block").energy);
            Assert.Equal("joint", arrow.transform.parent.name);
            Assert.Null(arrow.GetComponent<Rigidbody>());
            g.Do("wait 3");
            Assert.True(arrow == null);
        }
    }

    [Fact]
    public void An_archer_in_range_shoots_arrows_at_its_target()
    {
        using (var g = Quiet("0 root/joint#0"))
        {
            Goblin gb = Place(g, 1, new Vector3(0, -0.5f, -15));
            // Up to 300 steps of 0.02 s (6 s) waiting for the first arrow.
            for (int i = 0; i < 300 && !Host.objects.Any(o => o.name == "strela"); i++) g.Do("wait 0.02");
            Assert.Equal("attak", gb.state);
            // An archer in its attack state stands still, with zero agent velocity.
            Assert.True(gb.GetComponent<NavMeshAgent>().velocity == Vector3.zero);
            Assert.Contains(Host.objects, o => o.name == "strela");
        }
    }

    [Fact]
    public void Ramming_kills_by_part_type_and_speed()
    {
        using (var g = Quiet("0 root/joint#0", "15 root/joint#1"))
        {
            Rigidbody root = g.Get<Rigidbody>("root");
            Goblin slow = Place(g, 0, new Vector3(0, -0.5f, -2.5f));
            // Moving at 1 toward a goblin 2.5 away does not kill it, while moving at 5 toward one
            // 3.5 away does.
            root.velocity = new Vector3(0, 0, -1);
            g.Do("wait 0.5");
            Assert.NotEqual("dead", slow.state);
            Object.Destroy(slow.gameObject);
            Goblin fast = Place(g, 0, new Vector3(0, -0.5f, -3.5f));
            root.velocity = new Vector3(0, 0, -5);
            g.Do("wait 0.3");
            Assert.Equal("dead", fast.state);
            Assert.True(Has("blood_fontain"));
            // The blade, moving at 5 without spin, halves a goblin.
            root.velocity = new Vector3(-5, 0, 0);
            // Placed level with the root on z and 3.2 along -x, in the root's path as it moves
            // that way.
            Goblin halved = Place(g, 0, new Vector3(-3.2f, -0.5f, root.transform.position.z));
            g.Do("wait 0.3");
            Assert.True(halved == null && Has("goblin_halfs"));
            // Its blood reaches the blade next to it.
            Assert.NotNull(g.Get<Renderer>("root/blade").material.mainTexture);
        }
    }

    [Fact]
    public void A_knife_and_a_mine_hurt_what_they_touch()
    {
        using (var g = Quiet("14 root/joint#0", "drag 0 30", "0 root/joint#5"))
        {
            Goblin gb = Place(g, 0, new Vector3(0, -0.5f, -2.2f));
            g.Get<Rigidbody>("root").velocity = new Vector3(0, 0, -2);
            g.Do("wait 0.3");
            // The knife hit is checked only through the word knife in the log.
            Assert.Contains("knife", g.log);
            Object.Destroy(gb.gameObject);
            Rigidbody root = g.Get<Rigidbody>("root");
            obj_tupe block = g.Get<obj_tupe>("root/block");
            root.velocity = Vector3.zero;
            // Moving the root to (0, -1.5, 8) brings it to the mine. The mine splashes, blows up,
            // pushes the root and takes the block's energy to 0 or below.
            root.transform.position = new Vector3(0, -1.5f, 8);
            g.Do("wait 0.1");
            Assert.True(Has("splash") && Has("boom"));
            Assert.True(root.velocity.magnitude > 0);
            Assert.True(block.energy <= 0);
        }
    }

    [Fact]
    public void One_contact_event_explodes_a_mine_once_and_kills_once()
    {
        using (var g = Quiet("0 root/joint#0", "15 root/joint#1"))
        {
            Collider block = g.Get<Collider>("root/block");
            // One collision with two contact points, both on the same block.
            g["mine"].SendMessage("OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { otherCollider = block }, new ContactPoint { otherCollider = block } } });
            Assert.Equal(1, Host.objects.Count(o => o.name == "splash(Clone)"));
            // One explosion of 20 takes the block from 3 to -17, whereas a second one would have
            // made it -37.
            Assert.Equal(3 - 20, block.GetComponent<obj_tupe>().energy);
            // The blade moving at 5 with a goblin alongside: a soft hit, one death.
            GameObject goblin = new GameObject("goblin");
            Probe probe = goblin.AddComponent<Probe>();
            g.Get<Rigidbody>("root").velocity = new Vector3(-5, 0, 0);
            // A hand-made goblin carrying a Probe shows which death messages the blade's contact
            // sends.
            g["root"].SendMessage("OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { thisCollider = g.Get<Collider>("root/blade"), otherCollider = goblin.AddComponent<Collider>() } } });
            // Exactly one DeadLite, with no DeadOnHalfs or DeadOnParts, for a blade hit at this
            // speed.
            Assert.Equal(new[] { "DeadLite" }, probe.got);
        }
    }

    [Fact]
    public void The_gun_shoots_an_ice_bullet_at_a_goblin_ahead()
    {
        using (var g = Quiet("11 root/joint#0"))
        {
            Goblin gb = Place(g, 0, new Vector3(0, -0.5f, -9));
            g.Do("wait 0.1");
            // Within 0.1 s the gun fires an ice bullet at a goblin 9 ahead and plays its
            // shot_sound.
            Assert.True(Has("ice_bullet"));
            Assert.Same(g.Get<gun>("root/cannon").shot_sound, g.Get<AudioSource>("root/cannon").last_played);
            g.Do("wait 0.5");
            // Another 0.5 s is enough for the goblin to be gone and cold_dead to appear.
            Assert.True(gb == null && Has("cold_dead"));
        }
    }

    [Fact]
    public void The_flamethrower_sets_a_goblin_ahead_on_fire_after_its_timer()
    {
        using (var g = Quiet("12 root/joint#0"))
        {
            flamethrower f = g.Get<flamethrower>("root/flamethrower");
            Goblin gb = Place(g, 0, new Vector3(0, -0.5f, -5));
            // After 0.2 s the flame is on with the first sound, but the goblin is not yet running.
            g.Do("wait 0.2");
            Assert.True(g.Get<ParticleEmitter>("root/flamethrower").emit);
            Assert.Same(f.sounds[0], g.Get<AudioSource>("root/flamethrower").clip);
            Assert.NotEqual("runing", gb.state);
            // By 0.7 s the flamethrower's timer has set the goblin running with its own flame.
            g.Do("wait 0.5");
            Assert.Equal("runing", gb.state);
            Assert.True(gb.transform.Find("flame").GetComponent<ParticleEmitter>().emit);
            // Moved out to 20, the goblin leaves range, so the flame stops and temp_int_time
            // returns to 0.
            gb.transform.position = new Vector3(0, -0.5f, -20);
            g.Do("wait 0.1");
            Assert.False(g.Get<ParticleEmitter>("root/flamethrower").emit);
            Assert.Equal(0, Game.Field<float>(f, "temp_int_time"));
            g.Do("wait 5");
            Assert.Equal("dead", gb.state);
        }
    }

    [Fact]
    public void Electro_strikes_a_goblin_in_range_with_an_arc()
    {
        using (var g = Quiet("13 root/joint#0"))
        {
            LineRenderer arc = g.Get<LineRenderer>("root/electro");
            Goblin gb = Place(g, 0, new Vector3(0, -0.5f, -7));
            int most = 0;
            // Up to 200 steps (4 s), keeping the largest vertex count the arc reaches.
            for (int i = 0; i < 200 && gb != null; i++)
            {
                g.Do("wait 0.02");
                most = System.Math.Max(most, arc.positionCount);
            }
            Assert.True(gb == null && Has("molnia_dead"));
            // The arc's last step lands on the goblin, so it takes a few vertices.
            Assert.InRange(most, 3, 20);
            // Once the goblin is dead the arc falls back to one vertex.
            Assert.Equal(1, arc.positionCount);
        }
    }
}
