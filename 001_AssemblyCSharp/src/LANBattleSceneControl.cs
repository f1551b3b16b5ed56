/*
 * Battle-scene controller for the networked match. It works through the local player that
 * LANGamePlayerControl stores in the static myPlayer, turning joystick input into a facing angle
 * and a forward move for that player's first child robot. It also swaps the low or normal
 * background picture sets, sets the three charge icons, starts and stops two charge sounds without
 * restarting them, and tints the lens filter on a hit. Robot commands need myPlayer to be set and
 * to already have the spawned robot parented under it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LANBattleSceneControl : MasterSceneControl {
    /// <summary>
    /// Static so any script can reach the local player; assigned by LANGamePlayerControl on its
    /// first Update when it is the local player, and null until then.
    /// </summary>
    public static LANGamePlayerControl myPlayer;
    public LANGamePlayerControl myPlayerObj;
    public GameObject myCamera;
    public Moveset moveset;

    public GameObject bg;
    public GameObject bgLow;
    public GameObject[] bgTomats;
    public GameObject[] bgTomatLows;
    public GameObject[] bgMikhas;
    public GameObject[] bgMikhaLows;
    public GameObject[] bgPingys;
    public GameObject[] bgPingyLows;

    public GameObject pnlChargeBar;

    public EnemyRoboIndicator bIndicator;
    public RectTransform indicatorPanel;

    public float timeRemaining = 300;

    int pilot = 0;

    public AudioSource asCharge;
    public AudioSource asCharge2;

    public BattleLensFilter lensFilter;
    // Use this for initialization
    void Start () {
        
    }
	
    public void SetChargeIcon(Sprite icon1, Sprite icon2, Sprite icon3)
    {
        // Children 1 to 3 of the panel receive the icons in order; child 0 is left untouched, and
        // each of those children must carry an Image.
        pnlChargeBar.transform.GetChild(1).GetComponent<Image>().sprite = icon1;
        pnlChargeBar.transform.GetChild(2).GetComponent<Image>().sprite = icon2;
        pnlChargeBar.transform.GetChild(3).GetComponent<Image>().sprite = icon3;
    }

	// Update is called once per frame
	void Update () {
        myPlayerObj = myPlayer;
	}

    public void MoveRobo(Vector2 axis)
    {
        // The robot is expected as the player's first child, spawned and parented by
        // LANGamePlayerControl; without it the input is dropped.
        if (myPlayer == null || myPlayer.transform.childCount==0)
        {
            Debug.Log("mental");
            return;
        }
        Debug.Log("masuk");
        float angle = 0;
        if (axis.y == 0)
        {
            if (axis.x > 0)
            {
                angle = 90;
            }
            else if (axis.x < 0)
            {
                angle = -90f;
            }
            else
            {
                // An axis of zero on both components stops the robot instead of turning it.
                StopRobo();
                return;
            }
        }
        else if (axis.x == 0)
        {
            if (axis.y > 0)
            {
                angle = 0;
            }
            else if (axis.y < 0)
            {
                angle = 180;
            }
        }
        else
        {
            // Angle is measured from +Z toward +X about the Y axis: axis (1,1) gives atan(1)=45,
            // while (1,-1) gives -45, and the 180 added for negative y turns it into 135, pointing
            // backward-right.
            angle = Mathf.Rad2Deg * Mathf.Atan(axis.x / axis.y);
            if (axis.y < 0)
            {
                angle += 180;
            }
        }
        myPlayer.transform.GetChild(0).eulerAngles = new Vector3(0, angle, 0);
        myPlayer.transform.GetChild(0).GetComponent<LANRoboScript>().MoveForward();
    }

    public void StopRobo()
    {
        if (myPlayer == null || myPlayer.transform.childCount == 0)
        {
            return;
        }
        myPlayer.transform.GetChild(0).GetComponent<LANRoboScript>().Stop();
    }
    
    public void ChangePhoto(int exp, bool isLow)
    {
        // pilot is set to 1 on entry, so the Mikha arrays are the set shown.
        pilot = 1;
        if (isLow)
        {
            bgLow.SetActive(true);
            bg.SetActive(false);
            GameObject[] arr = null;
            if (pilot == 0)
            {
                arr = bgTomatLows;
            }
            if (pilot == 1)
            {
                arr = bgMikhaLows;
            }
            if (pilot == 2)
            {
                arr = bgPingyLows;
            }
            // Shows only the entry at index exp and hides the rest; for a four-entry array exp 2
            // shows index 2, and an exp outside 0..Length-1 hides all of them.
            for (int i = 0; i < arr.Length; i++)
            {
                if (i == exp)
                {
                    arr[i].SetActive(true);
                }
                else
                {
                    arr[i].SetActive(false);
                }
            }
        }
        else
        {
            bg.SetActive(true);
            bgLow.SetActive(false);
            GameObject[] arr = null;
            if (pilot == 0)
            {
                arr = bgTomats;
            }
            if (pilot == 1)
            {
                arr = bgMikhas;
            }
            if (pilot == 2)
            {
                arr = bgPingys;
            }
            for (int i = 0; i < arr.Length; i++)
            {
                if (i == exp)
                {
                    arr[i].SetActive(true);
                }
                else
                {
                    arr[i].SetActive(false);
                }
            }
        }
    }

    public void ChargeAudio1()
    {
        // The isPlaying guard lets callers invoke this every frame without restarting the clip.
        if (!asCharge.isPlaying)
        {
            asCharge.Play();
        }
    }

    public void ChargeAudio2()
    {
        if (!asCharge2.isPlaying)
        {
            asCharge2.Play();
        }
    }

    public void StopChargeAudio()
    {
        if (asCharge.isPlaying)
        {
            asCharge.Stop();
        }
        if (asCharge2.isPlaying)
        {
            asCharge2.Stop();
        }
    }

    public void GetHit()
    {
        // Applies a red tint and then a black one at the same 156/255 alpha, with the second call
        // passing 1f as an extra argument.
        lensFilter.ChangeColor(new Color(180f / 255f, 0f / 255f, 0f / 255f, 156f / 255f));
        lensFilter.ChangeColor(new Color(0f / 255f, 0f / 255f, 0f / 255f, 156f / 255f), 1f);
    }
}
