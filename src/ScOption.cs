/*
 * Runs the options screen, which has master, background music and effect volume sliders plus
 * toggles for push notifications and vibration. Awake wires the buttons and sliders. Start loads
 * the current values from Option, GoSoundManager.Inst and App.vibration, places the sliders and
 * off icons, and applies the vibration state through its own button handlers. Each slider change
 * goes straight to App.sound and is cached in a static field. Each phone button zeroes its slider
 * and reuses the same change handler. The push choice stays local until the back button sends it,
 * and only if a push button was pressed. Vibration is written to PlayerPrefs on every toggle.
 */
using UnityEngine;
using PreviewLabs;

public class ScOption : MonoBehaviour {

    EUIImageButton btn_back;
    EUIImageButton btn_push_off;
    EUIImageButton btn_push_on;
    EUIImageButton btn_vibe_off;
    EUIImageButton btn_vibe_on;
    UIScrollBar scb_scroll_bar_bgm_vol;
    UIScrollBar scb_scroll_bar_master_vol;
    UIScrollBar scb_scroll_bar_sound_vol;
    UISprite spr_icon_off_bgm;
    UISprite spr_icon_off_master;
    UISprite spr_icon_off_sound;
    /// <summary>
    /// The choice shown by the push buttons; it is sent only from OnBtnBack.
    /// </summary>
    bool push_on;
    /// <summary>
    /// Set by either push button, even when the same value is chosen again, and it gates the push
    /// request in OnBtnBack.
    /// </summary>
    bool check_edit = false;
    /// <summary>
    /// Being static, these are shared by every ScOption instance, and Start reloads them each time
    /// the screen starts.
    /// </summary>
    private static float master_volume = 1.0f;
    private static float bgm_volume = 0.2f;
    private static float effect_volume = 1.0f;

    void Awake() {
        InitComponent();
    }

    void Start() {
        push_on                        = Option.GetBool("push_on",true);
        master_volume                  = GoSoundManager.Inst.MasterVolume;
        // BGM volume comes from saved Option data, with 0.6 when unset, while master and effect
        // volumes are read from the sound manager.
        bgm_volume                     = Option.GetFloat("bgm_volume",0.6f);
        effect_volume                  = GoSoundManager.Inst.EffectVolume;
        scb_scroll_bar_bgm_vol.scrollValue    = bgm_volume;
        scb_scroll_bar_master_vol.scrollValue = master_volume;
        scb_scroll_bar_sound_vol.scrollValue  = effect_volume;
        // The off icons are refreshed here from the slider values.
        InvalidateBgmOffIcon(scb_scroll_bar_bgm_vol.scrollValue);
        InvalidateMasterOffIcon(scb_scroll_bar_master_vol.scrollValue);
        InvalidateSoundOffIcon(scb_scroll_bar_sound_vol.scrollValue);

        // Going through the handlers sets the button states and also writes the current vibration
        // value back to PlayerPrefs.
        if (App.vibration.is_vibrate_on)
        {
            OnBtnVibeOn();
        }
        else
        {
            OnBtnVibeOff();           
        }


        // Syncs the push buttons with the push_on value loaded above.
        UpdatePushState();
    }

    void UnuseAlramTitle()
    {
        Extensions.SetActiveR(this.GetGobj ("pnl_mid/pnl_option_alarm/spr_sub_title_bar"), IS_ACTIVE: false);
        Extensions.SetActiveR(this.GetGobj ("pnl_mid/pnl_option_alarm/spr_text_image_alarm"), IS_ACTIVE: false);
    }

    void UnuseVibration()
    {
        Extensions.SetActiveR(btn_vibe_off, IS_ACTIVE: false);
        Extensions.SetActiveR(btn_vibe_on, IS_ACTIVE: false);
        Extensions.SetActiveR(this.GetGobj ("pnl_mid/pnl_option_alarm/@lbl_vibe"), IS_ACTIVE: false);
        Extensions.SetActiveR(this.GetGobj ("pnl_mid/pnl_option_alarm/pnl_btn_vib"), IS_ACTIVE: false);
        Extensions.SetActiveR(this.GetGobj ("pnl_mid/pnl_option_alarm/spr_vibe"), IS_ACTIVE: false);
        Extensions.SetActiveR(this.GetGobj ("pnl_mid/pnl_option_alarm/spr_vibe_bg"), IS_ACTIVE: false);
    }

