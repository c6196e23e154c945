// Stand-in for the NGUI UI library (2.x): panels, anchors, grids and dragging; written for this
// project. Nothing is drawn or dragged here, so most of these only keep what the game's code sets.
using UnityEngine;

/// <summary>
/// Groups the widgets under it into one draw.
/// </summary>
public class UIPanel : MonoBehaviour
{
}

/// <summary>
/// Fades the widgets under it. The game's code and its animations set alpha; mLevel is the fade
/// state (2 = fully shown), public in the game's copy. Nothing is hidden here, whatever the alpha.
/// </summary>
public class UIPanelAlpha : MonoBehaviour
{
	public float alpha = 1f;
	public int mLevel = 2;
}

/// <summary>
/// Keeps its object at a side or corner of the screen seen by uiCamera.
/// </summary>
public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}

/// <summary>
/// Lays its active children out in rows of cells, left to right then downwards, in the order of the
/// children. maxPerLine 0 puts them all in one row.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine = 0;

	public void Reposition()
	{
		int x = 0;
		int y = 0;

		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;

			child.localPosition = new Vector3(cellWidth * x, -cellHeight * y, child.localPosition.z);

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				y++;
			}
		}
	}
}

/// <summary>
/// A panel whose contents the player drags to scroll.
/// </summary>
public class UIDraggablePanel : MonoBehaviour
{
}

/// <summary>
/// Passes drags on its object to draggablePanel.
/// </summary>
public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}
