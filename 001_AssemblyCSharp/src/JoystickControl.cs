/*
 * Turns player input into a direction angle in degrees and passes it to the battle controller's
 * JoystickUpdate, where true as the second argument means no direction. Controller setting 0 uses
 * a floating stick: on touch devices Update places it where a touch begins on the left half. With
 * isMouse set, UI events calling ShowJoystick, DragJoystick and HideJoystick drive it instead.
 * Other settings show a fixed d-pad, read while DPadDown and DPadUp mark it held.
 */
using UnityEngine;
using UnityEngine.UI;

public class JoystickControl : MonoBehaviour {

	public BattleSceneControl battleControl;

	public GameObject dPad;

	public GameObject joystickObject;
	public GameObject joystickButton;
	public bool isMouse=true;

	/// <summary>
	/// Largest distance the knob moves from the stick center, in the units of touch positions.
	/// </summary>
	public float radius=20;

	int touchIdx=-1;

	/// <summary>
	/// Screen position where the stick was placed; knob offsets and angles are measured from it.
	/// </summary>
	Vector2 joystickCenter;

	Touch joyTouch;

	public Text txtDebug;

	bool isTouch;
	/// <summary>
	/// Finger that placed the stick in Update; moves by other fingers are ignored.
	/// </summary>
	int fingerID;

	bool isDpadDown;

	// Use this for initialization
	void Start () {
		joystickObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		// No input is read while the robot is dead, so the last JoystickUpdate stands.
		if(battleControl.roboObj.GetComponent<RoboScript>().isDead)return;

		if(BattleSetting.current.controller==0)//Joystick
		{
			dPad.gameObject.SetActive(false);

			if(isMouse){
			}else{
				if(Input.touchCount>0){
					Debug.Log ("masuk "+Input.touchCount);
					// Only a touch that begins on the left half places a new stick.
					if(!isTouch){
						for(int i=0;i<Input.touchCount;i++){
							if(Input.GetTouch(i).phase==TouchPhase.Began){
								if(Input.GetTouch(i).position.x<Screen.width/2){
									touchIdx=i;
									joystickObject.SetActive(true);
									isTouch=true;
									joyTouch=Input.GetTouch(i);
									fingerID=joyTouch.fingerId;
									joystickObject.transform.position=joyTouch.position;
									joystickCenter=joyTouch.position;
									break;
								}
							}
						}
					}else{
						bool gabisa=false;
						// Takes the first moving or resting touch on the left half. If it belongs
						// to another finger, the frame is skipped and the last angle stands; with
						// none, the stick is released as when no touches are left.
						for(int i=0;i<Input.touchCount;i++){
							if(Input.GetTouch(i).phase==TouchPhase.Moved || Input.GetTouch(i).phase==TouchPhase.Stationary){
								if(Input.GetTouch(i).position.x<Screen.width/2){
									joyTouch=Input.GetTouch(i);
									gabisa=true;
									break;
								}
							}
						}
						if(!gabisa){
							battleControl.JoystickUpdate(0,true);
							isTouch=false;
							joystickObject.SetActive(false);
							joystickButton.transform.position=joystickCenter;
							touchIdx=-1;
							return;
						}
						
						Vector2 distance=new Vector2(0,0);
						if(fingerID!=joyTouch.fingerId){
							return;
						}
						distance=joyTouch.position-joystickCenter;
						// An offset longer than radius is scaled back onto the circle, keeping its
						// direction: with radius 20, an offset (30,40) of length 50 is divided by
						// 2.5 to (12,16).
						if(distance.magnitude>radius){
							float m=distance.magnitude/radius;
							distance.x/=m;
							distance.y/=m;
						}
						
						
						
						
						
						joystickButton.transform.position=joystickCenter+ distance; 
						
						float xx=0;
						
						// The angle is 0 for up and grows clockwise, from -90 up to 270: offset
						// (10,-10) gives atan(-1) = -45, plus 180 for a downward y, so 135, down
						// and right.
						if(distance.y==0){
							if(distance.x>0)xx=90;
							else if(distance.x<0)xx=-90;
							else {
								battleControl.JoystickUpdate(0,true);
								return;
							}
						}else if (distance.x==0){
							if(distance.y>0)xx=0;
							else if(distance.y<0)xx=180;
						}else{
							xx=Mathf.Rad2Deg * (Mathf.Atan(distance.x/distance.y));
							if(distance.y<0)xx=xx+180;
						}
						
						battleControl.JoystickUpdate(xx,false);
					}
					
				}else{
					// Release is reported only if a stick was held.
					if(isTouch)
						battleControl.JoystickUpdate(0,true);
					isTouch=false;
					joystickObject.SetActive(false);
					joystickButton.transform.position=joystickCenter;
					touchIdx=-1;
				}
			}
		}else{
			dPad.gameObject.SetActive(true);
			if(isDpadDown){
				Vector2 retVal=Vector2.zero;
				if(isMouse==false){
					// Takes the last unfinished touch on the left half, falling back to index 0
					// when none qualifies.
					int idx=0;
					for(int i=0;i<Input.touchCount;i++){
						if(Input.GetTouch(i).phase!=TouchPhase.Ended)
							if(Input.GetTouch(i).phase!=TouchPhase.Canceled)
								if(Input.GetTouch(i).position.x<Screen.width/2){
									idx=i;
								}
						
					}
					
					joyTouch=Input.GetTouch(idx);
					
					
					RectTransformUtility.ScreenPointToLocalPointInRectangle(dPad.GetComponent<RectTransform>(),joyTouch.position,battleControl.myCamera.GetComponent<Camera>(), out retVal);
				}
				else
					RectTransformUtility.ScreenPointToLocalPointInRectangle(dPad.GetComponent<RectTransform>(),Input.mousePosition,battleControl.myCamera.GetComponent<Camera>(), out retVal);
				
				
				// Subtracting half the size gives the offset from the d-pad center only when the
				// rect's pivot sits at its lower-left corner.
				Vector2 distance=new Vector2(retVal.x-dPad.GetComponent<RectTransform>().sizeDelta.x/2,retVal.y-dPad.GetComponent<RectTransform>().sizeDelta.y/2);
				
				float xx=0;
				
				if(distance.y==0){
					if(distance.x>0)xx=90;
					else if(distance.x<0)xx=-90;
					else{
						battleControl.JoystickUpdate(0,true);
						return;
					}
					
				}else if (distance.x==0){
					if(distance.y>0)xx=0;
					else if(distance.y<0)xx=180;
				}else{
					xx=Mathf.Rad2Deg * (Mathf.Atan(distance.x/distance.y));
					if(distance.y<0)xx=xx+180;
				}
				
				
				battleControl.JoystickUpdate(xx,false);
			}else{
				// While the d-pad is not held, no direction is sent every frame.
				battleControl.JoystickUpdate(0,true);
			}
		}
		
	}

