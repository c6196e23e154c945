/*
 * Drives asset patching. The server manifest and the local manifest are decrypted lines of the
 * form name|size|md5. Entries that are missing locally or differ become need_patch_infos. After a
 * successful run the server manifest is saved locally, so the next comparison starts from it.
 * Init, SetPatchServerURL, SetPatchDir and SetPatchType fill static paths that every URL, Save and
 * GetLocalPath call reads, so they must run first. IsPatched checks a downloaded file by size and
 * MD5, and SetNextScene picks the next screen once nothing is left to download.
 */
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using System;
using UnityEngine;
using MiniJSON;

public class PatchInfo
{
    public string fname;
    public string bytes;
    public string md5;
}

public class Patch
{
    /// <summary>
    /// A manifest entry whose name contains this text gets a whole-file MD5 in IsPatched.
    /// </summary>
    const string PATCH_CLIENT_DATA_DIR = "client_data";

    public bool is_on_preloading;
    public bool is_pass_login;
    public bool is_check_complete;

    public readonly string PATCH_INFO_FNAME = "info.txt";
    public readonly string PATCH_MD5_TUTO_FNAME = "patch_and_tuto.bytes";
    public readonly string PATCH_MD5_GAME_FNAME = "patch_and.bytes";
    public readonly string PATCH_MD5_SND_FNAME = "patch_and.bytes";

    /// <summary>
    /// Static, so every Patch instance shares the same server, directory, local root and manifest
    /// name.
    /// </summary>
    public static string PATCH_DIR;
    public static string PATCH_LOCAL;
    public static string PATCH_SERVER;
    public static string PATCH_MD5_FNAME;
    public static Def.PATCHTYPE curPatchType;

    public List<PatchInfo> need_patch_infos;
    byte[] s_patch_bytes;
    /// <summary>
    /// -1 means no manifest is loaded; otherwise it holds the server entry count, not the count
    /// still needed.
    /// </summary>
    public int total_patch_cnt = -1;

    public Def.PATCHTYPE CurPatchType{get{return curPatchType;}}
    public bool IsNeedPatching { get { return need_patch_infos != null && need_patch_infos.Count != 0; } }
    public bool IsPassLogin { get { return is_pass_login; } }
    public bool IsCheckComplete { get { return is_check_complete; } }

    public void Init()
    {
        Patch.PATCH_LOCAL = UnityEngine.Application.persistentDataPath;
        if ( !Directory.Exists(PATCH_LOCAL) )
            Directory.CreateDirectory(PATCH_LOCAL);
    }

    public void SetPatchServerURL(string serv_url)
    {
        DebugEmptyLogger.Log(serv_url);
        PATCH_SERVER = serv_url;
    }

    public void SetPatchDir(string dir)
    {
        Patch.PATCH_DIR = dir;
    }

    public void SetPatchType(Def.PATCHTYPE patchType)
    {
        // A type without a case here leaves PATCH_MD5_FNAME as it was.
        Patch.curPatchType = patchType;
        switch(Patch.curPatchType)
        {
        case Def.PATCHTYPE.TUTORIAL:
            Patch.PATCH_MD5_FNAME = PATCH_MD5_TUTO_FNAME;
            break;
        case Def.PATCHTYPE.GAMEIMAGE:
            Patch.PATCH_MD5_FNAME = PATCH_MD5_GAME_FNAME;
            break;
        case Def.PATCHTYPE.SOUND:
            Patch.PATCH_MD5_FNAME = PATCH_MD5_SND_FNAME;
            break;
        }
        DebugEmptyLogger.Log("PATCH_MD5_FNAME:" + PATCH_MD5_FNAME);
    }

    public WWW GetServerInfoWWW()
    {
        // The tick count makes each request URL distinct.
        return new WWW(string.Format( "{0}/{1}?p={2}", PATCH_SERVER, PATCH_INFO_FNAME, DateTime.Now.Ticks ));
    }

