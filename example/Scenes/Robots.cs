// The robots the menu's RoboList offers: one prefab each (an asset, made once and kept), with the
// spec the menu hands on (name, pilot, three skills with their icons).
using UnityEngine;
using static Scenes;

namespace Example.Scenes
{
    public static class Robots
    {
        static Robot[] all;

        public static Robot[] All()
        {
            if (all != null)
                return all;
            string[] names = { "ROBO01", "ROBO02", "ROBO03" };
            all = new Robot[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                GameObject prefab = Make(names[i]);
                Robot r = new Robot { nama = names[i], pilot = i, roboScript = prefab.AddComponent<RoboScript>() };
                r.skills = new Skill[3];
                for (int s = 0; s < 3; s++)
                    r.skills[s] = new Skill { nama = names[i] + "_skill" + s, icon = new Sprite { name = "skill_" + names[i] + "_" + s } };
                EngineHost.MakePrefab(prefab);
                all[i] = r;
            }
            return all;
        }
    }
}
