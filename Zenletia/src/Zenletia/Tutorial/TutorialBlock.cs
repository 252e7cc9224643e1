/*
 * A tutorial board block that forwards presses and releases to the TutorialManager under "UI Root"
 * and plays a flip animation before it shows a block image. Rolling hides the image and runs
 * PlayFlip through frames 1 to 9, which then shows the block with the given image.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Zenletia.Tutorial {
    public class TutorialBlock : MonoBehaviour {
    
    	public UISprite frame;
    	public UISprite image;

    	public int shape { get; set; }
    	public int x { get; set; }
    	public int y { get; set; }
    	public int z { get; set; }

        public Vector3 screenPosition { get; set; }

    	void OnPress(bool isDown) {
            if(isDown) {
                SoundManager.instance.PlaySound("se_block_input", false);
    		    GameObject.Find("UI Root/TutorialManager").GetComponent<TutorialManager>().OnPressBlock(gameObject);
    	    } else {
    		    GameObject.Find("UI Root/TutorialManager").GetComponent<TutorialManager>().OnReleaseBlock(gameObject);
    	    }
    	}

    	public void Show() {
    		frame.enabled = true;
    		image.enabled = true;
    	}

    	public void Hide() {
    		frame.enabled = false;
    		image.enabled = false;
    	}

    	private int ROLLING_START = 1;
    	private int ROLLING_MID = 5;
    	private int ROLLING_END = 9;

    	public void Rolling(int floor, int imageNum) {
    		// Unity cannot start a coroutine on an inactive object, so hidden blocks skip the
    		// flip.
    		if(!gameObject.activeSelf) {
    			return;
    		}

    		image.enabled = false;
    		StartCoroutine(PlayFlip(ROLLING_START, ROLLING_END, floor, imageNum));
    	}

    	private IEnumerator PlayFlip(int start, int end, int floor, int imageNum) {
    		// The floor argument is overridden, so every flip uses the "ef_rt01_0" frame names.
    		floor = 1;

    		string flipFileName = "ef_rt0" + floor + "_0";

    		frame.spriteName = flipFileName + start;
    		// A descending range is negated so the ascending loop, through Math.Abs, still runs
    		// from start down to end.
    		if(start > end) {
    			start =-start;
    			end =-end;
    		}

    		for(int i=start; i<= end; i++) {
    			int index = Math.Abs(i);
    			float rot;
    			float delay;
    			if(index == ROLLING_END) {
    				index = 10 - index;
    				rot = 0;
    				delay = 0;
    			} else if(index > ROLLING_MID) {
    				index = 10 - index;
    				rot = 180;
    				delay = 0.02f;
    			} else {
    				rot = 0;
    				delay = 0.02f;
    			}
    			frame.spriteName = flipFileName + index;
    			frame.transform.localRotation = Quaternion.Euler(0, rot, 0);
    			yield return new WaitForSeconds(delay);
    		}

    		if(Math.Abs(end) == ROLLING_START || Math.Abs(end) == ROLLING_END) {
    			Show();
    			image.spriteName = "oj_blockImage_" + imageNum;
    		}
    	}
    }
}