    void UnusePushOption()
    {
        Extensions.SetActiveR(btn_push_off, IS_ACTIVE: false);
        Extensions.SetActiveR(btn_push_on, IS_ACTIVE: false);
        Extensions.SetActiveR(this.GetGobj ("pnl_mid/pnl_option_alarm/@lbl_alram"),	IS_ACTIVE: false);
        Extensions.SetActiveR(this.GetGobj ("pnl_mid/pnl_option_alarm/pnl_btn_push"), IS_ACTIVE: false);
        Extensions.SetActiveR(this.GetGobj ("pnl_mid/pnl_option_alarm/spr_alram"),    IS_ACTIVE: false);
        Extensions.SetActiveR(this.GetGobj ("pnl_mid/pnl_option_alarm/spr_alram_bg"), IS_ACTIVE: false);
    }

    void InitComponent() {
        string prefix = "pnl_bottom/grp_button";
        btn_back.AddEvent(this, prefix + "/btn_back", "OnBtnBack");
        btn_push_off              = btn_push_off.AddEvent(this, "pnl_mid/pnl_option_alarm/btn_push_off",             "OnBtnPushOff");
        btn_push_on               = btn_push_on.AddEvent(this,  "pnl_mid/pnl_option_alarm/btn_push_on",              "OnBtnPushOn");
        btn_vibe_off              = btn_vibe_off.AddEvent(this, "pnl_mid/pnl_option_alarm/btn_vibe_off",             "OnBtnVibeOff");
        btn_vibe_on               = btn_vibe_on.AddEvent(this,  "pnl_mid/pnl_option_alarm/btn_vibe_on",              "OnBtnVibeOn");
        scb_scroll_bar_bgm_vol    = this.FGetComp<UIScrollBar>("pnl_mid/pnl_option_sound/grp_bgm/scb_scroll_bar_bgm_vol");
        scb_scroll_bar_master_vol = this.FGetComp<UIScrollBar>("pnl_mid/pnl_option_sound/grp_master/scb_scroll_bar_master_vol");
        scb_scroll_bar_sound_vol  = this.FGetComp<UIScrollBar>("pnl_mid/pnl_option_sound/grp_sound/scb_scroll_bar_sound_vol");

        scb_scroll_bar_bgm_vol.onChange    = OnChangeBGM;
        scb_scroll_bar_master_vol.onChange = OnChangeMaster;
        scb_scroll_bar_sound_vol.onChange  = OnChangeEffect;

        // Each btn_phone sends its message by name, so the strings passed below must match the
        // method names exactly, including OnBtnMaser.
        UIButtonMessage btn_bgm            = this.FGetComp<UIButtonMessage>("pnl_mid/pnl_option_sound/grp_bgm/btn_phone");
        UIButtonMessage btn_master         = this.FGetComp<UIButtonMessage>("pnl_mid/pnl_option_sound/grp_master/btn_phone");
        UIButtonMessage btn_sound          = this.FGetComp<UIButtonMessage>("pnl_mid/pnl_option_sound/grp_sound/btn_phone");
        btn_bgm.AddEvent(gameObject, "OnBtnBGM");
        btn_master.AddEvent(gameObject, "OnBtnMaser");
        btn_sound.AddEvent(gameObject, "OnBtnSound");

        spr_icon_off_bgm    = this.FGetComp<UISprite>("pnl_mid/pnl_option_sound/grp_bgm/btn_phone/spr_icon_off");
        spr_icon_off_master = this.FGetComp<UISprite>("pnl_mid/pnl_option_sound/grp_master/btn_phone/spr_icon_off");
        spr_icon_off_sound  = this.FGetComp<UISprite>("pnl_mid/pnl_option_sound/grp_sound/btn_phone/spr_icon_off");

        // All off icons start hidden, and Start shows the ones whose value is zero.
        Extensions.SetActiveR(spr_icon_off_bgm,    false);
        Extensions.SetActiveR(spr_icon_off_master, false);
        Extensions.SetActiveR(spr_icon_off_sound,  false);
    }

    void OnChangeBGM(UIScrollBar  sb) {
        App.sound.SetBgmVolume(sb.scrollValue);
        bgm_volume = sb.scrollValue;
        InvalidateBgmOffIcon(sb.scrollValue);
    }

