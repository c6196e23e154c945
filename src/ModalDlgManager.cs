/*
 * Keeps a stack of open modal dialogs, each entry holding a name, an optional context dictionary
 * and the component it showed; the top entry is the active dialog. Push and PushComp skip creating
 * an entry when the top already has the requested name and hand back the existing component
 * instead. Pop and the top entry of PopAll are removed with RemoveWithEffect, while Replace and
 * the lower entries of PopAll use RemoveWithOutEffect. The named helpers push a fixed dialog name
 * and then initialize the returned component with their arguments, and some register a
 * touch-screen animation through AddInEndEvent.
 */
using System.Collections.Generic;

public class ModalDlgManager
{
  static Dictionary<string, int> rn = null;
  /// <summary>
  /// Top of the stack is the dialog currently shown; every Peek method and CurDlgName read only
  /// this entry.
  /// </summary>
  Stack<DlgItem> m_dlg_stack = new Stack<DlgItem>();

  public ModalDlgManager()
	{}

  public int Count{
    get{return m_dlg_stack.Count;}
  }

  public string CurDlgName{
    get{
      // Empty string on an empty stack, so the same-name guards in Push, PushComp and Replace
      // never match when nothing is open.
      return (m_dlg_stack.Count == 0)? string.Empty : m_dlg_stack.Peek().m_dlg_name;
    }
  }

  public DlgComp Push(string dlg_name, Dictionary<string, object> ctx = null, float z_addition = -40.0f)
  {
    // Pushing "dlg_confirm" twice in a row returns the first component, and the second call's ctx
    // and z_addition are ignored.
    if(CurDlgName == dlg_name) return m_dlg_stack.Peek().m_dlg_comp;

    DlgItem di = new DlgItem(dlg_name, ctx);
    m_dlg_stack.Push(di);

    return di.Show(z_addition);
  }

  public DlgComp Replace(string dlg_name){
    // The top is discarded without its removal effect, then Push runs with default ctx and
    // z_addition; on an empty stack this is a plain Push.
    if(CurDlgName == dlg_name) return m_dlg_stack.Peek().m_dlg_comp;

    if(m_dlg_stack.Count > 0){
      DlgItem di = m_dlg_stack.Pop();
      di.RemoveWithOutEffect();
    }

    return Push(dlg_name);
  }

  public void Pop(){
    if(m_dlg_stack.Count == 0) return;

    DlgItem di = m_dlg_stack.Pop();
    di.RemoveWithEffect();
  }

  public T PushComp<T>(string dlg_name, Dictionary<string, object> ctx = null, float z_addition = -40.0f) where T: DlgComp{
    // Unlike Push, the already-open dialog's component is fetched as T from its game object rather
    // than cast.
    if(CurDlgName == dlg_name) return m_dlg_stack.Peek().m_dlg_comp.gameObject.FGetComp<T>();

    DlgItem di = new DlgItem(dlg_name, ctx);
    m_dlg_stack.Push(di);

    return (T)di.Show<T>(z_addition);
  }

  public void PopAll(){
    if(m_dlg_stack.Count == 0) return;

    // Only the visible top dialog gets the removal effect; the ones beneath are taken down without
    // it.
    DlgItem top_item = m_dlg_stack.Pop();
    top_item.RemoveWithEffect();

    while(m_dlg_stack.Count != 0){
      DlgItem d_item = m_dlg_stack.Pop();
      d_item.RemoveWithOutEffect();
    }
  }

  public DlgComp PushTouchScreen(string dlg_name, Dictionary<string, object> ctx = null, float z_addition = -40.0f)
  {
    DlgComp dlg_comp = Push(dlg_name, ctx, z_addition);
    // Once the end event fires, ani_touch_screen is parented to the dialog, then moved 580 units
    // down and 2 units back along its own axes.
    dlg_comp.AddInEndEvent( () =>{
        UnityEngine.GameObject go = App.prefab.InstantiatePrefab("Motion/ani_touch_screen", new UnityEngine.Vector3(0, 0, 1000));
        dlg_comp.gameObject.AddChild(go);
        go.transform.Translate(UnityEngine.Vector3.up * -580);
        go.transform.Translate(UnityEngine.Vector3.forward * -2);
    });

    return dlg_comp;
  }

  public DlgConfirm Confirm(string content, float offset_y = -40.0f) {
    DlgConfirm dlg = PushTouchScreen("dlg_confirm", null, offset_y) as DlgConfirm;
    dlg.UpdateContent(content);
    dlg.FGetComp<GoModalDlgTouchScreen>();
    return dlg;
  }

  public DlgConfirm Confirm(string content, UnityEngine.GameObject receiver, string receive_func){
    DlgConfirm dlg = Confirm(content);
    dlg.AddEvent(receiver, receive_func);
    return dlg;
  }

