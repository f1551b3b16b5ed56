// The robots the menu's RoboList offers and the battle spawns, each a prefab (an asset, built once and
// kept): RoboScript with its stats, charge effects, projectiles and specials (heavy ray, charge shock,
// special cone), children 0 model, 1 skinned mesh, 2 shadow, the Bip001 bones RoboAnatomy finds with a
// pilot in the seat, and the animation events its clips fire. These prefabs may be made outside a
// scene build, so their roots stay inactive: the battle activates its copy, the pools theirs.
using UnityEngine;
using static Scenes;

namespace Example.Scenes
{
    public static class Robots
    {
        static Robot[] all;
        static GameObject[] fx;

        public static Robot[] All()
        {
            if (all != null)
                return all;
            string[] names = { "ROBO01", "ROBO02", "ROBO03" };
            string[] pilots = { "Tomat", "Mikha", "Pingy" };
            GameObject[] charges = { Effect("fxChargeNormal", 0.5f, false), Effect("fxChargeSpecial", 0.5f, false), Effect("fxChargeExplode", 0.5f, false) };
            all = new Robot[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                RoboScript rs = Body(names[i], pilots[i]);
                GameObject model = rs.transform.GetChild(0).gameObject;
                rs.HP = 1200 + 300 * i;
                rs.shield = 3 + i;
                rs.baseDamage = 60 + 10 * i;
                rs.heavyDamage = 100;
                rs.chargeDamage = 150;
                rs.specialDamage = 250;
                rs.defSpd = 1;
                rs.defAcl = 8;
                rs.materials = new[] { new Material { name = names[i] + "_skin0" }, new Material { name = names[i] + "_skin1" } };
                rs.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>().material = rs.materials[0];
                rs.chargeAOE = new[] { Add<ParticleSystem>("aoe1", model), Add<ParticleSystem>("aoe2", model), Add<ParticleSystem>("aoe3", model) };
                rs.normalCharge = charges[0];
                rs.specialCharge = charges[1];
                rs.explodeCharge = charges[2];
                rs.projectiles = new[] { new RoboProjectileType { id = 0, damage = 40 }, new RoboProjectileType { id = 1, damage = 120 } };
                rs.specials = Moves(rs.GetComponent<Animator>());
                rs.voices = new[] { new AudioClip { name = "voice_" + pilots[i] } };
                rs.stepClip = new AudioClip { name = "step" };
                rs.DDEffect = Make("DDEffect", model);
                rs.HasteEffect = Make("HasteEffect", model);
                rs.invulEffect = Make("invulEffect", model);

                all[i] = new Robot
                {
                    nama = names[i],
                    desc = names[i] + "_DESC",
                    roboScript = rs,
                    imgHiScore = new Sprite { name = "hiscore_" + names[i] },
                    imgMains = new[] { new Sprite { name = "main_" + names[i] } },
                    skins = new[] { new Sprite { name = "skin0_" + names[i] }, new Sprite { name = "skin1_" + names[i] } },
                    price = 1500 * i,
                    pilot = i,
                    skills = new Skill[3]
                };
                string[] skills = { "heavy", "charge", "special" };
                for (int s = 0; s < 3; s++)
                    all[i].skills[s] = new Skill { nama = names[i] + "_" + skills[s], desc = skills[s], icon = new Sprite { name = "skill_" + names[i] + "_" + skills[s] } };
                EngineHost.MakePrefab(rs.gameObject);
            }
            return all;
        }

