using System;
using UnityEngine;

/// <summary>
/// Arena standing and the pending duel. A duel is fighting from the moment a result time is set
/// until its result arrives; the result is asked for once that time has passed.
/// </summary>
public class ArenaInfo
{
	int seasonid;
	int _class;
	int rating;			// arena points
	int rank;			// 0 = out of ranking
	int win;
	int lose;

	uint result_time;	// unix time the pending duel's result is out, 0 = none
	bool is_result_requested;

	public void Init(int seasonid, int _class, int rating, int rank, int win, int lose)
	{
		this.seasonid = seasonid;
		this._class = _class;
		this.rating = rating;
		this.rank = rank;
		this.win = win;
		this.lose = lose;
	}

	public int Get_seasonid() { return seasonid; }
	public int Get_class() { return _class; }
	public int Get_rating() { return rating; }
	public void Set_rating(int rating) { this.rating = rating; }
	public int Get_rank() { return rank; }
	public int Get_win() { return win; }
	public int Get_lose() { return lose; }

	public void Add_Win(int cnt) { win += cnt; }
	public void Add_Lose(int cnt) { lose += cnt; }

	/// <summary>
	/// A duel result came in: the new standing, and the duel is over.
	/// </summary>
	public void UpdateInfo(int rank, int rating, int _class)
	{
		this.rank = rank;
		this.rating = rating;
		this._class = _class;
		ResetFighting();
	}

	#region duel
	public void SetResultTime(uint result_time)
	{
		if (this.result_time != result_time) {
			is_result_requested = false;
		}
		this.result_time = result_time;
	}

	public DateTime GetResultTime()
	{
		return App.clock.GetDateTimeFromUnixTime(result_time);
	}

	public bool IsFighting()
	{
		return result_time != 0;
	}

	/// <summary>
	/// True once, when a pending duel's result time has passed, so the result is asked for a
	/// single time.
	/// </summary>
	public bool IsShowResult()
	{
		if (!IsFighting() || is_result_requested) return false;
		if (App.clock.GetSyncUtcUnixTime() < result_time) return false;

		is_result_requested = true;
		return true;
	}

	public void ResetFighting()
	{
		result_time = 0;
		is_result_requested = false;
	}
	#endregion
}
