using UnityEngine;

/// <summary>
/// Makes the whole screen the dialog's close button: the dialog's collider is stretched over the
/// screen, and a tap closes the dialog when it is the top one.
/// </summary>
public class GoModalDlgTouchScreen : MonoBehaviour
{
	void Awake()
	{
		BoxCollider bc = gameObject.FGetComp<BoxCollider>();
		bc.size = new Vector3(2222f, 2222f, 1f);
	}

	void OnClick()
	{
		DlgComp dlg = App.mdm.Peek();

		// The dialog may have closed itself on the same tap; then there is nothing to do here.
		if (dlg == null || dlg.gameObject != gameObject) return;

		App.mdm.Pop();
	}
}
