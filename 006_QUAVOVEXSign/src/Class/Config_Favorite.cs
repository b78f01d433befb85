/*
 * Keeps favorite tags in an INI file beside the executable, in section "favorite", key
 * "SIGN_NAME", as entries that each end in '|' and are either a bare tag or "name,tag".
 * IinitConfig must run first because it sets configPath, which every profile call uses. On load it
 * rebuilds the favorites nodes from the stored tags. AddFavorite and RemoveFavorite edit the
 * stored text and apply the same change to two tree views. Buf holds the last value read and is
 * edited in place before being written back.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace QUAVOVEX.Sign.Class
{
    public class Config_Favorite
    {
        [DllImport("kernel32")]
        public static extern int GetPrivateProfileString(string sAppName, string sKeyName, string sDefault, StringBuilder sReturnedString, int nSize, string sFileName);

        [DllImport("kernel32")]
        public static extern int WritePrivateProfileString(string sAppName, string sKeyName, string sValue, string sFileName);

        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);


        public string configFileName = "config_favorite.ini";
        public string configPath = "";
        /// <summary>
        /// Holds what GetPrivateProfileString returns, and its 2048 capacity matches the nSize
        /// passed, so a longer stored list comes back truncated.
        /// </summary>
        private StringBuilder Buf = new StringBuilder(2048);
        string[] strs = null;
        string[] strs2 = null;
        TreeNode tn = null;

        public void IinitConfig(TreeView tv)
        {
            configPath = Application.StartupPath + "\\" + configFileName;

            FileInfo config = new FileInfo(configPath);

            if (config.Exists)
            {
                // A tree with exactly one top-level node skips loading.
                if (tv.Nodes.Count == 1)
                    return;

                GetPrivateProfileString("favorite", "SIGN_NAME", "", Buf, 2048, configPath);
                if (Buf.Length == 0)
                    return;

                if (Buf.ToString().Contains("|") == false)
                    strs = new string[] { Buf.ToString() };
                else
                    strs = Buf.ToString().Split('|');

                foreach (string s in strs)
                {
                    // The trailing '|' after the last entry leaves an empty final element.
                    if (s == "")
                    {
                        continue;
                    }

                    // For the entries in "Lease,12|7|", the loop reads tag 12 from index 1 of
                    // "Lease,12" and tag 7 from index 0 of "7".
                    strs2 = s.Split(',');
                    
                    if(strs2.Length == 1)
                        AddFavorite(null, tv, "", strs2[0], "init");
                    else
                        AddFavorite(null, tv, "", strs2[1], "init");
                }
            }
            else
            {
                FileStream fs_file = config.Create();
                fs_file.Close();
                // Writing the key with an empty value lets later reads return an empty string.
                WritePrivateProfileString("favorite", "SIGN_NAME", "", configPath);
            }
        }


        public void AddFavorite(TreeView tv_ori, TreeView tv, string addstr, string strTag, string type = "")
        {
            // Re-reading before each add means appends and duplicate checks use the file's current
            // content.
            GetPrivateProfileString("favorite", "SIGN_NAME", "", Buf, 2048, configPath);
            if (type != "init")
            {
                // The duplicate check matches a whole tag, preceded by '|', ',' or the start of the
                // text and followed by '|'.
                string bufAll = "|" + Buf.ToString();
                // With "12|name,7|" stored, bufAll is "|12|name,7|", so tag 7 matches ",7|", while
                // tag 1 matches neither "|1|" nor ",1|".
                if (bufAll.Contains("|" + strTag + "|") || bufAll.Contains("," + strTag + "|"))
                    return;
            }
            if (type == "init")
            {
                if (strTag == "")
                    return;

                // Only tags made entirely of digits are loaded.
                if(strTag.All(char.IsDigit) == false)
                    return;

                tn = tv.Nodes.Find("즐겨찾기", false)[0];
                string strName = "";


                // The display name comes from any second-level node whose Tag equals strTag, and
                // the last match found wins.
                foreach (TreeNode tn_par in tv.Nodes)
                {
                    foreach (TreeNode tn_ch in tn_par.Nodes)
                    {
                        if (tn_ch.Tag.ToString() == strTag)
                            strName = tn_ch.Text;
                    }
                }
                
                if (strName == "")
                    strName = "서식명 인식불가";

                // The node key equals its text, which is what RemoveFavorite looks up later.
                tn = tn.Nodes.Add(strName, strName);
                tn.Tag = strTag;
                tn.ImageKey = "star1";
                tn.SelectedImageKey = "star1";
            }
            else
            {
                // New entries are stored as a bare tag, so after a reload the name is looked up
                // again from the tree rather than taken from addstr.
                Buf.Append(strTag);
                Buf.Append("|");
                WritePrivateProfileString("favorite", "SIGN_NAME", Buf.ToString(), configPath);
                
                // When tv has no favorites node, only tv_ori gets the new node.
                if (tv.Nodes.Find("즐겨찾기", false).Length == 0)
                {
                    tn = tv_ori.Nodes.Find("즐겨찾기", false)[0];
                    tn = tn.Nodes.Add(addstr, addstr);
                    tn.Tag = strTag;
                    tn.ImageKey = "star1";
                    tn.SelectedImageKey = "star1";
                }
                else
                {
                    tn = tv.Nodes.Find("즐겨찾기", false)[0];
                    tn = tn.Nodes.Add(addstr, addstr);
                    tn.Tag = strTag;
                    tn.ImageKey = "star1";
                    tn.SelectedImageKey = "star1";

                    tn = tv_ori.Nodes.Find("즐겨찾기", false)[0];
                    tn = tn.Nodes.Add(addstr, addstr);
                    tn.Tag = strTag;
                    tn.ImageKey = "star1";
                    tn.SelectedImageKey = "star1";
                }
            }
        }


        public void RemoveFavorite(TreeView tv_ori, TreeView tv, string removestr, string strTag)
        {
            GetPrivateProfileString("favorite", "SIGN_NAME", "", Buf, 2048, configPath);

            // Removal matches both stored forms: "name,tag|" here and a bare "tag|" below.
            string a = removestr + "," + strTag + "|";

            if (Buf.ToString().Contains(a))
            {
                Buf.Replace(a, "");
                WritePrivateProfileString("favorite", "SIGN_NAME", Buf.ToString(), configPath);

                // Nodes are located by the key removestr, so it must equal the key used when the
                // node was added.
                tn = tv_ori.Nodes.Find("즐겨찾기", false)[0];
                tn = tn.Nodes.Find(removestr, false)[0];
                tn.Remove();
                if (tv.Nodes.Find("즐겨찾기", false).Length > 0)
                {
                    tn = tv.Nodes.Find("즐겨찾기", false)[0];
                    tn = tn.Nodes.Find(removestr, false)[0];
                    tn.Remove();
                }
            }
          
            // The leading '|' lets a tag at the start match the same way as the others: with
            // "7|12|" and tag 7, "|7|12|" becomes "|12|", and Substring(1) writes "12|".
            string bare = "|" + Buf.ToString();
            if (bare.Contains("|" + strTag + "|"))
            {
                bare = bare.Replace("|" + strTag + "|", "|");
                Buf.Clear();
                Buf.Append(bare.Substring(1));
                WritePrivateProfileString("favorite", "SIGN_NAME", Buf.ToString(), configPath);

                tn = tv_ori.Nodes.Find("즐겨찾기", false)[0];
                tn = tn.Nodes.Find(removestr, false)[0];
                tn.Remove();
                if (tv.Nodes.Find("즐겨찾기", false).Length > 0)
                {
                    tn = tv.Nodes.Find("즐겨찾기", false)[0];
                    tn = tn.Nodes.Find(removestr, false)[0];
                    tn.Remove();
                }
            }
        }
    }
}
