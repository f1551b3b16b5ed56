// The menu scene "loadingMenu" (login and battle go back to it) and "special", a scene the menu's
// MasterSceneControl preloads beside it. A scene's root carries its name; child 0 holds the content.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

namespace Example.Scenes
{
    public static class MenuScene
    {
        public static void Register()
        {
            // Both builders are registered together, so "special" can be loaded beside the menu by
            // name.
            EngineHost.RegisterScene("loadingMenu", Build);
            EngineHost.RegisterScene("special", BuildSpecial);
        }

        static void Build()
        {
            GameObject menu = Make("Menu", Make("loadingMenu"));
            // MasterSceneControl goes on the content child, not on the root object named
            // "loadingMenu".
            menu.AddComponent<MasterSceneControl>();

            // The curtain covers the menu while it loads, and the loading sign shows.
            GameObject overlay = Make("CanvasOverlay");
            Image curtain = Add<Image>("curtain", overlay);
            curtain.color = Color.black;
            curtain.gameObject.AddComponent<NewGUIImageControl>();
            Add<Image>("loading", overlay).sprite = new Sprite { name = "loading" };

            GameObject main = Make("MainMenu", menu);
            MainMenuControl control = main.AddComponent<MainMenuControl>();
            main.AddComponent<AdManager>().tipe = 0;
            control.loadingScore = Make("loadingScore", main);
            control.pnlAlert = Make("pnlAlert", main);
            control.txtAlert = Label("txtAlert", control.pnlAlert);
            // txtAlert is made inside pnlAlert before the panel is hidden, so the alert text
            // starts hidden along with it.
            control.pnlAlert.SetActive(false);
            GameObject ach = Make("Achievements", menu);
            control.achivMgr = ach.AddComponent<AchievementManager>();
            // The AchievementList sits on the same object as its manager, and gets a new list
            // built by Achievements().
            control.achivMgr.achievementList = ach.AddComponent<AchievementList>();
            control.achivMgr.achievementList.list = Achievements();

            // A label for each of MainMenuLocalization's texts, named for its field.
            GameObject texts = Make("Localization", menu);
            MainMenuLocalization loc = texts.AddComponent<MainMenuLocalization>();
            // GetFields() with no flags returns every public field, static ones included. Each of
            // them must accept the Text that Label returns, or SetValue throws ArgumentException.
            foreach (FieldInfo f in typeof(MainMenuLocalization).GetFields())
                f.SetValue(loc, Label(f.Name, texts));

            // Each setting is a pair of buttons, each with its label as child 0.
            GameObject setting = Make("Setting", menu);
            BattleSetting bs = setting.AddComponent<BattleSetting>();
            foreach (FieldInfo f in typeof(BattleSetting).GetFields())
            {
                // Only fields declared exactly as Button get a button. Fields of any other type,
                // including subclasses of Button, stay unset.
                if (f.FieldType == typeof(Button))
                {
                    Button b = Add<Button>(f.Name, setting);
                    Label("Text", b.gameObject, f.Name);
                    f.SetValue(bs, b);
                }
            }

            // Child 0 is the credits panel; the foreground scrolls, logo and copyright inside it.
            GameObject credit = Make("Credit", menu);
            CreditControl cc = credit.AddComponent<CreditControl>();
            // pnlCredit is the first child made under Credit, so it is child 0. The foreground
            // hangs inside it rather than directly under Credit.
            cc.foreground = Make("foreground", Make("pnlCredit", credit));
            cc.foreground.AddComponent<RectTransform>();
            cc.foreground.AddComponent<CanvasGroup>();
            // Add returns the CanvasGroup component, so .gameObject is taken to store the object
            // itself in the GameObject field.
            cc.logoEnd = Add<CanvasGroup>("logoEnd", cc.foreground).gameObject;
            cc.copyRight = Add<CanvasGroup>("copyRight", cc.foreground).gameObject;

            // Button i picks robot i of the RoboList; the map list names the battle scenes.
            GameObject picker = Make("Picker", menu);
            picker.AddComponent<AudioSource>().clip = new AudioClip { name = "click" };
            PickerControl pc = picker.AddComponent<PickerControl>();
            // Robots.All caches its array after the first call, so both calls here see the same
            // three robots, and btnRobos gets one button per robot.
            picker.AddComponent<RoboList>().robos = Robots.All();
            pc.btnRobos = new Button[Robots.All().Length];
            for (int i = 0; i < pc.btnRobos.Length; i++)
                pc.btnRobos[i] = Add<Button>("btnRobo" + i, picker);
            // Only one map is listed: its display name is "Megaland" and the scene it names is
            // "megaland".
            picker.AddComponent<MapList>().mapList = new List<Map>
            {
                new Map { nama = "Megaland", scene = "megaland", gambar = new Sprite { name = "map_megaland" } }
            };

            PilotList pilots = Make("PilotList", menu).AddComponent<PilotList>();
            GameObject glasses = Accessory("glasses");
            GameObject helmet = Accessory("helmet");
            // Each accessory prefab is made once and shared: the same object is the one in accList
            // and the one handed to a pilot below.
            pilots.accList = new PilotAccList { pilotAccs = new List<PilotAcc> { new PilotAcc { code = "glasses", obj = glasses }, new PilotAcc { code = "helmet", obj = helmet } } };
            string[] names = { "Tomat", "Mikha", "Pingy" };
            pilots.pilots = new Pilot[names.Length];
            for (int i = 0; i < names.Length; i++)
                pilots.pilots[i] = NewPilot(names[i], pilots.gameObject, i == 1 ? glasses : null, i == 2 ? helmet : null);

            // A flag for each country LoginControl keeps, and for the rest ("global").
            GameObject flag = Make("Flag", menu);
            flag.AddComponent<Image>();
            // This gives 24 country codes plus "global", 25 flags in all. Sprite names follow
            // "flag_" + code, such as "flag_ID", which is the same name LoginControl's flag uses
            // but a separate Sprite object.
            string[] codes = "CA,ID,JP,KR,CN,TH,VN,PH,US,GB,DE,RU,ES,IT,NL,FR,NO,SE,TW,BR,AR,MY,SG,AU,global".Split(',');
            FlagSelector flags = flag.AddComponent<FlagSelector>();
            flags.flags = new FlagSelector.Flag[codes.Length];
            for (int i = 0; i < codes.Length; i++)
                flags.flags[i] = new FlagSelector.Flag { code = codes[i], sprite = new Sprite { name = "flag_" + codes[i] } };

            ComboList combos = Make("ComboList", menu).AddComponent<ComboList>();
            combos.combos = new Combo[3];
            for (int i = 0; i < 3; i++)
                combos.combos[i] = new Combo { id = "atk" + (i + 1), icon = new Sprite { name = "combo_atk" + (i + 1) } };
        }