	/// <summary>
	/// In mouse mode a press sets the center at the cursor; otherwise the first touch beginning on
	/// the left half is captured with isTouch, so that DragJoystick and HideJoystick follow its
	/// finger.
	/// </summary>
	public void ShowJoystick(){
		if(BattleSetting.current.controller==1)return;
		if(isMouse)
		{
			joystickObject.SetActive(true);
			if(Input.GetMouseButtonDown(0)){
				joystickObject.transform.position=Input.mousePosition;
				joystickCenter=joystickObject.transform.position;		
			}else if(!isTouch){
				for(int i=0;i<Input.touchCount;i++){
					if(Input.GetTouch(i).phase==TouchPhase.Began){
						if(Input.GetTouch(i).position.x<Screen.width/2){
							txtDebug.text="MASOOOK";
							isTouch=true;
							joyTouch=Input.GetTouch(i);
							
							joystickObject.transform.position=joyTouch.position;
							joystickCenter=joyTouch.position;
							break;
						}
					}
				}
				
			}
		}
	}

	/// <summary>
	/// Hides the stick, recenters the knob and sends no direction.
	/// </summary>
	public void HideJoystick(){
		if(BattleSetting.current.controller==1)return;
		if(isMouse)
		{
			// A captured touch keeps the stick while its finger is still down.
			if(isTouch)
				for(int i=0;i<Input.touchCount;i++)
					if(Input.GetTouch(i).fingerId==joyTouch.fingerId && Input.GetTouch(i).phase!=TouchPhase.Ended && Input.GetTouch(i).phase!=TouchPhase.Canceled)
						return;
			isTouch=false;
			joystickObject.SetActive(false);
			joystickButton.transform.position=joystickCenter;
			battleControl.JoystickUpdate(0,true);
			touchIdx=-1;
		}
	}

	public void DragJoystick(){
		if(BattleSetting.current.controller==1)return;
		if(isMouse)
		{
			Vector2 distance=new Vector2(0,0);
			
			// The stick follows the mouse unless ShowJoystick captured a touch, whose finger it
			// follows then.
			if(isTouch==false)
				distance=new Vector2(Input.mousePosition.x,Input.mousePosition.y)-joystickCenter;
			else{
				// The captured touch is refreshed by finger id; if that finger is gone, its last
				// position stands.
				for(int i=0;i<Input.touchCount;i++)
					if(Input.GetTouch(i).fingerId==joyTouch.fingerId)
						joyTouch=Input.GetTouch(i);
				distance=joyTouch.position-joystickCenter;
			}
			
			if(distance.magnitude>radius){
				float m=distance.magnitude/radius;
				distance.x/=m;
				distance.y/=m;
			}
			
		
			
			
			
			joystickButton.transform.position=joystickCenter+ distance; 
			
			float xx=0;
			
			if(distance.y==0){
				if(distance.x>0)xx=90;
				else if(distance.x<0)xx=-90;
				else {
					battleControl.JoystickUpdate(0,true);
					return;
				}
			}else if (distance.x==0){
				if(distance.y>0)xx=0;
				else if(distance.y<0)xx=180;
			}else{
				xx=Mathf.Rad2Deg * (Mathf.Atan(distance.x/distance.y));
				if(distance.y<0)xx=xx+180;
			}
			
			battleControl.JoystickUpdate(xx,false);
		}
	}

	/// <summary>
	/// Only sets the flag that Update reads each frame.
	/// </summary>
	public void DPadDown(){
		isDpadDown = true;
	}

	public void DPadUp(){
		isDpadDown = false;
	}
}
