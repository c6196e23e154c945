/*
 * Keeps the offset between the device clock and the server clock so the current server time can be
 * estimated, and converts between unsigned Unix seconds and DateTime with a server zone offset in
 * seconds. SyncServerTime or CheckDayChanged(uint) must run first to set the offset. The day
 * checks compare server-local calendar days of the stored server time against a new or estimated
 * time.
 */
using System;
using UnityEngine;

public class Clock
{
    public bool use_potion = true;
    TimeSpan time_sync;
    uint time_zone;

    public uint TimeZone {
        get { return time_zone;}
        set { time_zone = value;}
    }
    DateTime server_time;

    public static DateTime _base_unix_time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public void SyncServerTime(uint time, uint zone)
    {
        this.server_time = GetDateTimeFromUnixTime(time);
        // Positive when the device runs ahead of the server; GetSyncUtcTime subtracts it, so a
        // device 5 s ahead still yields server time.
        this.time_sync = (DateTime.UtcNow - this.server_time);
        time_zone = zone;
    }

    public uint GetUnixTime(DateTime dt) {
        // The cast to uint drops fractional seconds.
        return (uint)((dt - _base_unix_time).TotalSeconds);
    }

    public DateTime GetDateTimeFromUnixTime(uint unix_time) {
        return _base_unix_time.AddSeconds(unix_time);
    }

    public DateTime GetSyncUtcTime() {
        return DateTime.UtcNow.Add(-time_sync);
    }

    public uint GetSyncUtcUnixTime() {
        return GetUnixTime(DateTime.UtcNow.Add(-time_sync));
    }
    public DateTime GetServerLocalTime(uint unix_time) {
        // time_zone is added as seconds before conversion, so a zone of 3600 turns 00:00 UTC into
        // 01:00.
        return _base_unix_time.AddSeconds(unix_time + time_zone);
    }

    public DateTime GetServerLocalTime(DateTime time) {
        return time.AddSeconds(time_zone);
    }

    public TimeSpan GetBetweenTimeSpan(uint utime) {
        return GetSyncUtcTime() - GetDateTimeFromUnixTime(utime);
    }

    public int GetBetweenDays(uint utime, bool server = false) {
        DateTime dt1 = GetServerLocalTime( utime );
        DateTime dt2 = GetServerLocalTime( GetSyncUtcTime() );
        var day1 = new TimeSpan(dt1.Ticks);
        var day2 = new TimeSpan(dt2.Ticks);
        // Both totals are truncated before subtracting, so this counts day boundaries crossed:
        // 23:00 one day to 01:00 the next gives 1.
        int cnt = (int)day2.TotalDays - (int)day1.TotalDays;

        return cnt;
    }

    public bool req_attendance;

    public bool CheckDayChanged(uint time) {
        var t1 = GetServerLocalTime(time);
        var t2 = GetServerLocalTime(server_time);

        bool day_changed = false;
        // req_attendance forces a day change regardless of the dates and is cleared once handled.
        if(req_attendance || t1.Day != t2.Day) {
            DayChange();
            day_changed = true;

            req_attendance = false;
        }

        // The offset is resynced with the new server time whether or not the day changed.
        server_time = GetDateTimeFromUnixTime(time);
        time_sync = DateTime.UtcNow - server_time;

        return day_changed;
    }

    /// <summary>
    /// Set each time the main screen is reached (RmainExplore): a later day change may send the player
    /// back to it once.
    /// </summary>
    public bool show_main;
    // explore, devil_work 패널일 때 날짜가 바뀌면 팝업 출력 후 메인으로
    // GuiEntryPoint.Update calls this every frame.
    public bool CheckDayChanged() {
        if (App.sm.Peek().pnl_name.Contains("pnl_explore") || 
            App.sm.Peek().pnl_name.Contains("pnl_devil_work")) {
            if (show_main && use_potion) {
                var t1 = GetServerLocalTime(server_time);
                var t2 = GetServerLocalTime(GetSyncUtcTime());

                if (req_attendance || t2.Day != t1.Day) {
                    // Clearing show_main means the popup appears once until show_main is set
                    // again.
                    show_main = false;
                    use_potion = true;

                    DlgConfirm dlg =  App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GOTO_MAIN), -40);
                    dlg.AddOutEndEvent(() => {
                        App.mdm.PopAll();
                        App.lp.ReqMainExplore();
                    });
                }
            }
        }

        // It returns false in every case and leaves server_time unchanged.
        return false;
    }

    void DayChange() {
        // 오늘 하나 주었는지 판별을 위해
        App.my.daily_event.today_energy_potion = 1;
    }
}
