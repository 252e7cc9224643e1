/*
 * Shows the objects one at a time, advancing every fourth fixed step.
 */
using UnityEngine;

public class SwitchBackground : MonoBehaviour {
	public GameObject[] objects;
	private int index = -1;
	private int frameCount = 0;
	
	private void Awake(){
		if(objects!=null){
			foreach(GameObject go in objects){
				go.SetActive(false);
			}
		}
	}
	
	private void FixedUpdate(){
		if(++frameCount<4)return;
		frameCount = 0;
		if((objects!=null)&&(objects.Length>0)){
			if(index>=0){
				objects[index].SetActive(false);
			}
			// From -1 the first pass shows element 0, then wraps after the last.
			index = ++index % objects.Length;
			objects[index].SetActive(true);
			
		}
	}
}
