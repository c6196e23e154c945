/*
 * Loads localized patch-screen text. For each value of enum T, LoadTable reads the encrypted JSON
 * resource named by path plus that value's name, then stores the object under the same key. It
 * also splits the numeric part of the PATCH_TIP_LOCALE keys into tip ids and story ids. GetLocale
 * looks up a string by category and sequence for the configured country, and UnLoadTipTable clears
 * everything so that a later LoadTable reloads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PatchTip
{
    const int START_STORY_INDEX = 1000;

    Dictionary<string, Dictionary<string, object> > patch_locale;
    public List<int> tip_ids;
    public List<int> story_ids;
    
    public void LoadTable<T>(string path)
    {
        if ( patch_locale == null )
            patch_locale = new Dictionary<string, Dictionary<string, object> >();
       
        // A non-empty table means it was already loaded, so repeat calls do nothing until
        // UnLoadTipTable.
        if ( patch_locale.Count != 0 ) return;

        foreach( T locale_category in Enum.GetValues( typeof(T) ) )
        {
            string category_locale_name = locale_category.ToString();

            TextAsset asset = Resources.Load(path + category_locale_name) as TextAsset;
            string patchTerms = App.crypto.ClientDecrypt(asset.bytes);
            var dic = MiniJSON.Json.Deserialize(patchTerms) as Dictionary<string, object>;
            patch_locale[ category_locale_name ] = dic[category_locale_name]  as Dictionary<string, object>;
        }

        tip_ids   = new List<int>();
        story_ids = new List<int>();

        // T must include a PATCH_TIP_LOCALE value, and every key in it needs a '-' before its
        // number.
        Dictionary<string, object>.KeyCollection key = patch_locale["PATCH_TIP_LOCALE"].Keys;

        foreach(string k in key)
        {
            string head = k.Split('-')[1];
            int number = 0;
            if ( int.TryParse(head, out number) )
            {
                // Numbers above 1000 are story ids; 1000 itself and lower are tips.
                if ( number > START_STORY_INDEX )
                    story_ids.Add(number);
                else
                    tip_ids.Add(number);
            }
        }
    }

    public void UnLoadTipTable()
    {
        if ( patch_locale != null )
        {
            patch_locale.Clear();
            patch_locale = null;
        }
    }

    public int TipCount()
    {
        return tip_ids.Count;
    }

    public string GetLocale(Enum e, string seq)
    {
        string enum_str = e.ToString();

        Dictionary<string, object> category_dic = patch_locale[ enum_str];

        // The key prefix is the enum name up to its first '_': PATCH_TIP_LOCALE with seq "5" looks
        // up "PATCH-5".
        string head = enum_str.Split('_')[0];
        string key = string.Format("{0}-{1}", head, seq);

        if ( !category_dic.ContainsKey(key) )
            return string.Empty;

        List<object> txt_list = category_dic[ key] as List<object>;
        // Each entry lists text per country, where country code 1 maps to index 0.
        object str = txt_list[ (int)App.conf.country_code - 1];

        if ( str == null ) return string.Empty;

        return str.ToString(); 
    }
    
}
