/*
 * Extension helpers for list swapping, title casing, reading and appending bytes, Unity hierarchy
 * lookups, get-or-add component access, activation shortcuts, UI label and event wiring, and typed
 * reads from table rows and dictionaries. Path lookups join their string parts with '/' and search
 * below the caller's transform, returning null when the path is not found. The FGetComp variants
 * add the component when none is present instead of returning null. The List<object> readers pair
 * with the DATA_DB column enums by turning an enum member into a row index.
 */
using System.Collections.Generic;
using System;
using DATA_DB;
using System.IO;
using UnityEngine;

/// <summary>
/// Extensions methods for Base-Library
/// </summary>
public static class Extensions
{
    #region List Extension
    /// <summary>
    /// 해당 목록의 인덱스 값 두개를 변경합니다
    /// </summary>
    public static void Swap<T>(this List<T> list, int index1, int index2)
    {
        // Swapping an index with itself leaves the list unchanged. An index outside 0..Count-1
        // makes the List indexer throw before any element is written.
        T temp = list [index1];
        list [index1] = list [index2];
        list [index2] = temp;
    }
    #endregion

    #region String Extensions
    /// <summary>
    /// 제목 문자열을 만듭니다(첫 글자 문자 대문자)
    /// </summary>
    public static string ToTitleCase(this string s)
    {
        // A null input is returned as is, and an empty string comes back empty.
        if (s == null) return s;
        // Splitting on single spaces keeps empty entries for runs of spaces, and Join restores
        // them, so "hELLO  wORLD" becomes "Hello  World" with its double space intact.
        string[] parts = s.Split(new char[] { ' ' });
        for (int i = 0; i < parts.Length; i++)
        {
            if (parts[i].Length == 0) continue;
            char firstChar = Char.ToUpper(parts[i][0]);
            string rest = String.Empty;
            if (parts[i].Length > 1)
            {
                // Only the first letter is raised; the rest of each word is lowered, so ABC
                // becomes Abc.
                rest = parts[i].Substring(1).ToLower();
            }
            parts[i] = firstChar + rest;
        }
        return String.Join(" ", parts);
    }
    #endregion

    #region byte array Extensions via BinaryWriter/BinaryReader
    public static byte[] ReadAllBytes(this BinaryReader reader)
    {
        // Reads from the reader's current position to the end of its stream in 4096-byte chunks.
        // Bytes already consumed before the call are not included.
        const int bufferSize = 4096;
        using (var ms = new MemoryStream())
        {
            byte[] buffer = new byte[bufferSize];
            int count;
            // Read can return fewer bytes than requested, so only count bytes are copied each
            // pass. A return of 0 ends the loop.
            while ((count = reader.Read(buffer, 0, buffer.Length)) != 0)
                ms.Write(buffer, 0, count);
            return ms.ToArray();
        }
    }

    public static void Append(this BinaryWriter stream, byte value)
    {
        Append(stream, new byte[] { value });
    }

    public static void Append(this BinaryWriter stream, byte[] values)
    {
        stream.Write(values, 0, values.Length);
    }

    public static void Append(this BinaryWriter stream, byte[] values, int length)
    {
        // Writes only the first length bytes of values, starting at index 0.
        stream.Write(values, 0, length);
    }
    #endregion

    #region Component Extensions
    /// <summary>
    /// 경로에 설정된 컴포넌트를 반환합니다.
    /// </summary>
    public static T GetComp<T>(this MonoBehaviour mo, params string[] path_strs) where T : UnityEngine.Component
    {
        // With parts ("Panel", "Button"), this looks up Panel/Button relative to this object's
        // transform. A missing child yields null, which is handed back to the caller.
        UnityEngine.Transform target_trans = mo.transform.FindChild(string.Join("/", path_strs));

        if (target_trans == null)
        {
            return null;
        }

        return target_trans.GetComponent<T>();
    }

    /// <summary>
    /// 컴포넌트를 반환합니다.
    /// </summary>
    public static T GetComp<T>(this MonoBehaviour mo) where T : UnityEngine.Component
    {
        return mo.gameObject.GetComponent<T>();
    }
    #endregion

