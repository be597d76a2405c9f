/*
 * Reads keyboard keys and tk2d touch buttons each frame and forwards them to the level and player
 * singletons. Escape always steps the level state machine. Debug, the move toggle and player
 * controls are read only outside the ready and completed states, and player actions only while the
 * level plays and the player lives. Jump hold time accumulates while the button is held and is
 * reset on release.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {
	[Header("Touch")]
	public tk2dUIItem jumpBtn;
	public tk2dUIItem atkBtn;
	public tk2dUIItem untiBtn;
	public tk2dUIItem boxWeaponBtn;
	public tk2dUIItem boxSupportBtn;

	void Update () {
	
		if(LevelManager.Instance.isLevelReady()){
			if(Input.GetKeyDown(KeyCode.Escape)) {
				LevelManager.Instance.StateControl();
			}
		}else if(LevelManager.Instance.isLevelComplete()){
			if(Input.GetKeyDown(KeyCode.Escape)) {
				LevelManager.Instance.StateControl();
			}
		}else {
			//Pause
			if(Input.GetKeyDown(KeyCode.Escape)) {
				LevelManager.Instance.StateControl();
			}
			//Debug
			if(Input.GetKeyDown(KeyCode.P)) {
				LevelManager.Instance.StateDebug();
			}
			//SwitchMove
			if(Input.GetKeyDown(KeyCode.O)) {
				PlayerManager.Instance.moveEnable =PlayerManager.Instance.moveEnable? false:true;
			}

			if(LevelManager.Instance.isLevelPlay() && PlayerManager.Instance.isPlayerAlive()) {
				//Player Move
				if(Input.GetKey(KeyCode.Z)) {
					PlayerManager.Instance.MoveLeft();
				} 

				if(Input.GetKey(KeyCode.X)) {
					PlayerManager.Instance.MoveRight();
				} 		

				if(Input.GetKey(KeyCode.Q) || untiBtn.IsPressed) {
					PlayerManager.Instance.Unti();
				}
					
				//Player jump
				if(Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.A) || jumpBtn.IsPressed) {
					PlayerManager.Instance.Jump();
					PlayerManager.Instance.jumpPressTime +=Time.deltaTime;
				} 

				//Player attack
				if(Input.GetKeyDown(KeyCode.L) || atkBtn.IsPressed) {
					PlayerManager.Instance.Attack();
				}
						

				//Use Weapon
				if(Input.GetKeyDown(KeyCode.K) || boxWeaponBtn.IsPressed) {
					PlayerManager.Instance.UseWeaponBox();
				}
				
				//Use Support
				if(Input.GetKeyDown(KeyCode.S) || boxSupportBtn.IsPressed) {
					PlayerManager.Instance.UseSupportBox();
				}

			}

		}


		ResetTouch();
		
	}

	/// <summary>
	/// Subscribed and unsubscribed in pairs, so the handler is not left attached to the button
	/// while this component is disabled.
	/// </summary>
	void OnEnable() { 
		jumpBtn.OnUp+=JumpUp;
	}
	
	void OnDisable() { 
		jumpBtn.OnUp-=JumpUp;
	}

	void JumpUp() {
		PlayerManager.Instance.jumpPressTime =0;
	}
	

	private void ResetTouch() {
		if(Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.A) ) {
			PlayerManager.Instance.jumpPressTime =0;
		} 
	}
	
}
