/*
 * Save types a name into the save dialog, confirms it and returns the file path without extension
 * under the data folder's saves, where an empty name becomes def. Layout turns the root's whole
 * hierarchy into one string of names, positions, angles and parents, so two layouts are equal only
 * if every piece is back in the same place. The tests drive the camera's menu messages and check
 * files on disk, GUI panels, the constructor's state string and log lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Saving, loading and removing designs, the temp design, sharing, reloading and the site link.
public class SaveTests
{
    static string Save(Game g, string name)
    {
        g.Do("send orbit_cam/camera Save");
        // The dialog must be open with its name field focused before anything is typed.
        Assert.True(g["GUI/save_gui"].activeSelf);
        Assert.True(g.Get<InputField>("GUI/save_gui/name").isFocused);
        g.Do("type GUI/save_gui/name " + name, "send orbit_cam/camera EnterEnded", "wait 0.02");
        return Path.Combine(g.data, "saves", (name == "" ? "def" : name));
    }

    static string Layout(Game g)
    {
        return string.Join("\n", g["root"].GetComponentsInChildren<Transform>().Select(t => t.name + t.position + t.eulerAngles + t.parent));
    }

    [Fact]
    public void Save_writes_the_design_and_a_jpeg_and_returns_to_the_constructor()
    {
        using (var g = new Game())
        {
            g.Constructor();
            g.Build(0, "root/joint#0");
            string file = Save(g, "car1");
            Assert.True(File.Exists(file + ".gn"));
            byte[] jpg = File.ReadAllBytes(file + ".jpg");
            // A JPEG starts with the bytes FF D8.
            Assert.True(jpg[0] == 0xFF && jpg[1] == 0xD8);
            Texture2D tex = new Texture2D(2, 2);
            // The saved image is as wide as the screen.
            Assert.True(tex.LoadImage(jpg) && tex.width == Screen.width);
            Assert.Equal("constructor", g.state);
            Assert.True(g["GUI/constructor"].activeSelf && g["GUI"].activeSelf);
        }
    }

    [Fact]
    public void An_empty_name_saves_as_def_and_a_new_save_replaces_the_old()
    {
        using (var g = new Game())
        {
            g.Constructor();
            string def = Save(g, "");
            long small = new FileInfo(def + ".gn").Length;
            g.Build(0, "root/joint#0");
            Save(g, "");
            // The second save, with a part added, is larger, and the folder holds only def.gn and
            // def.jpg.
            Assert.True(new FileInfo(def + ".gn").Length > small);
            Assert.Equal(2, Directory.GetFiles(Path.Combine(g.data, "saves")).Length);
        }
    }

    [Fact]
    public void Load_lists_the_saves_but_temp_or_shows_mes_when_there_are_none()
    {
        using (var g = new Game())
        {
            g.Constructor();
            g.Do("send orbit_cam/camera Load");
            // With no saves, Load shows the mes panel and sets state to mes, and PonMes hides the
            // panel again.
            Assert.True(g["GUI/constructor/mes"].activeSelf);
            Assert.Equal("mes", g.state);
            g.Do("send orbit_cam/camera PonMes");
            Assert.False(g["GUI/constructor/mes"].activeSelf);
            Save(g, "car1");
            File.Copy(Path.Combine(g.data, "saves", "car1.gn"), Path.Combine(g.data, "saves", "temp.gn"));
            g.Do("send orbit_cam/camera Load");
            Transform list = g["GUI/load_gui/scroll/buttons"].transform;
            Assert.True(g["GUI/load_gui"].activeSelf);
            // temp.gn is a copy of car1 yet gets no button, so only car1 is listed.
            Assert.Equal(1, list.childCount);
            Assert.Equal("car1", list.GetChild(0).Find("Text").GetComponent<Text>().text);
            Assert.Equal(Screen.width, list.GetChild(0).Find("Image").GetComponent<Image>().sprite.texture.width);
            g.Do("send orbit_cam/camera CenselLoad");
            Assert.False(g["GUI/load_gui"].activeSelf);
            Assert.Equal("constructor", g.state);
        }
    }

    [Fact]
    public void A_loaded_design_comes_back_in_place_and_a_removed_one_is_gone()
    {
        using (var g = new Game())
        {
            g.Constructor();
            g.Build(2, "root/joint#1");
            g.Build(0, "root/joint#0");
            g.Build(0, "root/block/joint#0");
            string before = Layout(g);
            string file = Save(g, "car1");
            // These camera messages and the click on root/block change the layout before loading.
            g.Do("send orbit_cam/camera destr", "click root/block", "send orbit_cam/camera Create", "send orbit_cam/camera destr");
            Assert.NotEqual(before, Layout(g));
            g.Do("send orbit_cam/camera Load", "send GUI/load_gui/scroll/buttons/load_button(Clone) SendLoad", "wait 0.5");
            // Loading through the list button restores the exact layout within 0.5 s.
            Assert.Equal(before, Layout(g));
            g.Do("send orbit_cam/camera Load", "send GUI/load_gui/scroll/buttons/load_button(Clone) SendRemove");
            // SendRemove deletes both the .gn and the .jpg and empties the list.
            Assert.False(File.Exists(file + ".gn") || File.Exists(file + ".jpg"));
            Assert.Equal(0, g["GUI/load_gui/scroll/buttons"].transform.childCount);
        }
    }

    [Fact]
    public void A_save_file_holding_other_types_is_refused()
    {
        using (var g = new Game())
        {
            g.Constructor();
            using (FileStream f = File.Create(Path.Combine(g.data, "saves", "bad.gn")))
                new BinaryFormatter().Serialize(f, new System.Collections.Generic.List<int> { 1 });
            g.cons.SendMessage("Loading", "bad");
            Assert.Contains(Host.errors, e => e.StartsWith("SerializationException"));
            // The expected error is cleared so that Dispose's empty-errors check passes.
            Host.errors.Clear();
        }
    }

    [Fact]
    public void Starting_saves_temp_and_the_next_start_loads_it()
    {
        string data, before;
        using (var g = new Game())
        {
            data = g.data;
            g.Constructor();
            g.Build(0, "root/joint#0");
            before = Layout(g);
            g.Do("key space");
            // Starting play writes temp.gn, plays start_sound, swaps the constructor panel for the
            // controls and makes the root non-kinematic.
            Assert.True(File.Exists(Path.Combine(data, "saves", "temp.gn")));
            Assert.Same(g.cons.start_sound, g.Get<AudioSource>("orbit_cam/camera").last_played);
            Assert.True(g["GUI/controls"].activeSelf);
            Assert.False(g["GUI/constructor"].activeSelf);
            Assert.False(g.Get<Rigidbody>("root").isKinematic);
            Assert.Equal(1, g.Get<orbit_camera>("orbit_cam").speed);
            Assert.Contains("newpppparent", g.log);
            Assert.Equal("game", g.state);
            g.Do("wait 2.5");
            // Goblins appear within 2.5 s of starting.
            Assert.Contains(Host.objects, o => o.name == "goblin");
        }
        // A second game on the same folder boots into the constructor with the temp design and
        // without the help_q panel, though Constructor is never called on it.
        using (var g = new Game(data: data))
        {
            Assert.False(g["GUI/help_q"].activeSelf);
            Assert.Equal(before, Layout(g));
            Assert.Equal("constructor", g.state);
        }
    }

    [Fact]
    public void Share_hands_the_frame_with_the_text_and_link_to_the_share_sheet()
    {
        using (var g = new Game())
        {
            g.Do("send orbit_cam/camera ShareImage");
            // Sharing logs one line with the message text, a store link and a 640x480 image, and
            // leaves the GUI shown.
            Assert.Contains("Share: Look at the vehicle I built! | http://play.google.com/store/apps/details?id=com.example.constructor | image 640x480", g.log);
            Assert.True(g["GUI"].activeSelf);
        }
    }

    [Fact]
    public void Reload_rebuilds_the_scene_with_the_temp_design_and_the_site_opens()
    {
        using (var g = new Game())
        {
            g.Constructor();
            g.Build(0, "root/joint#0");
            g.Do("key space");
            GameObject old_root = g["root"];
            g.Do("send orbit_cam/camera ReloadLevel", "wait 0.5");
            // Reload destroys the old root and builds a new one from the temp design, kinematic
            // again as in the constructor.
            Assert.True(old_root == null);
            Assert.NotNull(g["root/block"]);
            Assert.True(g.Get<Rigidbody>("root").isKinematic);
            // OpenSite shows up as an OpenURL line in the log.
            g.cons.OpenSite();
            Assert.Contains("OpenURL http://gamesite.example/", g.log);
        }
    }
}
