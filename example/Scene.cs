// The game's one scene, built as the scripts look it up: the host's part, with blank
// placeholder art and sound.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scene in code as Host's scene builder. Build runs Prefabs, then Parts, then the
/// camera, GUI and world objects; later steps read the prefabs dictionary and the parts lists,
/// which is why the order matters.
/// </summary>
public static class Scene
{
    public const string name = "constructor";

    /// <summary>
    /// The index is the text id that Ui gives a getmytext: 9 is "Yes", 10 "No", 21 "Quit". Both
    /// tables hold 28 entries in the same order; ids 19 and 20, used by build_help and
    /// destroy_help, are empty.
    /// </summary>
    static readonly string[] english = {
        "Constructor", "Create", "Erasing", "Look at the vehicle I built!", "Save", "Load", "Start", "Rotate",
        "Take the tutorial?", "Yes", "No", "Scroll the list and pick a unit", "Next", "Name of the vehicle",
        "No saved vehicles", "OK", "Cancel", "The trial period is over", "Buy", "", "", "Quit",
        "Click a unit to look at it", "Share", "Building", "Erase", "Zoom", "Back" };
    static readonly string[] russian = {
        "Конструктор", "Создать", "Удаление", "Посмотри, какую машину я построил!", "Сохранить", "Загрузить", "Старт", "Повернуть",
        "Пройти обучение?", "Да", "Нет", "Прокрутите список и выберите блок", "Далее", "Название машины",
        "Нет сохранённых машин", "OK", "Отмена", "Пробный период окончен", "Купить", "", "", "Выход",
        "Нажмите на блок, чтобы рассмотреть его", "Поделиться", "Строительство", "Убрать", "Приблизить", "Назад" };
    /// <summary>
    /// The index is the unit id that Part stores in menu_image.my_id, from 0 "Block" to 15 "Blade",
    /// 16 entries in each language.
    /// </summary>
    static readonly string[] english_units = {
        "Block", "Box", "Wheel", "Steering hinge", "Propeller", "Two-axis hinge", "Jet", "Water motor",
        "Wing", "Float", "Float point", "Gun", "Flamethrower", "Electro", "Knife", "Blade" };
    static readonly string[] russian_units = {
        "Блок", "Ящик", "Колесо", "Рулевой шарнир", "Винт", "Двухосный шарнир", "Реактивный двигатель", "Водяной мотор",
        "Крыло", "Поплавок", "Точка плавучести", "Пушка", "Огнемёт", "Электро", "Нож", "Лезвие" };

    /// <summary>
    /// A mesh with only its bounds set and no vertices.
    /// </summary>
    static Mesh Box(Vector3 center, Vector3 size) { return new Mesh { bounds = new Bounds(center, size) }; }
    /// <summary>
    /// Centred at z 0.5 with size 1, so a part reaches from z 0 to 1 and from -0.5 to 0.5 across,
    /// the shape PartJoints assumes.
    /// </summary>
    static readonly Mesh part_mesh = Box(new Vector3(0, 0, 0.5f), Vector3.one);
    /// <summary>
    /// Filled by Prefabs and read by key in Tupe, Parts, Enemy and Build, so Prefabs must run first
    /// or the lookups throw KeyNotFoundException.
    /// </summary>
    static Dictionary<string, GameObject> prefabs;

    static GameObject Obj(string name, Transform parent, Vector3 pos, string tag = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps local values, so pos is relative to the parent; with no tag given,
        // the object stays Untagged.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = pos;
        if (tag != null) go.tag = tag;
        go.SetActive(active);
        return go;
    }

