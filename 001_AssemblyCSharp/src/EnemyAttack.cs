using UnityEngine;

/// <summary>
/// An enemy within attackRange of the robot hits it once timer passes timeBetweenAttacks, then
/// starts timing again. EnemyMovement chases only while timer is past 1.5.
/// </summary>
public class EnemyAttack : MonoBehaviour
{
    public float timeBetweenAttacks = 1f;
    public float attackRange = 3f;
    public int attackDamage = 50;
    public float timer;

    GameObject player;
    EnemyHealth enemyHealth;

    void Awake()
    {
        player = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>().roboObj;
        enemyHealth = GetComponent<EnemyHealth>();
    }

    void Update()
    {
        timer += Time.deltaTime;

        // The robot may not exist yet; the lookup is retried every frame until it does.
        if (player == null)
        {
            player = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>().roboObj;
            return;
        }

        if (enemyHealth.isDead || player.GetComponent<RoboScript>().isDead)
        {
            return;
        }

        // Code -1 is a light hit, as a minion's projectile gives.
        if (timer > timeBetweenAttacks && Vector3.Distance(transform.position, player.transform.position) <= attackRange)
        {
            timer = 0f;
            player.GetComponent<RoboScript>().Flinched(transform.position, -1, Vector2.zero, attackDamage);
        }
    }
}
