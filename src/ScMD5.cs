using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// The file-check screen: asks the dispatch server where the patch lives (Rdispatch then calls
/// StartPatch), compares the server's patch list with the one saved here, has PnlPatchDownload fetch
/// what changed, and moves on to the next scene.
/// </summary>
public class ScMD5 : MonoBehaviour
{
	/// <summary>
	/// Cleared by callers that start the patch themselves right after pushing this screen.
	/// </summary>
	public bool excutableAwake = true;

	void Start()
	{
		App.patch.Init();

		if (excutableAwake)
			App.lp.ReqDispatch();
	}

	public void StartPatch(Def.PATCHTYPE patch_type)
	{
		App.patch.Init();
		StartCoroutine(CoStartPatch(patch_type));
	}

	IEnumerator CoStartPatch(Def.PATCHTYPE patch_type)
	{
		App.patch.SetPatchType(patch_type);

		WWW info_www = App.patch.GetServerInfoWWW();
		yield return info_www;
		if (info_www.error != null)
		{
			ShowPatchError(patch_type);
			yield break;
		}
		App.patch.SetPatchDir(info_www.text.Trim());

		WWW list_www = App.patch.GetServerWWW(Patch.PATCH_MD5_FNAME);
		yield return list_www;
		if (list_www.error != null)
		{
			ShowPatchError(patch_type);
			yield break;
		}

		string local_list = App.patch.GetLocalPath(Patch.PATCH_MD5_FNAME);
		App.patch.UpdateNeedPatchInfos(list_www.bytes, File.Exists(local_list) ? File.ReadAllBytes(local_list) : null);

		if (!App.patch.IsNeedPatching)
		{
			App.patch.RefreshPatchInfo(false);
			App.patch.SetNextScene();
			yield break;
		}

		this.FGetComp<PnlPatchDownload>().PatchNRun();
	}

	/// <summary>
	/// The patch list could not be had: nothing is saved, and the check starts again once the player
	/// has read the notice.
	/// </summary>
	void ShowPatchError(Def.PATCHTYPE patch_type)
	{
		App.patch.RefreshPatchInfo(true);

		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.UNSTABLE_NETWORK)).AddOutEndEvent(() => {
			StartPatch(patch_type);
		});
	}
}