    #region MonoBehaviour Extensions
    public static T FGetComp<T>(this MonoBehaviour mo) where T : UnityEngine.Component
    {
        T target_comp = mo.gameObject.GetComponent<T>();

        if (target_comp != null)
        {
            return target_comp;
        }
        else
        {
            // Adds the component only when GetComponent finds none, so repeated calls reuse one
            // instance instead of stacking duplicates.
            return mo.gameObject.AddComponent<T>();
        }
    }

    public static T FGetComp<T>(this MonoBehaviour mo, params string[] path_strs) where T : UnityEngine.Component
    {
        UnityEngine.Transform target_trans = mo.transform.FindChild(string.Join("/", path_strs));

        if (target_trans == null)
        {
            // A missing path returns null rather than creating the child object; only the
            // component is ever added.
            return null;
        }

        T target_comp = target_trans.GetComponent<T>();

        if (target_comp != null)
        {
            return target_comp;
        }
        else
        {
            return target_trans.gameObject.AddComponent<T>();
        }
    }

    /// <summary>
    /// 경로에 설정된 게임오브젝트를 반환합니다.
    /// </summary>
    public static UnityEngine.GameObject GetGobj(this MonoBehaviour mo, params string[] path_strs)
    {
        UnityEngine.Transform target_trans = mo.transform.FindChild(string.Join("/", path_strs));

        if (target_trans == null)
        {
            return null;
        }

        return target_trans.gameObject;
    }

    public static void SetActiveR(this MonoBehaviour mo, bool IS_ACTIVE)
    {
        mo.gameObject.SetActive(IS_ACTIVE);
    }
    #endregion

    #region Component Extensions
    public static void SetActiveR<T>(this T com, bool IS_ACTIVE) where T : UnityEngine.Component
    {
        com.gameObject.SetActive(IS_ACTIVE);
    }
    #endregion

    #region GameObject Extensions
    public static UnityEngine.Component FGetComp(this UnityEngine.GameObject go, string comp_name)
    {
        // Same get-or-add rule as the generic versions, but the component type is given as a name
        // string.
        UnityEngine.Component temp = go.GetComponent(comp_name);

        if (temp != null)
        {
            return temp;
        }
        else
        {
            return go.AddComponent(comp_name);
        }
    }

    /// <summary>
    /// 오브젝트에서 입력된 타입에 해당되는 컴포넌트를 리턴, 없으면 생성
    /// </summary>
    public static T FGetComp<T>(this UnityEngine.GameObject go) where T : UnityEngine.Component
    {
        T temp = go.GetComponent<T>();

        if (temp != null)
        {
            return temp;
        }
        else
        {
            return go.AddComponent<T>();
        }
    }

    /// <summary>
    /// 오브젝트에서 입력된 타입에 해당되는 컴포넌트를 리턴, 없으면 생성
    /// </summary>
    public static T FGetComp<T>(this UnityEngine.GameObject go, params string[] path_strs) where T : UnityEngine.Component
    {
        UnityEngine.Transform target_trans = go.transform.FindChild(string.Join("/", path_strs));

        if (target_trans == null)
        {
            return null;
        }

        T target_comp = target_trans.GetComponent<T>();

        if (target_comp != null)
        {
            return target_comp;
        }
        else
        {
            return target_trans.gameObject.AddComponent<T>();
        }
    }


    /// <summary>
    /// 경로에 설정된 게임오브젝트를 반환합니다.
    /// </summary>
    public static UnityEngine.GameObject GetGobj(this UnityEngine.GameObject go, params string[] path_strs)
    {
        UnityEngine.Transform target_trans = go.transform.FindChild(string.Join("/", path_strs));

        if (target_trans == null)
        {
            return null;
        }

        return target_trans.gameObject;
    }

    /// <summary>
    /// 오브젝트에서 오브젝트를 붙임
    /// </summary>
    public static UnityEngine.GameObject AddChild(this UnityEngine.GameObject parent, UnityEngine.GameObject child)
    {
        UnityEngine.Transform _child_trans = child.transform;

        // Reparenting comes first so that the following local values are relative to the new
        // parent. Assigning parent keeps the world pose, so without the resets the child would
        // keep its old offset, rotation and scale.
        _child_trans.parent = parent.transform;

        _child_trans.localPosition = UnityEngine.Vector3.zero;
        _child_trans.localRotation = UnityEngine.Quaternion.identity;
        _child_trans.localScale = UnityEngine.Vector3.one;

        // Only the child's own layer is copied; its descendants keep theirs.
        child.layer = parent.layer;

        return child;
    }

