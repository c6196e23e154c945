/*
 * Loads a dialog prefab by name, attaches or finds its DlgComp, and stacks each shown dialog in z
 * through one static depth shared by all DlgItem instances. Show adds this item's offset to
 * s_CUR_Z_DEPTH before instantiating. Each Remove method subtracts the same offset, so every Show
 * must be matched by exactly one Remove to keep the shared depth balanced. Show<T> fixes the
 * component type by name, while plain Show uses whatever DlgComp the prefab already carries.
 */
using System.Collections.Generic;

using UnityEngine;



public class DlgItem

{
	public string m_dlg_name;



	public DlgComp m_dlg_comp;



	public Dictionary<string, object> m_ctx;



	private string comp_name;

	private float Z_ADDITION;



    public DlgItem(string dlg_name, Dictionary<string, object> ctx)

    {
		this.m_dlg_name = string.Empty;

		this.comp_name = string.Empty;

		this.Z_ADDITION = -40f;

		this.m_dlg_name = dlg_name;

		this.m_ctx = ctx;

    }

	

	/// <summary>
	/// Shared by every DlgItem. Each open dialog pushes it further by its own offset, so nested
	/// dialogs get increasingly negative z.
	/// </summary>
	private static float s_CUR_Z_DEPTH = -80f;



    public DlgComp Show(float z_addition)

    {

        Z_ADDITION = z_addition;

        // With the default -80 and an offset of -40, the first dialog gets depth -120 and a nested
        // one -160. Removing the top one brings the depth back to -120.
        s_CUR_Z_DEPTH += Z_ADDITION;



        GameObject gameObject = InstantiateDlg(m_dlg_name);



        // comp_name stays empty unless Show<T> set it. Once set, it persists, so later plain Show
        // calls on this item reuse that type.
        if (comp_name != string.Empty)

        {

            Component comp = gameObject.GetComponent(comp_name);



            // The component is added only when the prefab lacks it. The cast to DlgComp then
            // relies on comp_name naming a DlgComp subtype, which Show<T> guarantees.
            if (comp == null)

                comp = gameObject.AddComponent(comp_name);



            m_dlg_comp = (comp as DlgComp).Show(s_CUR_Z_DEPTH);

        }

        else

        {

            m_dlg_comp = gameObject.FGetComp<DlgComp>().Show(s_CUR_Z_DEPTH);

        }



        // The shown dialog starts fully transparent through its UIPanelAlpha.
        m_dlg_comp.FGetComp<UIPanelAlpha>().alpha = 0;



        return m_dlg_comp;

    }



    public DlgComp Show<T>(float z_addition) where T : DlgComp

    {

        comp_name = typeof(T).Name;



        return Show(z_addition);

    }



    public void RemoveWithEffect()

    {

        // Subtracts the offset stored by the last Show. Calling this without a prior Show would
        // leave m_dlg_comp null.
        s_CUR_Z_DEPTH -= Z_ADDITION;



        m_dlg_comp.RemoveWithEffect();

        m_dlg_comp = null;

    }



    public void RemoveWithOutEffect()

    {

        s_CUR_Z_DEPTH -= Z_ADDITION;



        Object.Destroy(m_dlg_comp.gameObject);

        Object.Destroy(m_dlg_comp);



        m_dlg_comp = null;

    }



    private GameObject InstantiateDlg(string dlg_name)

    {

        GameObject dlg_prefab = App.prefab.InstantiatePrefab("Dial/" + dlg_name);



        return dlg_prefab;

    }

}