    void OnChangeMaster(UIScrollBar  sb) {
        // Master at zero also zeroes the cached effect volume and its slider. For example,
        // dragging master to 0 with effects at 0.8 leaves effect_volume at 0, while BGM is
        // re-applied from its cached value.
        if (sb.scrollValue == 0.0f) {
            effect_volume = 0.0f;
            scb_scroll_bar_sound_vol.scrollValue = 0.0f;
        }
        App.sound.SetMasterVolume(sb.scrollValue);
        App.sound.SetBgmVolume(bgm_volume);
        App.sound.SetEffectVolume(effect_volume);
        master_volume = sb.scrollValue;
        InvalidateMasterOffIcon(sb.scrollValue);
        // The effect icon is checked against GoSoundManager.Inst.EffectVolume rather than against
        // the slider.
        InvalidateSoundOffIcon(GoSoundManager.Inst.EffectVolume);
    }

    void OnChangeEffect(UIScrollBar  sb) {
        App.sound.SetEffectVolume(sb.scrollValue);
        effect_volume = sb.scrollValue;
        InvalidateSoundOffIcon(sb.scrollValue);
    }

    void OnBtnBGM() {
        // The cached value and the slider are zeroed first, then the change handler is called
        // directly so that the sound manager and the icon follow.
        bgm_volume = 0.0f;
        scb_scroll_bar_bgm_vol.scrollValue = 0.0f;
        OnChangeBGM(scb_scroll_bar_bgm_vol);
    }

    void OnBtnMaser() {
        master_volume = 0.0f;
        scb_scroll_bar_master_vol.scrollValue = 0.0f;
        OnChangeMaster(scb_scroll_bar_master_vol);
        // After master has been handled, effects are also zeroed and applied through
        // OnChangeEffect.
        scb_scroll_bar_sound_vol.scrollValue = 0.0f;
        OnChangeEffect(scb_scroll_bar_sound_vol);
    }

    void OnBtnSound() {
        effect_volume = 0.0f;
        scb_scroll_bar_sound_vol.scrollValue = 0.0f;
        OnChangeEffect(scb_scroll_bar_sound_vol);
    }

    void OnBtnPushOn() {
        push_on = true;
        UpdatePushState();
        check_edit = true;
    }

    void OnBtnPushOff() {
        push_on = false;
        UpdatePushState();
        check_edit = true;
    }

    /// <summary>
    /// The button for the current state is disabled, so only the other option can be tapped; for
    /// example, push_on true disables btn_push_on.
    /// </summary>
    public void UpdatePushState() {
        if (push_on) {
            btn_push_on.isEnabled  = false;
            btn_push_off.isEnabled = true;
        } else {
            btn_push_on.isEnabled  = true;
            btn_push_off.isEnabled = false;
        }
    }

    void OnBtnVibeOn() {
        App.vibration.is_vibrate_on = true;
        btn_vibe_on.isEnabled = false;
        btn_vibe_off.isEnabled = true;
		// Stored as 1 or 0 under "vibrate_on".
		PreviewLabs.PlayerPrefs.SetInt("vibrate_on", 1);
    }
    void OnBtnVibeOff() {
        App.vibration.is_vibrate_on = false;
        btn_vibe_on.isEnabled = true;
        btn_vibe_off.isEnabled = false;
		PreviewLabs.PlayerPrefs.SetInt("vibrate_on", 0);
    }

    void OnBtnBack() {
        if (check_edit) {
            // Push is sent as 1 or 0 together with PostOffice.Instance().regid, and the screen is
            // popped either way.
            App.lp.ReqSetpush(PostOffice.Instance().regid, push_on ? 1:0);
        }
        App.sm.Pop();
    }

    void InvalidateBgmOffIcon(float scrollValue) {
        // The icon shows only when the value is exactly 0.0f, so any small nonzero value keeps it
        // hidden.
        Extensions.SetActiveR(spr_icon_off_bgm, (scrollValue == 0.0f));
    }

    void InvalidateMasterOffIcon(float scrollValue) {
        Extensions.SetActiveR(spr_icon_off_master, (scrollValue == 0.0f));
    }

    void InvalidateSoundOffIcon(float scrollValue) {
        Extensions.SetActiveR(spr_icon_off_sound, (scrollValue == 0.0f));
    }
}
