/*
 * Drives CallbackTimer objects from one component. Each frame, Update passes Time.deltaTime in
 * seconds to every registered timer and drops finished limited timers from the list. A
 * CallbackTimer converts that time to milliseconds. A limited timer counts down from its total and
 * fires its completion callback at zero. An interval callback fires each time IntervalTime
 * milliseconds have built up. A negative total makes the timer endless, so it only fires intervals
 * and Update never removes it.
 */
using UnityEngine;
using System.Collections.Generic;


public class GoTimer : MonoBehaviour {
	public static GoTimer s_inst;
	public List<CallbackTimer> callback_timers = new List<CallbackTimer>();
	
	// Use this for initialization
	void Awake() {
		s_inst = this;
	}
	
	public void AddCallbackTimer(CallbackTimer ct){
		callback_timers.Add(ct);
	}
	
	// Update is called once per frame
	void Update () {
		// Iterating over a copy lets callbacks add timers, and lets this loop remove them, without
		// breaking the enumeration. Timers added during callbacks are first updated on the next
		// frame.
		foreach(CallbackTimer ct in callback_timers.ToArray())
		{
			ct.Update(Time.deltaTime);
			// A timer that was never started with SetTimer is also disabled, so adding it before
			// calling SetTimer gets it removed on the first Update.
			if(!ct.Is_Endless_Timer() && ct.Enabled == false){
				callback_timers.Remove(ct);
				DebugEmptyLogger.Log(string.Format("timer count : {0}", callback_timers.Count));
			}
		}
	}

}

public class CallbackTimer{
	public delegate void CallBackFunction();
	
	public CallbackTimer(){
		Enabled = false;
		total_time = 0;
		IntervalTime = 0;
		lastTime = 0;
		
		is_endless_timer = false;
		
		completed_callback = null;
		interval_callback = null;
	}
	
	public bool Enabled {get; set;}

	public double IntervalTime {get;set;}//마지막 값은 'ms'이다는 것을 인지
	
	private bool is_endless_timer;
	private double total_time;	
	private double lastTime;
	private CallBackFunction completed_callback;
	private CallBackFunction interval_callback;
	
	
	
	
	public bool Is_Endless_Timer(){
		return is_endless_timer;	
	}
	
	/// <summary>
	/// The total is compared against milliseconds, so 2000 means two seconds. A total of zero
	/// enables the timer, but LimitedTimer returns at once every frame, so it never fires and stays
	/// registered.
	/// </summary>
	public void SetTimer(float total_time){
		this.total_time = total_time;
		Enabled = true;
		
		if(total_time < 0){
			is_endless_timer = true;
		}
	}
	
	public double GetTotalTime(){
		return total_time;
	}
	
	public void SetCompletedCallback(CallBackFunction callback){
		completed_callback = callback;		
	}
	
	public void SetIntervalCallback(CallBackFunction callback){
		interval_callback = callback;		
	}
	
	public void Update(float delta_time){ //초 들어옴
		
		if(Enabled == false) return;
		
		double second_to_ms = 1000f * delta_time;
		
		
		if(is_endless_timer){			
			 EndlessTimer(second_to_ms);
		}else{			
			 LimitedTimer(second_to_ms);
		}
	}
	
	/// <summary>
	/// Example: total 1000 ms with 16 ms frames goes below zero on frame 63, is clamped to 0,
	/// disables the timer and fires the completion callback. It then fires the interval callback
	/// one final time, and both callbacks are cleared. Intervals subtract IntervalTime instead of
	/// resetting, so the remainder carries over and no drift builds up. At most one interval fires
	/// per update, even if a frame spans several intervals.
	/// </summary>
	private void LimitedTimer(double last_time) {// ms 들어옴
		
		if(total_time <= 0)			return;
		
		total_time -= last_time;
		
		if(total_time <= 0){
			total_time = 0;
			
			Enabled = false;
			
			if(completed_callback != null){
				completed_callback();
				completed_callback = null;
			}
			
			if(interval_callback != null){
				interval_callback();
				interval_callback = null;
			}
			
			return;
		}
		
		if(interval_callback != null) {
			if(IntervalTime > 0){
				lastTime += last_time;
				if(lastTime >= IntervalTime){
					lastTime -= IntervalTime;
					interval_callback();
				}
			}
		}
	}
	
	/// <summary>
	/// Uses the same interval logic but has no end point. It stops only when Enabled is set to
	/// false from outside.
	/// </summary>
	private void EndlessTimer(double last_time) {//ms 들어옴
		
		if(interval_callback != null) {
			if(IntervalTime > 0){
				lastTime += last_time;
				if(lastTime >= IntervalTime){
					lastTime -= IntervalTime;
					interval_callback();
				}
			}
		}
	}
}