        // The achievements, in the order of the player's progress; titles are localization keys.
        public static List<Achievement> Achievements()
        {
            // Every call builds a fresh list. For example, the first entry expands to three
            // details: "ACH_KILL_1" with goal 10, "ACH_KILL_2" with goal 50 and "ACH_KILL_3" with
            // goal 200.
            return new List<Achievement>
            {
                Ach(Achievement.AchievType.mob, "ACH_KILL_", 10, 50, 200),
                Ach(Achievement.AchievType.play, "ACH_PLAY_", 1, 10, 50),
                Ach(Achievement.AchievType.completion, "ACH_MAP_", 1, 5),
                Ach(Achievement.AchievType.ads, "ACH_ADS_", 1, 10),
                Ach(Achievement.AchievType.score, "ACH_SCORE_", 1000, 5000, 20000)
            };
        }

        static Achievement Ach(Achievement.AchievType type, string title, params int[] goals)
        {
            Achievement a = new Achievement { type = type, details = new List<Achievement.Detail>() };
            // There is one detail per goal, with a 1-based suffix on the title. Passing no goals
            // leaves details empty.
            for (int i = 0; i < goals.Length; i++)
                a.details.Add(new Achievement.Detail { title = title + (i + 1), goal = goals[i] });
            return a;
        }

        static GameObject Accessory(string name)
        {
            // The accessory is first made as a scene object, and whatever MakePrefab returns is
            // what the pilots and accList hold.
            return EngineHost.MakePrefab(Make(name));
        }

        // A pilot's model is a prefab: Animator, PilotControl with its head mesh, faces and the
        // accessories' anchor.
        static Pilot NewPilot(string name, GameObject parent, GameObject faceAcc, GameObject headAcc)
        {
            Pilot p = Make(name, parent).AddComponent<Pilot>();
            // The code is the name lowercased with the current culture, so "Tomat" becomes
            // "tomat".
            p.code = name.ToLower();
            p.nama = name;
            p.animBattle = new RuntimeAnimatorController { name = name + "_battle" };
            // animOther is the controller named for the win animation, as in "Tomat_win".
            p.animOther = new RuntimeAnimatorController { name = name + "_win" };
            p.animGarage = new RuntimeAnimatorController { name = name + "_garage" };
            p.faceAcc = faceAcc;
            p.headAcc = headAcc;
            // The model is made at the top level, not under the pilot's object, and its prefab is
            // stored on the pilot at the end.
            GameObject model = Make("pilot_" + name);
            model.AddComponent<Animator>();
            PilotControl face = model.AddComponent<PilotControl>();
            face.headMesh = Add<SkinnedMeshRenderer>("head", model);
            face.headMesh.material = new Material { name = "face_" + name };
            face.normal = new Texture { name = name + "_normal" };
            face.battle = new Texture { name = name + "_battle" };
            face.win = new Texture { name = name + "_win" };
            // accDummy is the model's anchor for accessories, made inside the model before it
            // becomes a prefab.
            face.accDummy = Make("accDummy", model);
            p.prefab = EngineHost.MakePrefab(model);
            return p;
        }

        static void BuildSpecial()
        {
            GameObject content = Make("Content", Make("special"));
            content.AddComponent<MasterSceneControl>();
            // Content starts inactive, so Unity holds off Awake and Start on its
            // MasterSceneControl until something activates it. The "special" root itself stays
            // active.
            content.SetActive(false);
        }
    }
}
