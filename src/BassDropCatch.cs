/*
 * Reacts to the falling object entering this trigger, which is a catch. It hides a renderer and
 * plays a short effect that widens an object. On the server it waits half a second and then
 * respawns and scores in whichever of bassDrop or flappyRiffs is assigned.
 */
using UnityEngine;
using System.Collections;

public class BassDropCatch : MonoBehaviour {

	public BassDrop bassDrop;
	public FlappyRiffs flappyRiffs;

	private bool IsServer;
	public MeshRenderer object1;
	public GameObject object2;

	void Awake (){
		if (Network.isServer) IsServer = true;		
	}

	public virtual void OnTriggerStay (Collider other){
		// Keeps the renderer hidden for as long as the overlap lasts.
		object1.enabled = false;
	}

	public virtual IEnumerator OnTriggerEnter (Collider other){
		
		object1.enabled = false;

		// The width grows by 0.5 every 0.03 s; from 0 it reaches 5 after ten calls. It is then
		// reset to 0 and every invoke on this behaviour is cancelled.
		InvokeRepeating("activateEffect",0.03f, 0.03f);

		if (IsServer){
			yield return new WaitForSeconds(0.5f);
			if (bassDrop){
				bassDrop.spawn();
		        bassDrop.scoreUp();
			}
			if (flappyRiffs){
				flappyRiffs.spawn();
				flappyRiffs.scoreUp();
			}
		}
	}

	public virtual void activateEffect (){
		if (object2.transform.localScale.x < 5){
			object2.transform.localScale += new Vector3(0.5f, 0 ,0);
		}
		if (object2.transform.localScale.x >= 5){
			object2.transform.localScale = new Vector3(0, object2.transform.localScale.y, object2.transform.localScale.z);
			CancelInvoke();
		}
	}

}