  public DlgReward Reward(float z_addition = -40.0f){
   DlgReward dlg = PushComp<DlgReward>("dlg_raid_boss_reward", null, z_addition);
   dlg.Init(App.my.raid_season_id);
   return dlg;
  }

  public DlgSkillInfo PreviewSkillInfo(Dictionary<string, object> ctx = null, float z_addition = -40.0f)
  {
    DlgSkillInfo dlg = Push("dlg_skill_info", ctx, z_addition) as DlgSkillInfo;
    return dlg;
  }

  public DlgSelect SelectDlg(string content, DlgSelect.VoidFn ok_fn, DlgSelect.CancelFn cancel_fn = null, float offset_y = -40.0f){
    DlgSelect dlg = PushComp<DlgSelect>("dlg_select", null, offset_y);
    dlg.Init(content, ok_fn, cancel_fn);

    return dlg;
  }

  public DlgSelect SelectDlg(string content, DlgSelect.Fn_factor ok_fn, object obj, DlgSelect.CancelFn cancel_fn = null, float z_addition = -40.0f)
  {
    DlgSelect dlg = PushComp<DlgSelect>("dlg_select", null, z_addition);
    dlg.Init(content, ok_fn, obj, cancel_fn);

    return dlg;
  }

  public DlgSelectRaid SelectRaidDlg(string content, int type, int card_1, int card_2, DlgSelectRaid.VoidFn ok_fn, DlgSelectRaid.CancelFn cancel_fn = null){
    // The prefab name carries the type number, so type 2 opens "dlg_select_raid_2".
    DlgSelectRaid dlg = PushComp<DlgSelectRaid>("dlg_select_raid_" + type);
    dlg.Init(content, card_1, card_2, ok_fn, cancel_fn);

    return dlg;
  }


  public DlgSelectBossRaid SelectBossRaidDlg(int try_count, uint combo_time, int hit, int cost, DlgSelectBossRaid.VoidFn ok_fn, DlgSelectBossRaid.CancelFn cancel_fn = null) {
    DlgSelectBossRaid dlg = PushComp<DlgSelectBossRaid>("dlg_raid_boss_join_yuki");
    dlg.Init(try_count, combo_time, hit, cost, ok_fn, cancel_fn);

    return dlg;
  }

  public DlgCombineRefund SelectRefundDlg(string content, string sub_content, DlgCombineRefund.VoidFn ok_fn, DlgCombineRefund.CancelFn cancel_fn = null){
    DlgCombineRefund dlg = PushComp<DlgCombineRefund>("dlg_combine_refund_msg");
    dlg.Init(content, sub_content, ok_fn, cancel_fn);
    return dlg;
  }

  public DlgSelectCardNum SelectCardNumDlg(string content, int cost, DlgSelectCardNum.VoidFn ok_fn, DlgSelectCardNum.CancelFn cancel_fn = null){
    DlgSelectCardNum dlg = PushComp<DlgSelectCardNum>("dlg_select_card_num");
    dlg.Init(cost, content, ok_fn, cancel_fn);
    return dlg;
  }

  public DlgHelp Help(Def.HELP_DLG hd, string title, string contents)
  {
    // The enum member's name picks the prefab, e.g. "dlg_help_" followed by that name.
    DlgHelp dlg = PushComp<DlgHelp>("dlg_help_" + hd.ToString());
    dlg.UpdateDlgHelp(title, contents);
    dlg.AddInEndEvent( () =>{
        UnityEngine.GameObject go = App.prefab.InstantiatePrefab("Motion/ani_touch_screen", new UnityEngine.Vector3(0, 0, 1000));
        dlg.gameObject.AddChild(go);
        go.transform.Translate(UnityEngine.Vector3.up * -580);
        go.transform.Translate(UnityEngine.Vector3.forward * -2);
    });
    return dlg;
  }

  public Dictionary<string, object> PeekCTX(){
    if(m_dlg_stack.Count == 0) return null;
    return m_dlg_stack.Peek().m_ctx;
  }

  public T PeekComp<T>() where T : DlgComp{
    if(m_dlg_stack.Count == 0) return null;
    // A direct cast, so a top component that is not a T throws InvalidCastException instead of
    // returning null.
    return (T)m_dlg_stack.Peek().m_dlg_comp;
  }

  public DlgComp Peek(){
    if(m_dlg_stack.Count == 0) return null;
    return m_dlg_stack.Peek().m_dlg_comp;
  }

  /// <summary>
  /// Only the two card detail panels need the skill icon atlas; any other name yields an empty
  /// list.
  /// </summary>
  public List<string> GetPreloadingAtlases(string new_pnl){
    List<string> atlases = new List<string>();

    switch(new_pnl)
    {
      case "dlg_card_detail":
      case "dlg_card_view_detail":
        atlases.Add("Gstar/skill/skill_icon");
        break;
    }

    return atlases;
  }
}
