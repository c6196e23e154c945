using UnityEngine;

/// <summary>
/// The explore world map. Positions handed in are area positions in map coordinates (the
/// AREA_POSITION rows). move centres the map on an area; Scale_SelectedDungeonButton zooms in so the
/// chosen area sits on the given button position; Scale_HideDungeonList zooms back out to a saved
/// map position. Zooming runs as tweens on the map object, and dragging is off while zoomed in.
/// </summary>
public class GoWorldMap : MonoBehaviour
{
	private const float ZOOM_SCALE = 1.5f;
	private const float ZOOM_DURATION = 0.5f;

	private UIDraggablePanel m_draggable_pnl;
	private TweenPosition twn_pos;
	private TweenScale twn_scale;

	/// <summary>
	/// The drag panel on the map object; drag areas elsewhere on the screen forward to it.
	/// </summary>
	public UIDraggablePanel draggable_pnl
	{
		get
		{
			if (m_draggable_pnl == null) {
				m_draggable_pnl = this.FGetComp<UIDraggablePanel>();
			}
			return m_draggable_pnl;
		}
	}

	void Awake()
	{
		InitTweens();
	}

	private void InitTweens()
	{
		if (twn_pos != null) return;

		twn_pos = this.FGetComp<TweenPosition>();
		twn_pos.method = UITweener.Method.EaseOut;
		twn_pos.duration = ZOOM_DURATION;
		twn_pos.enabled = false;

		twn_scale = this.FGetComp<TweenScale>();
		twn_scale.method = UITweener.Method.EaseOut;
		twn_scale.duration = ZOOM_DURATION;
		twn_scale.enabled = false;
	}

	/// <summary>
	/// Centres the map on target at normal scale, at once.
	/// </summary>
	public void move(Vector3 target)
	{
		InitTweens();
		twn_pos.enabled = false;
		twn_scale.enabled = false;

		transform.localScale = Vector3.one;
		transform.localPosition = new Vector3(-target.x, -target.y, transform.localPosition.z);
	}

	/// <summary>
	/// Zooms in so the area at dungeonPos ends up at buttonPos, e.g. an area at (100, 50) with the
	/// button spot at (0, 120) moves the map to (-150, 45) at scale 1.5.
	/// </summary>
	public void Scale_SelectedDungeonButton(Vector3 buttonPos, Vector3 dungeonPos)
	{
		Vector3 to = new Vector3(
			buttonPos.x - dungeonPos.x * ZOOM_SCALE,
			buttonPos.y - dungeonPos.y * ZOOM_SCALE,
			transform.localPosition.z);

		draggable_pnl.enabled = false;
		Tween(to, new Vector3(ZOOM_SCALE, ZOOM_SCALE, 1f));
	}

	/// <summary>
	/// Zooms back to normal scale at restorePos, the map position saved before zooming in.
	/// </summary>
	public void Scale_HideDungeonList(Vector3 restorePos)
	{
		Vector3 to = new Vector3(restorePos.x, restorePos.y, transform.localPosition.z);

		Tween(to, Vector3.one);
		draggable_pnl.enabled = true;
	}

	private void Tween(Vector3 pos, Vector3 scale)
	{
		InitTweens();

		// Each zoom starts from wherever the map is now, even halfway through another zoom.
		twn_pos.from = transform.localPosition;
		twn_pos.to = pos;
		twn_pos.Play(true);
		twn_pos.Reset();

		twn_scale.from = transform.localScale;
		twn_scale.to = scale;
		twn_scale.Play(true);
		twn_scale.Reset();
	}
}