    public static UnityEngine.Transform GetTrans(this UnityEngine.GameObject go, params string[] path_strs)
    {
        return go.transform.FindChild(string.Join("/", path_strs));
    }

    /// <summary>
    /// 게임 오브젝트의 가시성 설정
    /// </summary>
    public static void SetActiveR(this UnityEngine.GameObject go, bool IS_ACTIVE)
    {
        go.SetActive(IS_ACTIVE);
    }

    /// <summary>
    /// 게임 오브젝트와 모든 하위요소의 가시성 설정
    /// </summary>
    public static void SetActiveRC(this UnityEngine.GameObject go, bool is_active)
    {
        // Iterating a Transform enumerates its immediate child transforms, and each one's
        // GameObject goes through SetActiveR.
        foreach (UnityEngine.Transform foo in go.transform)
        {
            SetActiveR(foo.gameObject, is_active);
        }
    }
    #endregion

    #region UILabel Extensions
    /// <summary>
    /// UILabel의 텍스트를 설정합니다(ToString 자동 호출)
    /// </summary>
    public static void SetText(this UILabel lbl, object o)
    {
        // Non-string arguments such as ints pick this overload. A lone string argument resolves to
        // the string overload, and a string followed by more arguments resolves to the format
        // overload.
        lbl.text = o.ToString();
    }
    /// <summary>
    /// UILabel의 텍스트를 설정합니다(String type)
    /// </summary>
    public static void SetText(this UILabel lbl, string msg)
    {
        lbl.text = msg;
    }
    /// <summary>
    /// UILabel의 텍스트를 설정합니다(string.Format 자동 호출)
    /// </summary>
    public static void SetText(this UILabel lbl, string fmt_str, params object[] fmt_args)
    {
        // Follows string.Format rules, so SetText("{0}/{1}", 3, 10) shows 3/10.
        lbl.text = string.Format(fmt_str, fmt_args);
    }

    public static float GetTextWidth(this UILabel label)
    {
        // Multiplies the label's relative width by its x scale; for example, 4.5 times a scale of
        // 20 gives 90.
        return label.relativeSize.x * label.cachedTransform.localScale.x;
    }
    #endregion
    // 하나의 method로 합치면 함수 끝에 null이 들어갔을 때 처리를 할 수 없음 (해당되는 함수가 여러개 생김)

    public static void SetTextWithDots(this UILabel label, float limit_width, string label_text)
    {
        // The full text is set first so its width can be measured. Text that already fits within
        // limit_width is left as is.
        label.SetText(label_text);

        float this_width = label.GetTextWidth();

        if (this_width <= limit_width) return;

        const float ONE_SYMBOL_WIDTH = 23.47826f;

        string set_text = label.text;

        // Each pass drops the last character, trims trailing whitespace and re-measures, stopping
        // once the width plus ONE_SYMBOL_WIDTH is within limit_width. With limit_width 100, the
        // text is cut until its width is at most about 76.52.
        while ((this_width + ONE_SYMBOL_WIDTH) > limit_width)
        {
            set_text = set_text.Substring(0, set_text.Length - 1);
            // Trimming keeps the dots from following a space, giving "word..." rather than "word
            // ...".
            set_text = set_text.TrimEnd();
            label.SetText(set_text);
            this_width = label.GetTextWidth();
        }

        string pass_text = set_text + "...";
        label.SetText(pass_text);
    }

    #region EUIButtonIamge
    public static EUIImageButton AddEvent(this EUIImageButton btn, MonoBehaviour obj, string btn_src, string fn_str)
    {
        // The incoming btn is overwritten by the lookup of the slash path btn_src below obj, so
        // callers must use the returned button.
        btn = obj.transform.FindChild(btn_src).GetComponent<EUIImageButton>();
        btn.recieveObject = obj;
        btn.functionName = fn_str;
        return btn;
    }