    static GameObject Ui(string name, Transform parent, bool active = true, int text_id = -1)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        // An id of 0 or more puts a Text and a getmytext with that id on this object; -1 leaves it
        // bare.
        if (text_id >= 0)
        {
            go.AddComponent<Text>();
            go.AddComponent<getmytext>().my_id = text_id;
        }
        return go;
    }

    static GameObject Label(string name, Transform parent, int text_id, bool active = true)
    {
        // The label itself is bare; its child "Text" carries the text, so paths reach it as
        // ".../build/Text".
        GameObject go = Ui(name, parent, active);
        Ui("Text", go.transform, true, text_id);
        return go;
    }

    static AudioClip Clip(string name, float length = 0.5f) { return new AudioClip(name, length); }

    static Sprite Blank(string name)
    {
        Texture2D tex = new Texture2D(1, 1) { name = name };
        return Sprite.Create(tex, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    }

    static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    static void Solid(GameObject go, Mesh mesh, bool trigger = false)
    {
        Add<MeshFilter>(go).mesh = mesh;
        Add<MeshRenderer>(go);
        Add<Collider>(go).isTrigger = trigger;
    }

    // Joints face outward (their forward) from the faces of a part that reaches from z 0 to 1.
    static void Joint(Transform parent, Vector3 pos, Vector3 euler)
    {
        GameObject j = Obj("joint", parent, pos);
        // Euler (0, 90, 0) turns forward (0, 0, 1) into (1, 0, 0), so the joint at x 0.5 faces +x;
        // (-90, 0, 0) turns forward into +y.
        j.transform.localRotation = Quaternion.Euler(euler);
        j.transform.localScale = Vector3.one * 0.3f;
        Add<Collider>(j);
    }

    /// <summary>
    /// Puts one joint on the top face at z 1 and one on each of the four sides at z 0.5; the face
    /// at z 0 gets none.
    /// </summary>
    static void PartJoints(Transform t)
    {
        Joint(t, new Vector3(0, 0, 1), Vector3.zero);
        Joint(t, new Vector3(0.5f, 0, 0.5f), new Vector3(0, 90, 0));
        Joint(t, new Vector3(-0.5f, 0, 0.5f), new Vector3(0, -90, 0));
        Joint(t, new Vector3(0, 0.5f, 0.5f), new Vector3(-90, 0, 0));
        Joint(t, new Vector3(0, -0.5f, 0.5f), new Vector3(90, 0, 0));
    }

    /// <summary>
    /// A root-level object that emits particles and carries a time_destrucor with the given timer,
    /// made a prefab.
    /// </summary>
    static GameObject Effect(string name, float timer)
    {
        GameObject go = Obj(name, null, Vector3.zero);
        Add<ParticleEmitter>(go).emit = true;
        Add<time_destrucor>(go).timer = timer;
        return Host.MakePrefab(go);
    }

    /// <summary>
    /// energy defaults to 3, and dust always comes from prefabs, so Prefabs must have run first.
    /// </summary>
    static obj_tupe Tupe(GameObject go, el_tupe tupe, int energy = 3)
    {
        obj_tupe t = Add<obj_tupe>(go);
        t.tupe = tupe;
        t.energy = energy;
        t.dust = prefabs["dust"];
        return t;
    }

    /// <summary>
    /// The two lists stay in step: parts[i] and previews[i] come from the same Part call. Since
    /// Parts calls Part in id order from 0 to 15, i is also the unit id.
    /// </summary>
    static List<GameObject> parts, previews;

    static GameObject Part(string name, int unit, bool solid = true)
    {
        // With solid false (wheel, hinge, propeller, axis), the part gets only a MeshFilter; its
        // moving bodies get colliders in Hinged.
        GameObject go = Obj(name, null, Vector3.zero);
        if (solid) Solid(go, part_mesh);
        else Add<MeshFilter>(go).mesh = part_mesh;
        menu_image m = Add<menu_image>(go);
        m.img = Blank(name);
        m.el_name = name;
        m.my_id = unit;
        parts.Add(Host.MakePrefab(go));
        // The preview: a trigger collider, green at half alpha, with creator_tester.
        GameObject p = Obj(name + "_prewiev", null, Vector3.zero);
        Solid(p, part_mesh, true);
        p.GetComponent<Renderer>().material.color = new Color(0, 1, 0, 0.5f);
        Add<creator_tester>(p);
        previews.Add(Host.MakePrefab(p));
        return go;
    }

    // A body on a hinge: Cube stays on the vehicle, owheel turns.
    static GameObject Hinged(GameObject part, string rod, bool joint)
    {
        // Cube sits at z 0.25 with a renderer only. The rod at z 0.5 is 1 by 1 by 0.5, so it fills
        // z 0.25 to 0.75 of the part.
        GameObject cube = Obj("Cube", part.transform, new Vector3(0, 0, 0.25f));
        Add<MeshRenderer>(cube);
        GameObject w = Obj(rod, part.transform, new Vector3(0, 0, 0.5f));
        Solid(w, Box(Vector3.zero, new Vector3(1, 1, 0.5f)));
        Tupe(w, el_tupe.block);
        // The rod's joint at its local z 0.5 lands at z 1 of the part, where PartJoints puts the
        // top joint.
        if (joint) Joint(w.transform, new Vector3(0, 0, 0.5f), Vector3.zero);
        return w;
    }

    static void Parts()
    {
        parts = new List<GameObject>();
        previews = new List<GameObject>();

        GameObject block = Part("block", 0);
        Tupe(block, el_tupe.block);
        PartJoints(block.transform);

        GameObject box = Part("box", 1);
        destroyer d = Add<destroyer>(box);
        d.energy = 2;
        d.dust = prefabs["dust"];
        Obj("inst_pos", box.transform, new Vector3(0, 0, 1));

        GameObject wheel = Part("wheel", 2, false);
        rul_vis rv = Add<rul_vis>(wheel);
        rv.axies = Vector3.forward;
        // The wheel gets no outer joint; its body is tagged wheel.
        Hinged(wheel, "owheel", false).tag = "wheel";

        GameObject steer = Part("hinge", 3, false);
        rul r = Add<rul>(steer);
        r.axies = Vector3.up;
        // The steering hinge turns about up, limited to -30..30.
        r.use_limits = true;
        r.min_limit = -30;
        r.max_limit = 30;
        Hinged(steer, "owheel", true);

        GameObject prop = Part("propeller", 4, false);
        r = Add<rul>(prop);
        r.axies = Vector3.forward;
        r.is_fun = true;
        Hinged(prop, "owheel", true);

        GameObject axis = Part("axis", 5, false);
        for_axis fa = Add<for_axis>(axis);
        fa.fx_body_axies = Vector3.right;
        fa.fy_body_axies = Vector3.up;
        Hinged(axis, "fx_body", false);
        // fx_body stays at z 0.5; fy_body is moved to 0.75, and only it carries the outer joint.
        Hinged(axis, "fy_body", true).transform.localPosition = new Vector3(0, 0, 0.75f);

        // The jet comes first, then the water motor, giving ids 6 and 7; each gets a turbina child
        // with an emitter in front.
        foreach (bool water in new[] { false, true })
        {
            GameObject jet = Part(water ? "water_motor" : "jet", water ? 7 : 6);
            Tupe(jet, el_tupe.block);
            force f = Add<force>(jet);
            f.water_motor = water;
            GameObject turbina = Obj("turbina", jet.transform, new Vector3(0, 0, 0.5f));
            Add<MeshRenderer>(turbina);
            Add<ParticleEmitter>(Obj("part", turbina.transform, new Vector3(0, 0, 0.5f)));
        }

        GameObject wing = Part("wing", 8);
        Tupe(wing, el_tupe.block);
        fly_force ff = Add<fly_force>(wing);
        ff.rul_value = 1;
        Add<MeshRenderer>(Obj("zak", wing.transform, new Vector3(0, 0, 1)));

        GameObject flt = Part("float", 9);
        Tupe(flt, el_tupe.block);
        Add<Buoyancy>(flt);
        Add<ParticleEmitter>(Obj("patrs", flt.transform, Vector3.zero));
        PartJoints(flt.transform);

        GameObject point = Part("float_point", 10);
        Tupe(point, el_tupe.block);
        Add<water_object>(Obj("point", point.transform, new Vector3(0, 0, 1))).objs_num = 1;

        GameObject g = Part("cannon", 11);
        // The cannon, flamethrower and electro are tagged fire_weapon; the knife and blade use the
        // specweapon and medweapon kinds instead.
        g.tag = "fire_weapon";
        Tupe(g, el_tupe.block);
        Add<AudioSource>(g);
        gun gn = Add<gun>(g);
        gn.bullet = prefabs["ice_bullet"];
        gn.shot_sound = Clip("shot");
        Obj("gun", g.transform, new Vector3(0, 0, 1.2f));

        GameObject fl = Part("flamethrower", 12);
        fl.tag = "fire_weapon";
        Tupe(fl, el_tupe.block);
        Add<AudioSource>(fl);
        Add<ParticleEmitter>(fl);
        flamethrower ft = Add<flamethrower>(fl);
        ft.mess = "Flame";
        ft.timer = 0.5f;
        // The start, loop and end sounds, in that order.
        ft.sounds = new[] { Clip("flame start"), Clip("flame loop"), Clip("flame end") };

        GameObject el = Part("electro", 13);
        el.tag = "fire_weapon";
        Tupe(el, el_tupe.block);
        Add<AudioSource>(el).clip = Clip("electro");
        Add<LineRenderer>(el);
        Add<electro>(el);

        GameObject kn = Part("knife", 14);
        Tupe(kn, el_tupe.specweapon);
        Add<knife>(kn);

        GameObject blade = Part("blade", 15);
        Tupe(blade, el_tupe.medweapon);
        Add<blooder>(blade).tex = new Texture[] { new Texture2D(1, 1) { name = "blood1" }, new Texture2D(1, 1) { name = "blood2" } };
        foreach (GameObject p in parts) Host.MakePrefab(p);
    }

    static GameObject Enemy(string name, bool archer)
    {
        GameObject go = Obj(name, null, Vector3.zero, "enemy");
        // The box spans y 0 to 1.6, so the feet sit at the object's origin.
        Solid(go, Box(new Vector3(0, 0.8f, 0), new Vector3(0.6f, 1.6f, 0.6f)));
        Add<NavMeshAgent>(go);
        Animation anim = Add<Animation>(go);
        foreach (string clip in new[] { "idle basic", "walk", "run", "run fast", "attack1", "attack2", "attack double", "attack special", "luk_trow", "death2", "death3" })
            anim.AddClip(clip, 1f);
        Add<AudioSource>(go);
        Add<ParticleEmitter>(Obj("flame", go.transform, new Vector3(0, 1, 0)));
        Goblin gb = Add<Goblin>(go);
        gb.attak_dist = 60;
        gb.luchnik = archer;
        gb.luchnik_attak_dist = 8;
        gb.strela = prefabs["strela"];
        gb.blood_fontain = prefabs["blood_fontain"];
        gb.goblin_parts = prefabs["goblin_parts"];
        gb.goblin_halfs = prefabs["goblin_halfs"];
        gb.molnia_dead = prefabs["molnia_dead"];
        gb.cold_dead = prefabs["cold_dead"];
        gb.hits = new[] { Clip("hit1"), Clip("hit2") };
        gb.deads = new[] { Clip("dead1"), Clip("dead2") };
        gb.goblin_flame = Clip("goblin flame");
        gb.goblin_small = Clip("goblin small");
        return Host.MakePrefab(go);
    }

    static void Prefabs()
    {
        prefabs = new Dictionary<string, GameObject>();
        // dust comes first because molnia_dead below reads it, and so does every Tupe call.
        prefabs["dust"] = Effect("dust", 1);
        foreach (string e in new[] { "splash", "goblin_parts", "goblin_halfs", "cold_dead" }) prefabs[e] = Effect(e, 2);
        GameObject spawn = Effect("inst_effect", 1);
        Add<rotator>(spawn).speed = new Vector3(0, 180, 0);
        prefabs["inst_effect"] = spawn;
        GameObject blood = Effect("blood_fontain", 2);
        Add<AudioSource>(blood);
        Add<sounds>(blood).clips = new[] { Clip("blood1"), Clip("blood2") };
        prefabs["blood_fontain"] = blood;
        GameObject molnia = Effect("molnia_dead", 1);
        time_destrucor td = molnia.GetComponent<time_destrucor>();
        td.molnia = true;
        td.dust = prefabs["dust"];
        prefabs["molnia_dead"] = molnia;
        GameObject boom = Host.MakePrefab(Obj("boom", null, Vector3.zero));
        Add<AudioSource>(boom).clip = Clip("boom", 1);
        Add<sound_destroyer>(boom);
        prefabs["boom"] = boom;

        GameObject bullet = Obj("ice_bullet", null, Vector3.zero);
        // Both projectiles use trigger colliders; the ice bullet is kinematic, while the arrow's
        // Rigidbody keeps its defaults.
        Solid(bullet, Box(Vector3.zero, Vector3.one * 0.3f), true);
        Add<Rigidbody>(bullet).isKinematic = true;
        Add<ice_bullet>(bullet).speed = 20;
        prefabs["ice_bullet"] = Host.MakePrefab(bullet);

        GameObject arrow = Obj("strela", null, Vector3.zero);
        Solid(arrow, Box(Vector3.zero, new Vector3(0.1f, 0.1f, 0.8f)), true);
        Add<Rigidbody>(arrow);
        Add<AudioSource>(arrow).clip = Clip("arrow hit");
        Add<strela>(arrow);
        prefabs["strela"] = Host.MakePrefab(arrow);
    }

    static void Gui(constructor c)
    {
        // One root tagged GUI. Panels built inactive show as [hidden] in Runner's tree output.
        GameObject gui = Ui("GUI", null);
        gui.tag = "GUI";
        Transform g = gui.transform;
        GameObject q = Ui("help_q", g, false, 8);
        Label("yes", q.transform, 9);
        Label("no", q.transform, 10);
        Add<Animator>(Ui("help_cursor", g, false));
        GameObject helps = Ui("helps", g);
        Label("scrool_help", helps.transform, 11, false);
        Label("build_help", helps.transform, 19, false);
        Label("destroy_help", helps.transform, 20, false);
        Label("recenter", g, 26, false);
        Ui("recenter_help", g, false, 22);
        Label("camera", g, 23);

        GameObject cg = Ui("constructor", g);
        cg.tag = "constructor";
        Add<click_tester>(cg);
        Add<Image>(Ui("obj_img", cg.transform));
        Label("build", cg.transform, 1);
        Add<helper>(Label("destroy", cg.transform, 2));
        Label("rotate", cg.transform, 7);
        Label("save", cg.transform, 4);
        Label("load", cg.transform, 5);
        Label("start", cg.transform, 6);
        Label("mes", cg.transform, 14, false);
        GameObject elements = Ui("elements", cg.transform);
        Add<ScrollRect>(elements);
        Ui("buttons", elements.transform);

        Ui("controls", g, false);
        GameObject save = Ui("save_gui", g, false);
        Add<InputField>(Ui("name", save.transform));
        GameObject load = Ui("load_gui", g, false);
        Ui("buttons", Ui("scroll", load.transform).transform);

        // Button templates have no parent; they become prefabs and are handed to the constructor.
        GameObject button = Ui("button", null);
        Add<Image>(Ui("Image", button.transform));
        Add<Text>(Ui("Text", button.transform));
        Add<ButtonPress>(button);
        c.button_example = Host.MakePrefab(button);

        GameObject lb = Ui("load_button", null);
        Add<Image>(Ui("Image", lb.transform));
        Add<Text>(Ui("Text", lb.transform));
        Add<load_button>(lb);
        c.load_button = Host.MakePrefab(lb);

        // The licence panel is its own root tagged gui_lic, not under GUI.
        GameObject lic = Ui("gui_lic", null);
        lic.tag = "gui_lic";
        GameObject mess = Ui("license_mess", lic.transform, false, 17);
        Label("buy", mess.transform, 18);
        Label("quit", mess.transform, 21);
    }

    public static void Build(string scene)
    {
        Prefabs();
        Parts();

        // The camera child sits at local z 10, turned 180 about y, so it looks along -z back at
        // the rig's origin.
        GameObject orbit = Obj("orbit_cam", null, Vector3.zero, "orbit_cam");
        orbit_camera oc = Add<orbit_camera>(orbit);
        oc.dist = new Vector3(0, 0, 10);
        oc.angle = new Vector3(-25, 210, 0);
        oc.speed_rot = 3;
        // The MainCamera tag is what Runner's ScreenPoint looks up.
        GameObject cam = Obj("camera", orbit.transform, new Vector3(0, 0, 10), "MainCamera");
        cam.transform.localRotation = Quaternion.Euler(0, 180, 0);
        Add<Camera>(cam);
        Add<AudioSource>(cam);
        Add<under_water>(cam);
        // The constructor lives on the camera and gets parts and previews in id order; Gui then
        // sets its two button prefabs.
        constructor c = Add<constructor>(cam);
        c.objs = parts.ToArray();
        c.objs_prewievs = previews.ToArray();
        c.start_sound = Clip("start", 1);
        Gui(c);

        GameObject help = Obj("help_obj", null, Vector3.zero, "help_obj");
        Add<Animator>(help);

        localise loc = Add<localise>(Obj("localize", null, Vector3.zero, "localize"));
        // English and Russian get copies, so changes through localise leave these tables alone;
        // the unit arrays are shared.
        loc.English = (string[])english.Clone();
        loc.Russian = (string[])russian.Clone();
        loc.English_units = english_units;
        loc.Russian_units = russian_units;

        // A kinematic 1x1x1 block tagged Player, with a joint on each of its six faces; the back
        // joint at z -0.5 is turned 180 to face -z.
        GameObject root = Obj("root", null, Vector3.zero, "Player");
        Solid(root, Box(Vector3.zero, Vector3.one));
        Rigidbody body = Add<Rigidbody>(root);
        body.isKinematic = true;
        body.mass = 10;
        Add<root_obj>(root);
        Add<root_body_fly>(root);
        Tupe(root, el_tupe.block);
        Joint(root.transform, new Vector3(0, 0, -0.5f), new Vector3(0, 180, 0));
        Joint(root.transform, new Vector3(-0.5f, 0, 0), new Vector3(0, -90, 0));
        Joint(root.transform, new Vector3(0, 0.5f, 0), new Vector3(-90, 0, 0));
        Joint(root.transform, new Vector3(0.5f, 0, 0), new Vector3(0, 90, 0));
        Joint(root.transform, new Vector3(0, 0, 0.5f), Vector3.zero);
        Joint(root.transform, new Vector3(0, -0.5f, 0), new Vector3(90, 0, 0));

        GameObject spawn = Obj("Respawn", null, Vector3.zero, "Respawn");
        EnemySpawn es = Add<EnemySpawn>(spawn);
        es.inst_effect = prefabs["inst_effect"];
        es.enemys = new[] { Enemy("goblin", false), Enemy("goblin_archer", true) };
        es.enemys_max = 3;
        // Four markers under Respawn at y -0.5, one far out at x 150.
        foreach (Vector3 p in new[] { new Vector3(0, -0.5f, -14), new Vector3(-12, -0.5f, 4), new Vector3(12, -0.5f, 6), new Vector3(150, -0.5f, 0) })
        {
            GameObject marker = Obj("marker", spawn.transform, p);
            Add<MeshFilter>(marker).mesh = Box(Vector3.zero, Vector3.one);
            Add<MeshRenderer>(marker);
        }

        // The water is an empty object tagged water at y -1; the mine sits below it at y -3.
        Obj("water", null, new Vector3(0, -1, 0), "water");
        GameObject mine = Obj("mine", null, new Vector3(0, -3, 8));
        Solid(mine, Box(Vector3.zero, Vector3.one));
        unwat_bomb ub = Add<unwat_bomb>(mine);
        ub.splash = prefabs["splash"];
        ub.sound = prefabs["boom"];

        Add<clock_light>(Obj("light", null, new Vector3(0, 10, 0)));
        GameObject mus = Obj("music", null, Vector3.zero);
        Add<AudioSource>(mus).volume = 0;
        Add<music>(mus);
        Add<analitics>(Obj("analitics", null, Vector3.zero));
    }
}