    public WWW GetServerWWW(string name)
    {
        DebugEmptyLogger.Log(string.Format( "{0}/{1}/{2}?p={3}", PATCH_SERVER, PATCH_DIR, name, DateTime.Now.Ticks ));
        return new WWW(string.Format( "{0}/{1}/{2}?p={3}", PATCH_SERVER, PATCH_DIR, name, DateTime.Now.Ticks ));
    }

    public WWW GetLocalTextureWWW(string name)
    {
        return new WWW(string.Format("file://{0}/and/{1}.bundle", PATCH_LOCAL, name));
    }

    public WWW GetLocalSoundWWW(string sound_name)
    {
        return new WWW(string.Format("file://{0}/and/snd_{1}.bundle", PATCH_LOCAL, sound_name));
    }
    
    public string GetLocalSoundPath(string sound_name)
    {
        return string.Format("{0}/and/snd_{1}.bundle", PATCH_LOCAL, sound_name);
    }

    public WWW GetClientDataWWW(string fname)
    {
        return new WWW(string.Format("file://{0}/client_data/{1}", PATCH_LOCAL, fname));
    }

    public void Save(string name, byte[] bytes)
    {
        string fpath = string.Format("{0}/{1}", PATCH_LOCAL, name);

        // Resolves names such as "../x" before writing and throws for any path that lands outside
        // PATCH_LOCAL.
        if ( !IsInsideLocalDir(fpath) )
            throw new ArgumentException("Patch file name points outside the local data folder: " + name);

        string dir = Path.GetDirectoryName(fpath);
        if ( !Directory.Exists(dir) )
            Directory.CreateDirectory(dir);

        File.WriteAllBytes(fpath, bytes);
    }

    static bool IsInsideLocalDir(string fpath)
    {
        // The trailing separator keeps a sibling folder such as "/data/app2" from passing as being
        // inside "/data/app". An empty PATCH_LOCAL falls back to the root.
        string base_dir = Path.GetFullPath(string.IsNullOrEmpty(PATCH_LOCAL) ? "/" : PATCH_LOCAL)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full_path = Path.GetFullPath(fpath);
        return full_path.StartsWith(base_dir, StringComparison.Ordinal);
    }

    public void SetNextScene()
    {
        DebugEmptyLogger.Log("App.patch.IsNeedPatching = false");
        switch(App.patch.CurPatchType)
        {
        case Def.PATCHTYPE.TUTORIAL:
            DebugEmptyLogger.Log("nothing down patch list ==> patch Type is tutorial!! " +        PreviewLabs.PlayerPrefs.GetInt("COMPLETE_FIRST_TUTORIAL"));
            // Unless the stored flag is 2, the game manifest's presence decides: without it the
            // user goes to the title, and with it the game-image patch starts.
            if(PreviewLabs.PlayerPrefs.GetInt("COMPLETE_FIRST_TUTORIAL") != 2)
            {
                DebugEmptyLogger.Log("need to tutorial play");
                if(!File.Exists(App.patch.GetLocalPath(App.patch.PATCH_MD5_GAME_FNAME)))
                {
                    DebugEmptyLogger.Log("NO Exists : App.patch.PATCH_MD5_GAME_FNAME");
                    App.sm.Replace("pnl_title");
                }
                else 
                {
                    DebugEmptyLogger.Log("already tutorial completed user // application update user");
                    App.patch.SetPatchType(Def.PATCHTYPE.GAMEIMAGE);
                    if(App.sm.PeekComp<ScMD5>() == null)
                    {
                        // ScMD5 is pushed only when it is not already on top, and excutableAwake
                        // is cleared before StartPatch is called.
                        App.sm.PushCom<ScMD5>("pnl_md5_check");
                        App.sm.PeekComp<ScMD5>().excutableAwake = false;
                    }
                    App.sm.PeekComp<ScMD5>().StartPatch(Def.PATCHTYPE.GAMEIMAGE);
                }
            }
            else
            {
                DebugEmptyLogger.Log("already tutorial completed user // application update user");
                App.patch.SetPatchType(Def.PATCHTYPE.GAMEIMAGE);
                if(App.sm.PeekComp<ScMD5>() == null)
                {
                    App.sm.PushCom<ScMD5>("pnl_md5_check");
                    App.sm.PeekComp<ScMD5>().excutableAwake = false;
                }
                App.sm.PeekComp<ScMD5>().StartPatch(Def.PATCHTYPE.GAMEIMAGE);
            }

            break;
        case Def.PATCHTYPE.GAMEIMAGE:
            DebugEmptyLogger.Log("nothing down patch list ==> patch Type is gameImage!!");

            App.patch.is_check_complete = true;
            // A player who signed in before the check goes on into the game, not back to the title;
            // the flag is spent, so a later check (after a sign-out) goes to the title.
            if (App.patch.IsPassLogin)
            {
                App.patch.is_pass_login = false;
                App.lp.ReqMyInfo();
            }
            else
                App.sm.Replace("pnl_title");
            break;
        case Def.PATCHTYPE.SOUND:
            // Sound patching leaves the scene unchanged.
            break;
        }
    }