    public static EUIImageButton AddClickEvent(this EUIImageButton btn, MonoBehaviour obj, string btn_src, string fn_str)
    {
        btn = obj.transform.FindChild(btn_src).GetComponent<EUIImageButton>();
        // Fills onclick_obj and onclick_func, a different field pair from the recieveObject and
        // functionName that AddEvent sets.
        btn.onclick_obj = obj;
        btn.onclick_func = fn_str;
        return btn;
    }

    public static EUIImageButton AddEvent(this EUIImageButton btn, MonoBehaviour obj, string base_path, string btn_name, string fn_str)
    {
        // Joins base_path and btn_name with one '/' and delegates to the three-argument AddEvent.
        return btn.AddEvent(obj, base_path + "/" + btn_name, fn_str);
    }
    #endregion

    #region UICheckbox
    public static UICheckbox AddEvent(this UICheckbox btn, MonoBehaviour obj, string btn_src, string fn_str)
    {
        btn = obj.transform.FindChild(btn_src).GetComponent<UICheckbox>();
        // The stored receiver is obj's GameObject, not the MonoBehaviour as in the image button
        // helpers.
        btn.eventReceiver = obj.gameObject;
        btn.functionName = fn_str;

        return btn;
    }
    #endregion

    #region UITweener
    /// <summary>
    /// UITweener에 이벤트를 설정해줍니다.
    /// </summary>
    public static void AddEvent(this UITweener ut, UnityEngine.GameObject reciver, string callback_str)
    {
        // Replaces any earlier receiver and finish callback name with these.
        ut.eventReceiver = reciver;
        ut.callWhenFinished = callback_str;
    }
    #endregion

    #region UIButtonMessage
    public static void AddEvent(this UIButtonMessage bm, UnityEngine.GameObject target, string functionName)
    {
        bm.target = target;
        bm.functionName = functionName;
    }
    #endregion

    #region List<object> for TableUtil
    public static T Get<T>(this List<object> lst, int idx)
    {
        T v = default(T);
        // An index at or beyond Count returns default(T), meaning 0, false or null, instead of
        // throwing. A stored null does the same.
        if (lst.Count <= idx) return v;
        object obj = lst[idx];
        if (obj == null) return v;

        // v holds default(T), so this test matches only when T is uint, because reference defaults
        // are null and match nothing. Convert lets a stored int 5 come back as 5u, where a direct
        // unboxing cast would throw InvalidCastException.
        if (v is uint)
            return (T)(object)System.Convert.ToUInt32(obj);

        // The same conversion for long, so a column stored as int can be read with Get<long>.
        if (v is long)
            return (T)(object)System.Convert.ToInt64(obj);

        // Any other T needs the stored object to already be that exact type; for example, a boxed
        // int read as float throws InvalidCastException.
        return (T)obj;
    }

    public static T Get<T>(this List<object> lst, Enum e)
    {
        // Convert.ToInt32 yields the enum member's value, so Get<int>(CARD_BIRTH.card_cost) reads
        // element 4.
        return lst.Get<T>(System.Convert.ToInt32(e));
    }

    public static T GetEnum<T>(this List<object> lst, Enum e) where T : struct, IConvertible
    {
        // The column is read as a string and parsed as a member name of T, so "EnableThenPlay"
        // with T as EnableCondition gives that member. A missing column gives null, which
        // Enum.Parse rejects with an exception.
        return (T)Enum.Parse(typeof(T), lst.Get<string>(System.Convert.ToInt32(e)));
    }
    #endregion

    #region Dictionary<string, object>
    public static T Get<T>(this Dictionary<string, object> dic, string key)
    {
        T v = default(T);
        // A missing key or a null value returns default(T). The uint and long conversions match
        // the List<object> version.
        if (!dic.ContainsKey(key)) return v;
        object obj = dic[key];
        if (obj == null) return v;

        if (v is uint)
            return (T)(object)System.Convert.ToUInt32(obj);

        if (v is long)
            return (T)(object)System.Convert.ToInt64(obj);

        return (T)obj;
    }
    #endregion
}
