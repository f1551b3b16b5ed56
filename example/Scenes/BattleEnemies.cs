// The battle's Spawner (EnemySpawner with its stages of spawn events, EnemyPool) and the enemy prefabs
// it pools: a plain alien (EnemyHealth, EnemyMovement, EnemyAttack), an EnemyHealthSimple alien, and a
// boss robot (RoboScript with isEnemy and isBot, RoboAI).
using System.Collections.Generic;
using UnityEngine;
using static Scenes;

namespace Example.Scenes
{
    public static class BattleEnemies
    {
        // The spawner and the quests' boss; the stages spawn aliens, then aliens with the boss.
        internal static EnemySpawner Spawner(out GameObject boss)
        {
            GameObject alien = Alien();
            GameObject simple = SimpleAlien();
            boss = Boss();
            GameObject root = Make("Spawner");
            EnemySpawner spawner = root.AddComponent<EnemySpawner>();
            spawner.ePool = root.AddComponent<EnemyPool>();
            spawner.ePool.enemyPoolItems = new List<EnemyPoolItem>
            {
                new EnemyPoolItem { prefab = alien, amount = 14 },
                new EnemyPoolItem { prefab = simple, amount = 1 },
                new EnemyPoolItem { prefab = boss, isBoss = true, amount = 1 }
            };
            spawner.min = new Vector3(-10, 0, -75);
            spawner.max = new Vector3(25, 0, -45);
            spawner.powerUpInterval = 15;
            spawner.spawnStages = new[]
            {
                Stage(root, "Stage1", Event(8, alien, 2), Event(8, alien, 2)),
                Stage(root, "Stage2", Event(10, alien, 12), Event(10, alien, 3)),
                Stage(root, "Stage3", Event(20, alien, 2, boss, 1))
            };
            return spawner;
        }

        static SpawnStage Stage(GameObject parent, string name, params SpawnEvent[] events)
        {
            SpawnStage stage = Make(name, parent).AddComponent<SpawnStage>();
            stage.spawnEvents = events;
            return stage;
        }

        // An event spawning (prefab, amount) pairs, given as prefab, amount, prefab, amount...
        static SpawnEvent Event(float expiredTime, params object[] spawns)
        {
            EnemySpawn[] list = new EnemySpawn[spawns.Length / 2];
            for (int i = 0; i < list.Length; i++)
                list[i] = new EnemySpawn { prefab = (GameObject)spawns[2 * i], amount = (int)spawns[2 * i + 1], custMatIdx = new int[0] };
            return new SpawnEvent { spawns = list, expiredTime = expiredTime };
        }

        // Children 0 model (drops and carried power-ups hang there) and 1 mesh; agent, animator,
        // collider and hit sound.
        static GameObject Enemy(string name)
        {
            GameObject root = Make(name);
            Make("model", root).transform.localPosition = new Vector3(0, 1, 0);
            Add<SkinnedMeshRenderer>("mesh", root);
            root.AddComponent<NavMeshAgent>().speed = 3f;
            root.AddComponent<Animator>();
            root.AddComponent<AudioSource>().clip = new AudioClip { name = "alien_hit" };
            CapsuleCollider body = root.AddComponent<CapsuleCollider>();
            body.center = new Vector3(0, 1, 0);
            return root;
        }

        static Material[] Skins(string name)
        {
            return new[] { new Material { name = name + "_green" }, new Material { name = name + "_red" } };
        }

        static GameObject Alien()
        {
            GameObject root = Enemy("Alien");
            EnemyHealth health = root.AddComponent<EnemyHealth>();
            health.startingHealth = 100;
            health.point = 10;
            health.size = EnemySize.sml;
            health.deathClip = new AudioClip { name = "alien_death" };
            health.renderer = root.transform.GetChild(1).GetComponent<SkinnedMeshRenderer>();
            health.materials = Skins("alien");
            health.meshes = new MeshRenderer[0];
            health.custMatIdx = new int[0];
            root.AddComponent<EnemyMovement>();
            EnemyAttack attack = root.AddComponent<EnemyAttack>();
            attack.attackDamage = 40;
            attack.attackRange = 3;
            attack.timeBetweenAttacks = 1.5f;
            return EngineHost.MakePrefab(root);
        }

        static GameObject SimpleAlien()
        {
            GameObject root = Enemy("AlienSimple");
            EnemyHealthSimple health = root.AddComponent<EnemyHealthSimple>();
            health.startingHealth = 60;
            health.point = 5;
            health.deathClip = new AudioClip { name = "alien_death" };
            health.materials = Skins("alienSimple");
            health.meshes = new[] { Add<MeshRenderer>("shell", root.transform.GetChild(0).gameObject) };
            health.custMatIdx = new int[0];
            return EngineHost.MakePrefab(root);
        }

        // Named "robots_..." so the boss marker shows the part after the underscore. It attacks with
        // its "attack" clip: the Moveset's boss move, a wide hit that stuns.
        static GameObject Boss()
        {
            RoboScript rs = Robots.Body("robots_Gorgon", null);
            rs.isEnemy = true;
            rs.isBot = true;
            rs.HP = 1500;
            rs.point = 500;
            rs.baseDamage = 150;
            rs.castDist = 2;
            rs.size = EnemySize.big;
            rs.specials = new SpecialMove[0];
            rs.GetComponent<NavMeshAgent>().speed = 2.5f;
            RoboAI ai = rs.gameObject.AddComponent<RoboAI>();
            ai.timeBetweenAtt = 2;
            Animator a = rs.GetComponent<Animator>();
            a.AddEvent("attack", 0f, "PrepareAttack", "boss1");
            a.AddEvent("attack", 0.4f, "HitEnemy");
            a.AddEvent("attack", 0.4f, "ShowEffect", 0);
            return EngineHost.MakePrefab(rs.gameObject);
        }
    }
}