    public bool IsPatched(PatchInfo pi)
    {
        string path = GetLocalPath(pi.fname);

        if ( File.Exists(path) )
        {
            FileInfo fi = new FileInfo(path);

            // Size is compared as text against the manifest field, and the hash is computed only
            // when the sizes match.
            if ( fi.Length.ToString() == pi.bytes )
            {
                if ( pi.fname.Contains(PATCH_CLIENT_DATA_DIR) )
                {
                    // Files under client_data are always hashed whole; all others go through
                    // GetMD5HashFromFile, which samples large files.
                    if ( pi.md5 == GetFullMD5HashFromFile(path) )
                        return true;
                }
                else
                {
                    if ( pi.md5 == GetMD5HashFromFile(path) )
                        return true;
                }
            }
        }

        return false;
    }

    public void LinkTexture(Material mat)
    {
        if ( is_on_preloading ) 
             return;

        if (mat == null || mat.mainTexture != null )
            return;

        if( App.am.IsUsedSingleAtlas(mat.name) )
            return;

        GoTextureLinker.Inst.LinkTexture(mat);
    }

    public void LinkTexture(UISprite sprite)
    {
        if ( is_on_preloading ) 
            return;

        if (sprite == null || sprite.material.mainTexture != null)
            return;
        
        GoTextureLinker.Inst.LinkTexture(sprite);
    }
    
    public List<PatchInfo> GetPatchInfos(string text)
    {
        // Each line, the last included, needs at least three '|' fields. md5 is trimmed so that a
        // '\r' from CRLF text drops out: "a.bundle|2048|abc\r" gives fname "a.bundle", bytes
        // "2048" and md5 "abc".
        string[] lines = text.Trim().Split('\n');
        List<PatchInfo> pis = new List<PatchInfo>();

        foreach(string line in lines)
        {
            string[] tokens = line.Split('|');
            PatchInfo pi = new PatchInfo() 
                { 
                    fname   = tokens[0],
                    bytes   = tokens[1],
                    md5     = tokens[2].Trim()
                };

            pis.Add(pi);
        }

        return pis;
    }
 
    public string GetLocalPath(string name)
    {
        return string.Format("{0}/{1}", PATCH_LOCAL, name);
    }

    public WWW GetLocalWWW(string name)
    {
        return new WWW("file://" + GetLocalPath(name));
    }

    public List<PatchInfo> GetNeedPatchInfos(List<PatchInfo> s_patch_infos, List<PatchInfo> c_patch_infos)
    {
        List<PatchInfo> nt_pis = new List<PatchInfo>();

        //서버에 해당하는 정보가 없어도 등이 올수 있기 때문에 서버 정보만 가지고 반복해야된다.
        int c_cnt = 0;
        var cp = new Dictionary<string, PatchInfo>();

        foreach(PatchInfo pi in c_patch_infos)
        {
            // A repeated local name keeps its last entry.
            cp[pi.fname] = pi;
            c_cnt ++;
        }
        
        // Only server entries are walked, so a file listed only locally is never returned. An
        // entry is skipped when the local manifest records the same size and md5, judged from the
        // manifests alone and not from the files on disk.
        foreach(PatchInfo pi in s_patch_infos)
        {
            string fname = pi.fname;

            if ( cp.ContainsKey( fname) )
            {
                PatchInfo local_pi = cp[fname];
                if ( local_pi.bytes == pi.bytes && local_pi.md5 == pi.md5 ) continue;
            }
            
            nt_pis.Add(pi);
        }

        return nt_pis;
    }

