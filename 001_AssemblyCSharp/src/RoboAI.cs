/*
 * Moves an enemy robot toward the player through a NavMeshAgent and attacks, with a cooldown, when
 * within three times its cast distance.
 */
using UnityEngine;

public class RoboAI : MonoBehaviour {

	private GameObject target;
	private NavMeshAgent nma;
    private RoboScript roboScript;
    public bool isDash;
    float attTime;
    float dashTime;
    public float timeBetweenAtt=1;
    public float attDur = 1;
	// Use this for initialization
	void Start () {
		target = GameObject.Find("ControlScript").GetComponent<BattleSceneControl>().roboObj;
		nma = gameObject.GetComponent<NavMeshAgent>();
        roboScript = gameObject.GetComponent<RoboScript>();
    }
	
	// Update is called once per frame
	void Update () {
        isDash = roboScript.isDash;
        // While dashing, dashTime keeps being refreshed, so the AI does nothing until 0.3 seconds
        // after the dash ends.
        if (isDash)
            dashTime = Time.time;
        if (isDash || Time.time - dashTime < 0.3f)
            return;
		if(target != null && roboScript.isDead == false)
        {
            bool isAtt = false;
			if(Vector3.Distance(transform.position, target.transform.position) < (roboScript.castDist*3) && Time.time - attTime > timeBetweenAtt)
            {
                attTime = Time.time;
                transform.LookAt(target.transform);
                nma.velocity = Vector3.zero;
                nma.SetDestination(transform.position);
                roboScript.Attack();
                isAtt = true;
            }
            // The agent is held still for attDur after each attack. With both values at their
            // default of 1 and the player still in range, the robot attacks again as soon as the
            // hold ends and so never walks.
            if (Time.time - attTime < attDur)
                nma.velocity = Vector3.zero;
            if(isDash == false && Time.time - dashTime < 0.3f)
                nma.velocity = Vector3.zero;
            if(isAtt==false && isDash == false && Time.time - dashTime > 0.3f)
			    nma.SetDestination(target.transform.position);
			// Moving slows the animator to half speed; standing restores normal speed.
			if(nma.velocity.magnitude > 0)
			{
				roboScript.MoveForward();
				GetComponent<Animator>().speed = 0.5f;
			}
			else{
				roboScript.Stop();
				GetComponent<Animator>().speed = 1;
			}
		}
	}
}
