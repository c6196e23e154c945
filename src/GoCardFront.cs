using UnityEngine;

/// <summary>
/// The front face of the card detail dialog (DlgCardDetail.m_dlg_card_front). The face is drawn by
/// the GoCard on the same object, which the dialog and GoCardBack.ItemDelete reach through this
/// component; the front keeps no state of its own, and a tap on it is handled by the dialog.
/// </summary>
public class GoCardFront : MonoBehaviour
{
}