    public void UpdateNeedPatchInfos(byte[] s_patch_bytes, byte[] c_patch_bytes)
    {
        // Kept so that RefreshPatchInfo can later save these exact bytes as the new local
        // manifest.
        this.s_patch_bytes = s_patch_bytes;

        string sp = App.crypto.ClientDecrypt(this.s_patch_bytes);
        List<PatchInfo> s_patch_infos = GetPatchInfos(sp);

        if ( c_patch_bytes == null )
        {
            // With no local manifest, every server entry needs downloading.
            this.need_patch_infos = s_patch_infos;
        }
        else
        {
            string cp = App.crypto.ClientDecrypt(c_patch_bytes);
            List<PatchInfo> c_patch_infos = GetPatchInfos(cp);
            this.need_patch_infos = GetNeedPatchInfos(s_patch_infos, c_patch_infos);
        }

        total_patch_cnt = s_patch_infos.Count;

    }

    public void RefreshPatchInfo(bool is_error = false)
    {
        // On error the old local manifest stays, so the next check lists the same files again.
        if ( !is_error )
            Save(PATCH_MD5_FNAME, s_patch_bytes);

        need_patch_infos  = null;
        s_patch_bytes     = null;
        total_patch_cnt   = -1;
    }

    string GetMD5HashFromFile(string fpath)
    {
        int MAX_SIMPLE_MD5_BYTES = 1024;

        FileInfo fi = new FileInfo(fpath);
        long len = fi.Length;

        // At 2048 bytes or more the head and tail 1 KB samples cannot overlap. A 5000-byte file is
        // hashed from bytes 0–1023 and 3976–4999.
        bool is_big_file = (len >= MAX_SIMPLE_MD5_BYTES * 2);//1K로 파일을 짜르기 때문에
    
        if (is_big_file )
            return GetSimpleMD5HashFromFile(fpath);
        else 
            return GetFullMD5HashFromFile(fpath);
    }

    string GetSimpleMD5HashFromFile(string fpath)
    {
        int MAX_SIMPLE_MD5_BYTES = 1024;

        StringBuilder sb = new StringBuilder();

        FileStream fs = File.OpenRead(fpath);

        BinaryReader br = new BinaryReader(fs);
        byte[] head_bytes = br.ReadBytes(MAX_SIMPLE_MD5_BYTES);

        // Seeks to 1024 bytes before the end, so the tail sample is always the last full kilobyte.
        br.BaseStream.Seek(-MAX_SIMPLE_MD5_BYTES, SeekOrigin.End);
        byte[] tail_bytes = br.ReadBytes(MAX_SIMPLE_MD5_BYTES);

        byte[] target = new byte[head_bytes.Length + tail_bytes.Length];
        Buffer.BlockCopy(head_bytes, 0, target, 0, head_bytes.Length);
        Buffer.BlockCopy(tail_bytes, 0, target, head_bytes.Length, tail_bytes.Length);

        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] data_md5 = md5.ComputeHash(target);

        for(int i = 0; i < data_md5.Length; ++i)
        {
            // "x2" gives lowercase two-digit hex, 32 characters for the 16-byte MD5, to match the
            // manifest's text.
            sb.Append(data_md5[i].ToString("x2"));
        }
        
        br.Close();
        fs.Close();

        return sb.ToString();
    }

    string GetFullMD5HashFromFile(string fpath)
    {
        FileStream fs = File.OpenRead(fpath);
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] data_md5 = md5.ComputeHash(fs);

        fs.Close();

        StringBuilder sb = new StringBuilder();
        for(int i = 0; i < data_md5.Length; ++i)
        {
            sb.Append(data_md5[i].ToString("x2"));
        }

        return sb.ToString();
    }
}
