/*
 * Plays a walking effect with two copies of the dungeon background that swap roles on each step:
 * one zooms from 1x to 1.5x above the other and plays its alpha animation, while the other grows
 * from 0.85x to 1x beneath it. Awake builds both through NewBG and sets up a ping-pong bob of the
 * whole group. PlayWalkEffect runs one step; when the first background's scale tween ends,
 * OnFinishedStep notifies the receiver set by AddEvent, and FinishStep stops the motion and
 * recenters the group.
 */
using UnityEngine;
using System.Collections.Generic;

public class NCRWalkEffect : MonoBehaviour {
	public GameObject grp_bg_parent;
	public GameObject prefab_current_bg;
	private List<ObjectBG> bg_list = new List<ObjectBG>();
	
	public GameObject receiver;
	public string receive_func;
	private TweenPosition twn_pos;
	
	/// <summary>
	/// Wraps one background sprite with added panel-alpha, scale tween and animation components;
	/// steps 0 and 1 are the two roles it alternates between.
	/// </summary>
	private class ObjectBG {
		private UIPanelAlpha pnl_alpha;
		public TweenScale twn_scale;
		private Animation ani_this;

		private GameObject go_this;
		private UISprite spr_bg;

		private int step = 0;
	
		public ObjectBG (GameObject new_bg, string name_spr) {
			go_this = new_bg;
			pnl_alpha = go_this.AddComponent<UIPanelAlpha>();
			twn_scale = go_this.AddComponent<TweenScale>();
			ani_this = go_this.AddComponent<Animation>();
			spr_bg = go_this.GetComponent<UISprite>();
			
			twn_scale.duration = 0.9f;
			
			go_this.transform.localScale = new Vector3(962, 1280, 1);
			
			AnimationClip _clip = Resources.Load("Animations/BGAlphaAnimation0") as AnimationClip;
			ani_this.AddClip(_clip, "BGAlphaAnimation0");
			Stop();
		}
		
		/// <summary>
		/// Steps above 1 wrap to 0. Step 0 sits at depth 0 and z 0 and scales from 0.85x to 1x
		/// (817.7 by 1088 up to 962 by 1280); step 1 sits at depth 1 and z 1, scales from 1x to
		/// 1.5x (1443 by 1920) and rewinds its animation. The z scale is set back to 1 after the
		/// multiply.
		/// </summary>
		public void SetStep(int _step) {
			if(_step > 1) {
				_step = 0;
			}
			
			step = _step;
			Vector3 default_scale = new Vector3(962, 1280, 1);
			
			switch(step) {
				case 0:
					spr_bg.depth = 0;
					pnl_alpha.alpha = 1.0f;
					pnl_alpha.mLevel = 2;
					
					twn_scale.from = default_scale * 0.85f;
					twn_scale.from.z = 1;
					twn_scale.to = default_scale;
					twn_scale.Reset();
				
					go_this.transform.localPosition = new Vector3(0,0,0);
					Stop();
					break;
				case 1:
					spr_bg.depth = 1;
					pnl_alpha.alpha = 1.0f;
					pnl_alpha.mLevel = 2;
					
					twn_scale.from = default_scale;
					twn_scale.to = default_scale * 1.5f;
					twn_scale.to.z = 1;
					
					go_this.transform.localPosition = new Vector3(0,0,1);
					twn_scale.Reset();
					ani_this.Rewind();
					ani_this.Stop();
					break;
			}
		}
		
		void SetNextStep() {
			SetStep(++step);
		}
		
		/// <summary>
		/// The step advances before playing, so a background at step 0 plays the step-1 zoom, and
		/// one at step 1 wraps to 0.
		/// </summary>
		public void Play() {
			SetNextStep();

			twn_scale.Play(true);
			if(step == 1) {
				ani_this.Play("BGAlphaAnimation0");
			}
		}

		public void Stop() {
			twn_scale.enabled = false;
			ani_this.Stop();
		}
	}

	void Awake () {
		grp_bg_parent = gameObject;

        NewBG("bg_dungeon_10");

		twn_pos = grp_bg_parent.FGetComp<TweenPosition>();
		twn_pos.enabled = false;
		twn_pos.method = UITweener.Method.EaseInOut;
		twn_pos.style = UITweener.Style.PingPong;
		twn_pos.duration = 0.3f;
		twn_pos.from = new Vector3(0.0f, 0.0f, 0.0f);
		twn_pos.to = new Vector3(0.0f, 60.0f, 0.0f);
	}

    /// <summary>
    /// Both sprites get the dungeon's background unless the dungeon id is 0; when a dungeon event
    /// is active and the id is 100000 or above, the event's background id is used instead.
    /// </summary>
    private void NewBG(string name_spr)
    {
        GameObject grp_bg = this.GetGobj("dspr_bg_dungeon_1");
        if (!IsRequesting())
        {
            if (App.em.Is_Dun_Event() && App.my.dungeon.dungeon_id >= 100000)
            {
                int _bg_id = App.em.GetEventDungeonBG_ID();
                AppTools.ChangeDungeonBG(grp_bg.transform.GetComponent<UISprite>(), _bg_id);
            }
            else
            {
                AppTools.ChangeDungeonBG(grp_bg.transform.GetComponent<UISprite>(), App.my.dungeon.dungeon_id);
            }
        }

        ObjectBG new_bg_effect = new ObjectBG(grp_bg, name_spr);
        bg_list.Add(new_bg_effect);

        grp_bg = grp_bg_parent.GetGobj("dspr_bg_dungeon_2");
        if (!IsRequesting())
        {
            if (App.em.Is_Dun_Event() && App.my.dungeon.dungeon_id >= 100000)
            {
                int _bg_id = App.em.GetEventDungeonBG_ID();
                AppTools.ChangeDungeonBG(grp_bg.transform.GetComponent<UISprite>(), _bg_id);
            }
            else
            {
                AppTools.ChangeDungeonBG(grp_bg.transform.GetComponent<UISprite>(), App.my.dungeon.dungeon_id);
            }
        }
        new_bg_effect = new ObjectBG(grp_bg, name_spr);
        bg_list.Add(new_bg_effect);

        // Only the first background's tween reports its end, so the receiver is notified once per
        // step.
        bg_list[0].twn_scale.eventReceiver = gameObject;
        bg_list[0].twn_scale.callWhenFinished = "OnFinishedStep";

        bg_list[0].SetStep(0);
        bg_list[1].SetStep(1);
    }

	bool IsRequesting () {
		return (App.my.dungeon.dungeon_id == 0);
	}

	public void PlayWalkEffect () {
		bg_list[0].Play();
		bg_list[1].Play();
		
		twn_pos.enabled = true;
		twn_pos.Play(true);
	}
	
	public void OnFinishedStep () {
		receiver.SendMessage(receive_func, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Stops both scale tweens and the bob, and puts the group back at the origin.
	/// </summary>
	public void FinishStep () {
		bg_list[0].Stop();
		bg_list[1].Stop();

		gameObject.transform.localPosition = new Vector3(0,0,0);
		twn_pos.enabled = false;
	}
	
	public void AddEvent(GameObject receiver, string receive_func){
		this.receiver = receiver;
		this.receive_func = receive_func;
	}	
}
