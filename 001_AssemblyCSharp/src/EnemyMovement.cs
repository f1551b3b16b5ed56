/*
 * Steers the enemy's NavMeshAgent each frame toward the robo object held by BattleSceneControl. It
 * reads EnemyHealth's isDead and isMundur flags and EnemyAttack's timer to choose between chasing,
 * facing the player during recoil, and standing still.
 */
using UnityEngine;

public class EnemyMovement : MonoBehaviour
{
    GameObject player;                   
    EnemyHealth enemyHealth;         
    UnityEngine.NavMeshAgent nav;               
    bool isPlayerDead;              

    
    void Awake ()
    {
		player = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>().roboObj;
        enemyHealth = GetComponent <EnemyHealth> ();
        nav = GetComponent <UnityEngine.NavMeshAgent> ();
    }
    
    
    void Update ()
    {

  		// If roboObj was null, it is looked up again each frame until it is found.
  		if (player == null) 
		{
			player = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>().roboObj;
			return;
		}

		if (player.GetComponent<RoboScript>().isDead || enemyHealth.isDead) 
		{
			// Only an enabled agent is touched, since Death disables it.
			if (nav.enabled) 
			{
				nav.ResetPath();
				nav.Stop();
			}
			return;
		}

		if (!enemyHealth.isDead && !enemyHealth.isMundur && GetComponent<EnemyAttack>().timer > 1.5f)
		{
			nav.Resume ();
			nav.SetDestination(player.transform.position);
		} 
		else if (!enemyHealth.isDead && enemyHealth.isMundur)
		{
			nav.Stop ();
			transform.LookAt(player.transform);
			// Only the yaw is kept, so the enemy stays upright while it faces the player.
			transform.eulerAngles = new Vector3(0,transform.eulerAngles.y,0);
		}
		else 
		{
			nav.Stop ();
		}
		
	}
}
