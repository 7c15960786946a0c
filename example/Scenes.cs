// The host's part of Unity: builds the scenes Title, Test_2 and Test in code from the names the
// scripts look up. Art is a blank placeholder: a cube is an object with a MeshRenderer, a clip a name.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Host.Load looks the builder up by these names, and any other name throws there.
    /// </summary>
    public static void Register()
    {
        Host.Scene("Title", Title);
        Host.Scene("Test_2", Test_2);
        Host.Scene("Test", Test);
    }

    /// <summary>
    /// The parent is set before the position, so x, y and z are a world position: under a craft at
    /// the origin, utu ends up at world z 1.5 and then moves with the craft.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    static Text Text(string name, GameObject parent = null, string text = "")
    {
        var t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// With body false the cube gets no Rigidbody, so velocity never moves it and it collides only
    /// with cubes that have one.
    /// </summary>
    static GameObject Cube(string name, float x = 0, float y = 0, float z = 0, bool body = true)
    {
        var g = Obj(name, null, x, y, z);
        g.AddComponent<MeshRenderer>();
        g.AddComponent<BoxCollider>();
        if (body) g.AddComponent<Rigidbody>();
        return g;
    }

    /// <summary>The four craft, as prefabs: a cube with a muzzle utu ahead of its nose and a blank model.</summary>
    static GameObject[] Crafts() => Enumerable.Range(1, 4).Select(i =>
    {
        var c = Cube("Kitai" + i);
        Obj("utu", c, 0, 0, 1.5f);
        Obj("model" + i, c);
        // Host.Prefab takes the craft and its children out of the scene list, so they get no
        // frames until Instantiate copies them; each call builds a new set of four.
        return Host.Prefab(c);
    }).ToArray();

    static void Title()
    {
        // The scripts' fields are filled here, in place of the inspector, before any Start runs,
        // since Start waits for the first Host.Frame.
        var g = Obj("System").AddComponent<GameSrat_System>();
        g.syokihyouzi = Text("syokihyouzi", null, "スペースを押してください").gameObject;
        g.IPINg = Obj("IPINg");
        g.IP = Text("IP", g.IPINg);
        g.NameINg = Obj("NameINg");
        g.Name = Text("Name", g.NameINg);
        g.kitaiINg = Obj("kitaiINg");
        var m = g.kitaiINg.AddComponent<Modelselct>();
        m.model = Crafts();
        m.setumeiwaku = Obj("setumeiwaku", g.kitaiINg);
        string[] bun = { "攻撃", "防御", "速さ" };
        for (int i = 1; i <= 3; i++)
        {
            // Gage1 to Gage3 each get three marks, i1 to i3, and a label text; hyouziText takes
            // the words of bun in order.
            var gage = Obj("Gage" + i, m.setumeiwaku).AddComponent<Gage>();
            gage.i1 = Obj("i1", gage.gameObject);
            gage.i2 = Obj("i2", gage.gameObject);
            gage.i3 = Obj("i3", gage.gameObject);
            gage.bun = Text("bun", gage.gameObject);
            gage.hyouziText = bun[i - 1];
        }
        g.roomhyouzi = Obj("roomhyouzi");
        // The four room rows and the eight player slots can be reached from commands by paths such
        // as roomhyouzi/Viewport/Content/2/Text.
        var content = Obj("Content", Obj("Viewport", g.roomhyouzi));
        for (int i = 1; i <= 4; i++) Text("Text", Obj(i.ToString(), content));
        var heya = Obj("Playerhyouzi");
        for (int i = 1; i <= 8; i++) Text("Text", Obj(i.ToString(), heya));
        Text("Text", Obj("masterBottun", heya), "スタート");
        g.Stageselect = Text("Stageselect", null, "ステージ 1 2 3 4").gameObject;
        g.SystemText = Text("SystemText");
        g.SystemText2 = Text("SystemText2");
        g.Starg_Img = Obj("Starg_Img");
        g.Starg_Img.AddComponent<Animator>();
        g.BGM = new AudioClip { name = "TitleBGM" };
    }

    static void Test_2()
    {
        var g = Obj("System").AddComponent<Game_System>();
        g.kitai = Crafts();
        // Eight spawn points, syutugen1 to syutugen8, at x = 5, 10, up to 40.
        g.syutugen = Enumerable.Range(1, 8).Select(i => Obj("syutugen" + i, null, 5 * i, 0, 0)).ToArray();
        Text("Text");
        var a = Obj("AudioSy");
        a.AddComponent<AudioSource>();
        var sy = a.AddComponent<AudioSy>();
        sy.Loop = true;
        sy.Starg1 = new AudioClip { name = "Stage1" };
        sy.Starg2 = new AudioClip { name = "Stage2" };
        sy.Starg3 = new AudioClip { name = "Stage3" };
        sy.Starg4 = new AudioClip { name = "Stage4" };
        var t = Cube("Tama");
        t.AddComponent<tama>();
        // The bullet cube becomes a prefab stored as the resource Tama.
        Host.Resource("Tama", Host.Prefab(t));
    }

    static void Test()
    {
        var db = new ItemDataBase { name = "ItemDataBase" };
        // Items.txt sits beside the program, with a name and an information text on each line,
        // split by a tab; a line with no tab throws on f[1].
        var lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Items.txt"));
        for (int i = 0; i < lines.Length; i++)
        {
            var f = lines[i].Split('\t');
            var item = new Item { name = f[0] };
            // Host.Set reaches non-public fields by reflection.
            Host.Set(item, "itemID", i);
            // itemType is the line's index cast to the enum, so the order of the lines decides
            // each item's type.
            Host.Set(item, "itemType", (Item.ItemType)i);
            Host.Set(item, "itemName", f[0]);
            Host.Set(item, "information", f[1]);
            db.GetItemLists().Add(item);
        }
        Host.Set(Cube("Player_controller", -10, 0.5f, 0).AddComponent<Player_controller>(), "itemDataBase", db);
        // The three pickups stand at z 3, 6 and 9 and have no Rigidbody, so they collide only with
        // a cube that has one.
        for (int i = 1; i <= 3; i++) Host.Set(Cube("GetItem" + i, -10, 0.5f, 3 * i, false).AddComponent<GetItem>(), "itemDataBase", db);
        Host.Set(Obj("ItemManager").AddComponent<ItemManager>(), "itemDataBase", db);
        Cube("otamesiPlayer", 5, 0.5f, 0).AddComponent<otamesiPlayer>();
        Cube("DamageTest", 8, 0.5f, 0, false).AddComponent<DamageTest>();
        var auto = Obj("AutoMove", null, 20, 0, 10);
        // AutoMove has a MeshRenderer but no collider, so screen lists its place and rotation
        // while it never collides.
        auto.AddComponent<MeshRenderer>();
        auto.AddComponent<AutoMove>();
        var s = Obj("Scote").AddComponent<Scote>();
        s.sl = Obj("Slider", s.gameObject).AddComponent<Slider>();
        s.te = Text("Bairitu", s.gameObject);
        s.te2 = Text("Score", s.gameObject);
        var u = Obj("UISy").AddComponent<UISy>();
        u.im = Obj("Image", u.gameObject).AddComponent<Image>();
    }
}