        // The specials (heavy ray, charge shock, special cone) and the clips' events: attack (held, so it
        // plays again and again), heavy (upattack), charge (attack) and special attack, each naming its
        // move of the battle's Moveset. The battle's robots and the LAN game's share them.
        internal static SpecialMove[] Moves(Animator a)
        {
            if (fx == null)
                fx = new[] { Effect("fxRay", 1f, false), Effect("fxRayHit", 0.5f, false), Effect("fxShock", 1f, false), Effect("fxShockHit", 0.5f, false), Effect("fxCone", 1f, false), Effect("fxConeHit", 0.5f, false) };
            SpecialMove[] specials =
            {
                Special(SpecialMove.Type.heavy, SpecialMove.Form.ray, 150, new Vector3(12, 0, 3), fx[0], fx[1]),
                Special(SpecialMove.Type.charge, SpecialMove.Form.shock, 200, new Vector3(8, 0, 0), fx[2], fx[3]),
                Special(SpecialMove.Type.special, SpecialMove.Form.cone, 400, new Vector3(12, 0, 0), fx[4], fx[5])
            };
            specials[1].healPct = 10;
            a.AddEvent("isAttack", 0f, "PrepareAttack", "atk1");
            a.AddEvent("isAttack", 0.05f, "Step");
            a.AddEvent("isAttack", 0.1f, "SmallDash", 0.3f);
            a.AddEvent("isAttack", 0.2f, "HitEnemy");
            a.AddEvent("isAttack", 0.2f, "ShowEffect", 0);
            a.AddEvent("isAttack", 0.3f, "SetShootSource", (int)ShootSource.rHand);
            a.AddEvent("isAttack", 0.3f, "shoot", 0);
            a.AddEvent("isAttack", 0.5f, "enableRunning", 1);
            a.AddEvent("upattack", 0f, "PrepareAttack", "heavy");
            a.AddEvent("upattack", 0.2f, "HitEnemy");
            a.AddEvent("upattack", 0.2f, "ShowEffect", 0);
            a.AddEvent("upattack", 0.3f, "specialAttack");
            a.AddEvent("attack", 0f, "PrepareAttack", "charge");
            a.AddEvent("attack", 0.2f, "HitEnemy");
            a.AddEvent("attack", 0.3f, "specialAttack");
            a.AddEvent("attack", 0.4f, "shootDescend", 1);
            a.AddEvent("specialattack", 0f, "PrepareAttack", "special");
            a.AddEvent("specialattack", 0.1f, "Dash");
            a.AddEvent("specialattack", 0.2f, "HitEnemy");
            a.AddEvent("specialattack", 0.4f, "specialAttack");
            a.AddEvent("specialattack", 0.5f, "PlayVoice", 0);
            return specials;
        }

        // A robot's body, inactive: children 0 model, 1 skinned mesh, 2 shadow, then the Bip001 rig with
        // the hands' weapon points, the feet's effect points, the head's seat (a pilot with its
        // Animator, when one is named) and face effects; Animator, NavMeshAgent, AudioSource, BoxCollider.
        internal static RoboScript Body(string name, string pilot)
        {
            GameObject root = new GameObject(name);
            root.SetActive(false);
            Make("model", root);
            Add<SkinnedMeshRenderer>("mesh", root);
            Make("shadow", root);
            GameObject spine = Chain(root, "Bip001/Bip001 Pelvis/Bip001 Spine", new Vector3(0, 0.3f, 0));
            GameObject neck = Chain(spine, "Bip001 Neck", new Vector3(0, 0.6f, 0));
            GameObject head = Chain(neck, "Bip001 Head", new Vector3(0, 0.4f, 0));
            GameObject seat = Chain(head, "Player Seat", Vector3.zero);
            if (pilot != null)
                Make(pilot, seat).AddComponent<Animator>();
            Chain(head, "Face Effects", Vector3.zero);
            foreach (string s in new[] { "L", "R" })
            {
                Vector3 side = new Vector3(s == "L" ? -0.4f : 0.4f, 0, 0);
                Chain(neck, "Bip001 " + s + " Clavicle/Bip001 " + s + " UpperArm/Bip001 " + s + " Forearm/Bip001 " + s + " Hand/Weapon  " + s + " Hand", side);
                Chain(spine, "Bip001 " + s + " Thigh/Bip001 " + s + " Calf/Bip001 " + s + " Foot/Foot " + s + " Effect", new Vector3(side.x / 2, -0.3f, 0));
            }
            root.AddComponent<Animator>();
            root.AddComponent<NavMeshAgent>();
            root.AddComponent<AudioSource>();
            BoxCollider box = root.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 1, 0);
            box.size = new Vector3(2, 2, 2);
            return root.AddComponent<RoboScript>();
        }

        static GameObject Chain(GameObject parent, string path, Vector3 step)
        {
            foreach (string part in path.Split('/'))
            {
                parent = Make(part, parent);
                parent.transform.localPosition = step;
            }
            return parent;
        }

        // A pooled effect: a ParticleSystem of that duration and the ParticleObject that plays it and
        // gives it back to the ObjectPool.
        internal static GameObject Effect(string name, float duration, bool active)
        {
            GameObject go = new GameObject(name);
            go.SetActive(active);
            go.AddComponent<ParticleSystem>().duration = duration;
            go.AddComponent<ParticleObject>();
            return EngineHost.MakePrefab(go);
        }

        static SpecialMove Special(SpecialMove.Type tipe, SpecialMove.Form form, float damage, Vector3 area, GameObject fx, GameObject hitFx)
        {
            return new SpecialMove
            {
                tipe = tipe,
                specialForm = form,
                damage = damage,
                specialAreaSize = area,
                isFacingForward = true,
                coneDegree = 45,
                specialVFX = new VFX { part = roboAnatomy.body, effect = fx, lifetime = form == SpecialMove.Form.ray ? 0.8f : 0 },
                specialTargetVFX = new VFX { effect = hitFx }
            };
        }
    }
}
