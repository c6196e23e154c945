/*
 * Plays a movie chosen by a Def.MOVIE value in a pnl_movie GoMovie panel, hiding the current
 * screen and starting matching bgm. Both paths build "mov_{value}.ogv" ("and/" prefixed for
 * external) and "mbg_{value}". is_playing rejects new requests until GoMovie calls EndCallBack,
 * which destroys "movie_bgm"-tagged objects, runs the stored callback once and clears the flag.
 */
using UnityEngine;

public class Movie{
  bool is_playing = false;
  GoMovie.VoidFn callback_fn;

  public void PlayExternal(Def.MOVIE mov, GoMovie.VoidFn callback_fn = null, bool skip = true){
    string video_path = string.Format("and/mov_{0}.ogv", mov);
    string bgm_path = string.Format("mbg_{0}", mov);

    // These panels are destroyed before the is_playing check, so even a rejected request removes
    // them.
    if(ScreenItem.pnl_info != null) GameObject.Destroy(ScreenItem.pnl_info);
    if(ScreenItem.pnl_noti != null) GameObject.Destroy(ScreenItem.pnl_noti);

    if(is_playing) return;

    is_playing = true;

    ScreenItem si_tmp = App.sm.Peek();
    if(si_tmp != null) si_tmp.SetVisible(false);

    // Stored only for an accepted request, so a rejected call never replaces the pending callback.
    this.callback_fn = callback_fn;
    GoMovie mov_player = PrefabHelper.InstantiatePrefab<GoMovie>("Panels/pnl_movie");
    mov_player.PlayExternal(video_path, EndCallBack, skip);

    App.sound.Play(bgm_path);
  }

  public void PlayInternal(Def.MOVIE mov, GoMovie.VoidFn callback_fn = null, bool skip = true){
    string video_path = string.Format("mov_{0}.ogv", mov);
    string bgm_path = string.Format("mbg_{0}", mov);

    if(is_playing) return;

    is_playing = true;

    ScreenItem si_tmp = App.sm.Peek();
    if(si_tmp != null) si_tmp.SetVisible(false);

    this.callback_fn = callback_fn;
    GoMovie mov_player = PrefabHelper.InstantiatePrefab<GoMovie>("Panels/pnl_movie");
    mov_player.PlayInternal(video_path, EndCallBack, skip);

    App.sound.PlayInternal(bgm_path);
  }

  void EndCallBack(){
    // 영상 재생 후 남아 있는 bgm 오브젝트 제거
    GameObject[] bgm_go = GameObject.FindGameObjectsWithTag("movie_bgm");
    if(bgm_go != null){
      for(int i = 0; i < bgm_go.Length; ++i){
        GameObject.Destroy(bgm_go[i]);
      }
    }

    if(callback_fn != null){
      // is_playing is still true here, so a movie requested from inside the callback is ignored.
      callback_fn();
      callback_fn = null;
    }
    is_playing = false;
  }
}
