using UnityEngine;

/// <summary>
/// The game's sound calls (App.sound), handed to the GoSoundManager on the Manager object. A
/// name starting "bg_" is background music, "mbg_" the music of a movie, anything else an effect.
/// The volumes are also kept in the options, where GoSoundManager reads the music volume back.
/// </summary>
public class Sound
{
	const string BGM_HEAD = "bg_";
	const string MOVIE_BGM_HEAD = "mbg_";

	#region volume
	/// <summary>
	/// Set before the effect volume: GoSoundManager scales the effect volume by the master volume
	/// at the time it is set.
	/// </summary>
	public void SetMasterVolume(float volume)
	{
		Option.SetFloat("master_volume", volume);
		if (GoSoundManager.Inst != null)
			GoSoundManager.Inst.MasterVolume = volume;
	}

	public void SetBgmVolume(float volume)
	{
		Option.SetFloat("bgm_volume", volume);
		if (GoSoundManager.Inst != null)
			GoSoundManager.Inst.BgmVolume = volume;
	}

	public void SetEffectVolume(float volume)
	{
		Option.SetFloat("effect_volume", volume);
		if (GoSoundManager.Inst != null)
			GoSoundManager.Inst.EffectVolume = volume;
	}
	#endregion

	#region play
	/// <summary>
	/// A Def.SOUND value is the id of its SOUND_TABLE row; se_none plays nothing.
	/// </summary>
	public void Play(Def.SOUND snd)
	{
		if (snd == Def.SOUND.se_none)
			return;

		string name = App.db.Get<string>(DATA_DB.DT.SOUND_TABLE, DATA_DB.SOUND_TABLE.sound_name, (int)snd);
		if (string.IsNullOrEmpty(name))
			return;

		Play(name);
	}

	public void Play(string snd)
	{
		if (string.IsNullOrEmpty(snd) || GoSoundManager.Inst == null)
			return;

		if (snd.StartsWith(BGM_HEAD))
			GoSoundManager.Inst.PlayBgm(snd);
		else if (snd.StartsWith(MOVIE_BGM_HEAD))
			GoSoundManager.Inst.PlayMovieBgm(snd);
		else
			GoSoundManager.Inst.PlayEffect(snd);
	}

	/// <summary>
	/// Channel -1 lets the sound overlap others; any other channel first stops what plays on it.
	/// </summary>
	public void PlayChannel(string snd, int channel)
	{
		if (string.IsNullOrEmpty(snd) || GoSoundManager.Inst == null)
			return;

		GoSoundManager.Inst.PlayChannel(snd, channel);
	}

	/// <summary>
	/// Sounds shipped with the client (Resources), usable before the patch.
	/// </summary>
	public void PlayInternal(string snd)
	{
		if (GoSoundManager.Inst == null)
			return;

		GoSoundManager.Inst.PlayInternal(snd);
	}

	public void PlayInternalChannel(string snd, int channel)
	{
		if (GoSoundManager.Inst == null)
			return;

		GoSoundManager.Inst.PlayInternalChannel(snd, channel);
	}

	public void StopBgm()
	{
		if (GoSoundManager.Inst == null)
			return;

		GoSoundManager.Inst.StopBgm();
	}
	#endregion
}
