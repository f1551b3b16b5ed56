// The LAN battle scene "lanBattle" (the lobby's playScene): ControlScript with LANBattleSceneControl
// (pilot portraits, charge bar, charge sounds, hit-flash lens, the battle's Moveset), the camera and the stick;
// and the LAN robot prefabs (LANRoboScript driving, RoboScript switching itself off) in the RoboList that
// the lobby's player prefabs carry. Each game player spawns its robot when the lobby host starts.
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

namespace Example.Scenes
{
    public static class LanBattleScene
    {
        public static void Register()
        {
            EngineHost.RegisterScene("lanBattle", Build);
        }

        static void Build()
        {
            GameObject control = Make("ControlScript");
            LANBattleSceneControl battle = control.AddComponent<LANBattleSceneControl>();
            battle.asCharge = Sound("asCharge", control, "charge1");
            battle.asCharge2 = Sound("asCharge2", control, "charge2");
            battle.moveset = BattleScene.Moves(control);

            battle.myCamera = Add<Camera>("Main Camera").gameObject;

            GameObject canvas = Make("Canvas");
            battle.bg = Make("bg", canvas);
            battle.bgLow = Make("bgLow", canvas);
            battle.bgMikhas = Faces("mikha", battle.bg);
            battle.bgMikhaLows = Faces("mikhaLow", battle.bgLow);

            // The charge bar: child 0 holds the fill; children 1-3 are the tier icons that pop in.
            GameObject bar = Make("pnlChargeBar", canvas);
            Add<Image>("fill", Make("barBack", bar)).fillAmount = 0;
            for (int i = 1; i <= 3; i++)
            {
                GameObject tier = Add<Image>("tier" + i, bar).gameObject;
                tier.AddComponent<CanvasGroup>().alpha = 0;
                tier.AddComponent<NewGUICanvasGroupControl>();
                tier.AddComponent<NewGUITransformControl>();
            }
            bar.SetActive(false);
            battle.pnlChargeBar = bar;

            Image lens = Add<Image>("lensFilter", canvas);
            lens.color = new Color(0, 0, 0, 0);
            battle.lensFilter = lens.gameObject.AddComponent<BattleLensFilter>();

            Add<LanStick>("Stick", canvas).control = battle;
        }

        static GameObject[] Faces(string pilot, GameObject parent)
        {
            GameObject[] faces = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                faces[i] = Make(pilot + "_" + (BattlePhotoState)i, parent);
            }
            return faces;
        }

        static AudioSource Sound(string name, GameObject parent, string clip)
        {
            AudioSource source = Add<AudioSource>(name, parent);
            source.clip = new AudioClip { name = clip };
            return source;
        }

        // The RoboList of the LAN game: one prefab a robot, two skins each.
        public static RoboList MakeRoboList()
        {
            GameObject go = Make("LanRoboList");
            RoboList list = go.AddComponent<RoboList>();
            list.robos = new Robot[2];
            for (int code = 0; code < 2; code++)
            {
                list.robos[code] = new Robot
                {
                    nama = "robo" + code,
                    roboScript = MakeRobot(code),
                    skins = new[] { new Sprite { name = "robo" + code + "_skin0" }, new Sprite { name = "robo" + code + "_skin1" } },
                    skills = new Skill[0]
                };
            }
            EngineHost.MakePrefab(go);
            return list;
        }

        static RoboScript MakeRobot(int code)
        {
            // The single-player robots' body: children 1 skinned mesh and 2 shadow, the rig RoboAnatomy
            // reads, Animator, NavMeshAgent, AudioSource, BoxCollider. LANRoboScript drives the robot.
            // RoboScript switches itself off in its Start (no BattleSceneControl here); LANRoboScript
            // reads its defSpd, and as it gets the same messages, its PlayVoice plays the same voices.
            RoboScript single = Robots.Body("lanRobo" + code, null);
            GameObject robo = single.gameObject;
            robo.SetActive(true);
            robo.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material = new Material { name = "robo" + code + "_skin0" };
            single.defSpd = 3.5f;
            LANRoboScript lan = robo.AddComponent<LANRoboScript>();
            lan.HP = 2000;
            lan.shield = 2;
            lan.chargeAOE = new ParticleSystem[3];
            for (int i = 0; i < 3; i++)
            {
                lan.chargeAOE[i] = Add<ParticleSystem>("chargeAura" + (i + 1), robo);
            }
            lan.voices = single.voices = new[] { new AudioClip { name = "voice_attack" }, new AudioClip { name = "voice_charged" } };

            // The battle robots' specials and clip events (moves of ControlScript's Moveset), and the LAN
            // clips' voices for the held attack and the charge's releases. The events reach the switched-off
            // RoboScript too, whose handlers that need the single-player battle throw (logged, left as written).
            Animator animator = robo.GetComponent<Animator>();
            lan.specials = Robots.Moves(animator);
            animator.AddEvent("isAttack", 0.05f, "PlayVoice", 0);
            animator.AddEvent("upattack", 0.05f, "PlayVoice", 1);
            animator.AddEvent("attack", 0.05f, "PlayVoice", 1);
            animator.AddEvent("specialattack", 0.05f, "PlayVoice", 1);
            EngineHost.MakePrefab(robo);
            return single;
        }
    }

    // Stand-in for the LAN battle's on-screen stick (an asset that is not here): a touch that begins
    // on the left half of the screen sets its centre; moving it sends the offset to MoveRobo, and
    // lifting it calls StopRobo.
    public class LanStick : MonoBehaviour
    {
        public LANBattleSceneControl control;
        Vector2 centre;
        int finger = -1;

        void Update()
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (finger < 0 && touch.phase == TouchPhase.Began && touch.position.x < Screen.width / 2)
                {
                    finger = touch.fingerId;
                    centre = touch.position;
                }
                else if (touch.fingerId == finger && touch.phase == TouchPhase.Moved)
                {
                    control.MoveRobo(touch.position - centre);
                }
                else if (touch.fingerId == finger && touch.phase == TouchPhase.Ended)
                {
                    finger = -1;
                    control.StopRobo();
                }
            }
        }
    }
}
