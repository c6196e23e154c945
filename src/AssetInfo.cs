using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Friend points, party points, trade boxes, the gacha mileage gauge and the jackpot schedule.
/// </summary>
public class AssetInfo
{
	int fp;					// friend points
	int numfriend;
	int numcard;
	int pp;					// party points used by the current party
	int tradebox;
	int mileage;
	int jackpot;

	/// <summary>
	/// The mileage shown by the gauge; screens move it toward Get_mileage() frame by frame.
	/// </summary>
	public float mileage_temp;

	List<uint> jackpot_times = new List<uint>();	// scheduled jackpot end times (unix)
	uint jackpot_end_time;

	public void Init(int fp, int numfriend, int numcard, int pp, int tradebox)
	{
		this.fp = fp;
		this.numfriend = numfriend;
		this.numcard = numcard;
		this.pp = pp;
		this.tradebox = tradebox;
	}

	public int Get_fp() { return fp; }
	public void Set_fp(int fp) { this.fp = fp; }
	public int Get_pp() { return pp; }
	public void Set_pp(int pp) { this.pp = pp; }
	public void Set_tradebox(int tradebox) { this.tradebox = tradebox; }
	public void Add_tradebox(int cnt) { tradebox = Mathf.Max(tradebox + cnt, 0); }
	public int Get_mileage() { return mileage; }
	public void Set_mileage(int mileage) { this.mileage = mileage; }
	public int Get_jackpot() { return jackpot; }
	public void Set_jackpot(int jackpot) { this.jackpot = jackpot; }

	#region jackpot time
	/// <summary>
	/// The jackpot schedule: unix times at which jackpot periods end. The current end time becomes
	/// the first one still ahead.
	/// </summary>
	public void SetJackpotTime(List<object> times)
	{
		jackpot_times.Clear();
		if (times != null) {
			foreach (object t in times) {
				jackpot_times.Add(Convert.ToUInt32(t));
			}
		}
		jackpot_times.Sort();
		jackpot_end_time = FindJackpotTimeAfter(App.clock.GetSyncUtcUnixTime());
	}

	public void SetJackpotEndTime(uint end_time)
	{
		jackpot_end_time = end_time;
	}

	public DateTime GetJackpotEndTime()
	{
		return App.clock.GetDateTimeFromUnixTime(jackpot_end_time);
	}

	/// <summary>
	/// The next scheduled end time after now; the unix epoch when the schedule has none left.
	/// </summary>
	public DateTime GetNextJackpotTime()
	{
		return App.clock.GetDateTimeFromUnixTime(FindJackpotTimeAfter(App.clock.GetSyncUtcUnixTime()));
	}

	uint FindJackpotTimeAfter(uint now)
	{
		foreach (uint t in jackpot_times) {
			if (t > now) return t;
		}
		return 0;
	}
	#endregion
}
