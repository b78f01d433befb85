/*
 * Static helpers for a WinForms client that works with form (서식) lists, patient grids and document
 * lists. TreeBindData2 is the main path: it narrows a server item list to the user's categories
 * and caches it under doc_list, or restores that cache when offline. It then builds a scratch
 * TreeView, copies it into tree_ori and from there into the visible tree, and fills a dic_서식
 * dictionary of code→name pairs. TreeSearch later rebuilds the visible tree from tree_ori. Shared
 * state lives in MainViewer and Global statics, and the TEST_EMR_SERVER and SERVER_SET|USER config
 * values choose per-site branches. The grid layout methods must run before EMR_DB_FALSE_DATA and
 * TableColumnRowWidth_AutoSize, because those need the bound DataTable and its named columns.
 */
using DORLERIO.eForm.NetUtility;
using DORLERIO.eForm.NetUtility.Dto;
using fastJSON;
using Oracle.ManagedDataAccess.Client;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace QUAVOVEX.Sign.Class
{
    /// <summary>
    /// The class is static and non-generic so that TreeBindData2, CopyTree, CopyChilds and
    /// SortAlphaNumeric can be extension methods. It declares no fields, so every member works only
    /// on its arguments plus MainViewer, Global, config values and folders under
    /// Application.StartupPath.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Matches three fixed keys ignoring case, so "HOS_LOGO" is excluded just like "hos_logo".
        /// A null or empty key is kept, not excluded.
        /// </summary>
        private static bool IsExcludedLogKey(string key)
        {
            if (string.IsNullOrEmpty(key)) return false;
            if (key.Equals("hos_sign_login", StringComparison.OrdinalIgnoreCase)) return true;
            if (key.Equals("hos_sign_1", StringComparison.OrdinalIgnoreCase)) return true;
            if (key.Equals("hos_logo", StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        /// <summary>
        /// Returns a lazy filter that runs only when the result is enumerated, so entries added to
        /// source before then are seen. A null source throws ArgumentNullException at once from
        /// Enumerable.Where. The remaining pairs come out in the dictionary's enumeration order.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> FilterLogItems(Dictionary<string, string> source)
        {
            return source.Where(kv => !IsExcludedLogKey(kv.Key));
        }

        /// <summary>
        /// Resolves a form code and name from sign_code, which may hold either. A numeric value is
        /// tried as a code first and anything else as a name, and each path falls back to the other
        /// reading when the MainViewer.dic_서식 lookup misses. Both outs start empty, but either can
        /// end up null when both lookups miss.
        /// </summary>
        public static void GetFormCodeAndName(string sign_code, Dictionary<string, string> rowdata, out string formcode, out string formnm)
        {
            formcode = "";
            formnm = "";

            int num;
            // int.TryParse accepts surrounding whitespace and a sign and rejects values outside
            // the int range. So "0123" takes the code path, while "99999999999" takes the name
            // path even if it is a key.
            bool isNum = int.TryParse(sign_code, out num);//숫자면 true, 아니면 false

            if (isNum) //서식코드인 경우,
            {
                formcode = sign_code;
                // FirstOrDefault on a KeyValuePair sequence yields the default pair when nothing
                // matches, and that pair's Value is null. Example: "1203" with an entry
                // "1203"→name gives that name; without the entry formnm becomes null and the
                // fallback below runs.
                formnm = (MainViewer.dic_서식.Where<KeyValuePair<string, string>>(x => x.Key == sign_code).FirstOrDefault()).Value;

                // Here only a missing name can trigger the fallback, since formcode holds the
                // parsed number. The fallback needs rowdata to contain "서식명", or the indexer
                // throws KeyNotFoundException. If that name is not a value in the dictionary,
                // formcode becomes null.
                if ((formcode == "" || formcode == null) || (formnm == "" || formnm == null)) //정상적으로 서식명을 찾지 못했을 경우,
                {
                    formcode = (MainViewer.dic_서식.Where<KeyValuePair<string, string>>(x => x.Value == rowdata["서식명"]).FirstOrDefault()).Key; //서식명을 가지고 서식코드를 찾는다. 이게 안전빵이다.
                    formnm = rowdata["서식명"];
                }
            }
            else
            {
                // The reverse lookup takes the first key in dictionary enumeration order whose
                // value equals sign_code. So two codes sharing one name resolve to whichever is
                // enumerated first.
                formcode = (MainViewer.dic_서식.Where<KeyValuePair<string, string>>(x => x.Value == sign_code).FirstOrDefault()).Key;
                formnm = sign_code;

                // When the name is not a value, sign_code is retried as a key. A miss there leaves
                // formnm null while formcode keeps sign_code.
                if ((formcode == "" || formcode == null) || (formnm == "" || formnm == null)) //정상적으로 서식명을 찾지 못했을 경우,
                {
                    formcode = sign_code;
                    formnm = (MainViewer.dic_서식.Where<KeyValuePair<string, string>>(x => x.Key == sign_code).FirstOrDefault()).Value;
                }
            }
        }

        /// <summary>
        /// Counts the page elements of a cached form document. The first item in
        /// MainViewer.treeData that is a "form" with ItemName equal to formnm gives the file
        /// doc_save\{ItemId}_{ItemCode}. Returns 0 when no item matches or the file is absent. A
        /// file that is not well-formed XML makes XmlDocument.Load throw.
        /// </summary>
        public static int GetPageCountByFormName(string formnm)
        {
            int pageCount = 0;

            // The folder is created on demand so the path below can be built. A newly created
            // folder holds no file, so the result is then 0.
            var docSaveDir = new DirectoryInfo(Application.StartupPath + "\\doc_save");
            if (!docSaveDir.Exists) docSaveDir.Create();

            CategoryItemDto dto = null;
            foreach (var item in MainViewer.treeData)
            {
                // The name comparison is exact and case-sensitive. Because && short-circuits,
                // ItemName.ToString() is reached only for form items, and a null name there
                // throws.
                if (item.ItemType == "form" && 
                    item.ItemName.ToString() == formnm)
                {
                    dto = item;
                    break;
                }
            }

            if (dto != null)
            {
                var filePath = System.IO.Path.Combine(docSaveDir.FullName, dto.ItemId.ToString() + "_" + dto.ItemCode);
                if (File.Exists(filePath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(filePath);
                    // The XPath counts every page that is a child of order, which is a child of
                    // pagemanager, wherever pagemanager appears in the document. For example, two
                    // such order blocks with 3 pages each give 6.
                    var nodes = doc.SelectNodes("//pagemanager/order/page");
                    pageCount = nodes.Count;
                }
            }
            return pageCount;
        }

        public static int GetPageCountByDoc(string str)
        {
            int pageCount = 0;
            // XmlSearch evaluates "document" from the document node, so str must have a root
            // element named document that carries both attributes; otherwise it throws.
            string lsDocId = XmlSearch(str, "id", "document");
            string lsDocVer = XmlSearch(str, "version", "document");

            var docSaveDir = new DirectoryInfo(Application.StartupPath + "\\doc_save");
            if (!docSaveDir.Exists) docSaveDir.Create();

            string filePath = System.IO.Path.Combine(docSaveDir.FullName, lsDocId + "_" + lsDocVer);

            if (File.Exists(filePath))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(filePath);
                var nodes = doc.SelectNodes("//pagemanager/order/page");
                pageCount = nodes.Count;
            }
            return pageCount;
        }

        /// <summary>
        /// Builds the form tree and the form dictionaries for userId. When data is non-null it
        /// narrows data to the user's categories and writes a cache; when data is null it restores
        /// that cache. It then fills a scratch tree, copies it into tree_ori and tree, and fills
        /// dic_서식 according to TEST_EMR_SERVER. It returns the list used, or null after a message
        /// node, a message box or an application exit. tree and tree_ori are appended to, never
        /// cleared here.
        /// </summary>
        public static List<DORLERIO.eForm.NetUtility.Dto.CategoryItemDto> TreeBindData2(this System.Windows.Forms.TreeView tree, List<DORLERIO.eForm.NetUtility.Dto.CategoryItemDto> data, string userId, System.Windows.Forms.TreeView tree_ori, Dictionary<string, string> dic_서식)
        {
            TreeNode node = null;

            System.Windows.Forms.TreeView tmpTree = new System.Windows.Forms.TreeView();
            // Holds form names as both key and value. Add throws on a second equal name, which is
            // how duplicate forms are rejected, and the collected names then feed the per-server
            // code mapping.
            Dictionary<string, string> dic = new Dictionary<string, string>();

            // An empty list means the server returned nothing, so no cache is written. A null list
            // is the offline signal handled further down.
            if (data != null && data.Count == 0) //온라인 상황에서 로그인시,
            {
                tree.Nodes.Add("서버에 연결하지 못했거나 서식목록이 없습니다.");
                return null;
            }
            else
            {
                // The per-user cache is one file per userId in doc_list under StartupPath, and the
                // folder is created on demand.
                var doc_list = Application.StartupPath + "\\doc_list";
                if (!Directory.Exists(doc_list))
                    Directory.CreateDirectory(doc_list);

                // Level 1 holds the top-level categories (ParentItemId 1) chosen for this user,
                // and level 2 holds their children. These id arrays decide which categories and
                // forms reach the tree.
                long[] arr_lv_1_Id = null;
                long[] arr_lv_2_Id = null;
                IEnumerable<DORLERIO.eForm.NetUtility.Dto.CategoryItemDto> yyytree = null;
                IEnumerable<DORLERIO.eForm.NetUtility.Dto.CategoryItemDto> yyytree_lv2 = null;
                IEnumerable<DORLERIO.eForm.NetUtility.Dto.CategoryItemDto> noyytree = null;
                
                if (data != null) //온라인 로그인 상황에서는,
                {
                    // For the two user ids checked here, a category is chosen when the digits in
                    // the first three characters of its ItemName are exactly "0" or "1". For
                    // example, "1. x" gives "1" and is chosen, while "01_x" gives "01" and is not.
                    // Substring throws for names shorter than three characters, but only for
                    // top-level categories, since && short-circuits.
                    if (userId == "cst0" || userId == "cst1")
                    {
                        arr_lv_1_Id = (from w in data where w.ParentItemId == 1 && w.ItemType == "category" && (Regex.Replace(w.ItemName.Substring(0, 3), @"[^0-9]", "") == "0" || Regex.Replace(w.ItemName.Substring(0, 3), @"[^0-9]", "") == "1") select w.ItemId).ToArray();//의약진료사무 index:0, 간호사무 index:1 
                        yyytree = (from w in data where w.ParentItemId == 1 && w.ItemType == "category" && (Regex.Replace(w.ItemName.Substring(0, 3), @"[^0-9]", "") == "0" || Regex.Replace(w.ItemName.Substring(0, 3), @"[^0-9]", "") == "1") select w).ToArray();
                    }
                    else
                    {
                        // For other users, the prefix digits must equal all digits in userId. For
                        // example, "cst12" keeps a category named "12_x" but drops "012_x", whose
                        // prefix yields "012".
                        arr_lv_1_Id = (from w in data where w.ParentItemId == 1 && w.ItemType == "category" && Regex.Replace(w.ItemName.Substring(0, 3), @"[^0-9]", "") == Regex.Replace(userId, @"[^0-9]", "") select w.ItemId).ToArray();//아이템코드를 리스트에서 찾아서 라인만 넘겨준다.
                        yyytree = (from w in data where w.ParentItemId == 1 && w.ItemType == "category" && Regex.Replace(w.ItemName.Substring(0, 3), @"[^0-9]", "") == Regex.Replace(userId, @"[^0-9]", "") select w).ToArray(); //아이템코드를 리스트에서 찾아서 라인만 넘겨준다
                    }

                    // With one level-1 category, every child counts as level 2 whatever its type.
                    // With two, only category children count. Zero, or three or more, matches stop
                    // with a message box and null before any cache is written.
                    if (arr_lv_1_Id.Length == 1)
                    {
                        arr_lv_2_Id = (from w in data where w.ParentItemId == arr_lv_1_Id[0] select w.ItemId).ToArray();
                        // yyytree_lv2 is a deferred query, not an array, so every later
                        // enumeration re-reads data. The RemoveAll below therefore changes what it
                        // yields, while arr_lv_2_Id is already fixed here.
                        yyytree_lv2 = (from w in data where w.ParentItemId == arr_lv_1_Id[0] select w);
                    }
                    else if (arr_lv_1_Id.Length == 2)
                    {
                        arr_lv_2_Id = (from w in data where (w.ParentItemId == arr_lv_1_Id[0] || w.ParentItemId == arr_lv_1_Id[1]) && w.ItemType == "category" select w.ItemId).ToArray();
                        yyytree_lv2 = (from w in data where (w.ParentItemId == arr_lv_1_Id[0] || w.ParentItemId == arr_lv_1_Id[1]) && w.ItemType == "category" select w);
                    }
                    else
                    {
                        MessageBox.Show("프로그램 오류가 생겼습니다. 재실행하거나 중앙정보기술로 문의해주십시오. - arr_lv_1_Id >= 3");
                        return null;
                    }

                    // Removes top-level items and items without ItemCode from the caller's list
                    // itself. Because yyytree_lv2 is deferred, level-2 items removed here also
                    // drop out of the cache, yet their ids stay in arr_lv_2_Id.
                    data.RemoveAll(x => x.ItemCode == null || x.ParentItemId == 1);
                    var temparr_lv_2_Id = yyytree_lv2.Select(x => x.ItemId).ToArray();
                    // Keeps only forms whose parent is a surviving level-2 item. This set is what
                    // the cache stores as forms; the online tree below is built from all of data.
                    noyytree = (from w in data where w.ItemType == "form" && temparr_lv_2_Id.Contains(w.ParentItemId) select w).ToArray();

                    //파일에 쓰기전 직렬화
                    #region DataContractSerializer 방식
                    using (System.IO.Stream stream = System.IO.File.Create(doc_list + "\\" + userId))
                    {
                        // The cache is a five-slot list read back by position: [0] userId, [1]
                        // level-1 ids, [2] level-2 ids, [3] level-2 items and [4] forms. The
                        // offline branch casts each slot by index, so this order and these types
                        // must stay in step with it.
                        List<object> _listBinary = new List<object>();
                        _listBinary.Add(userId);
                        _listBinary.Add(arr_lv_1_Id);
                        _listBinary.Add(arr_lv_2_Id);
                        // Items are copied into DocData because the serializer knows only long[]
                        // and List<DocData> beyond its root type and primitives like string. Every
                        // slot must be one of those.
                        List<DocData> yyyTreeObject = new List<DocData>();
                        foreach (var item in yyytree_lv2)
                        {
                            DocData obj = new DocData();
                            obj.ItemCode = item.ItemCode;
                            obj.ItemId = item.ItemId;
                            obj.ItemName = item.ItemName;
                            obj.ItemType = item.ItemType;
                            obj.ParentItemId = item.ParentItemId;
                            yyyTreeObject.Add(obj);
                        }
                        _listBinary.Add(yyyTreeObject);
                        List<DocData> noyyyTreeObject = new List<DocData>();
                        foreach (var item in noyytree)
                        {
                            DocData obj = new DocData();
                            obj.ItemCode = item.ItemCode;
                            obj.ItemId = item.ItemId;
                            obj.ItemName = item.ItemName;
                            obj.ItemType = item.ItemType;
                            obj.ParentItemId = item.ParentItemId;
                            noyyyTreeObject.Add(obj);
                        }
                        _listBinary.Add(noyyyTreeObject);
                        // Reading must use the same root type and known-type list. File.Create
                        // overwrites the cache on every online login.
                        DataContractSerializer _serializer = new DataContractSerializer(typeof(List<object>), new Type[] { typeof(long[]), typeof(List<DocData>) });
                        _serializer.WriteObject(stream, _listBinary);
                        stream.Flush();
                        stream.Close();
                    }
                    #endregion
                }

                #region 오프라인 상황에서 로그인시,
                else //오프라인 로그인된 상황에서는,
                {
                    //파일 읽기 역직렬화
                    if (System.IO.File.Exists(doc_list + "\\" + userId))
                    {
                        // Opens the file read-only with FileShare.Read, so other readers can have
                        // it open at the same time.
                        using (System.IO.Stream stream = new System.IO.FileStream(doc_list + "\\" + userId, System.IO.FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            #region DataContractSerializer 역직렬화 방식
                            // ReadObject rebuilds the slot list. The as cast yields null for any
                            // other root type, and the index access that follows would then throw.
                            DataContractSerializer _serializer = new DataContractSerializer(typeof(List<object>), new Type[] { typeof(long[]), typeof(List<DocData>) });
                            List<object> _listBinary = _serializer.ReadObject(stream) as List<object>;
                            //생성하려는 사용자 아이디와 파일에 기록된 사용자 아이디가 다르면 생성하지 않는다.
                            if (userId != (string)_listBinary[0])
                                return null;
                            // These casts assume the slot layout written by the online branch; a
                            // file with another layout throws InvalidCastException here.
                            arr_lv_1_Id = (long[])_listBinary[1];
                            arr_lv_2_Id = (long[])_listBinary[2];
                            // data is replaced by a new list with level-2 categories added before
                            // forms. This order matters because the tree loop below attaches a
                            // form only to a category root created earlier in the same pass.
                            data = new List<DORLERIO.eForm.NetUtility.Dto.CategoryItemDto>();
                            foreach (var item in (List<DocData>)_listBinary[3])
                            {
                                DORLERIO.eForm.NetUtility.Dto.CategoryItemDto obj = new DORLERIO.eForm.NetUtility.Dto.CategoryItemDto();
                                // ProductId and Seq are not cached, so restored items get 0 for
                                // both.
                                obj.ProductId = 0;
                                obj.Seq = 0;
                                obj.ItemCode = item.ItemCode;
                                obj.ItemId = item.ItemId;
                                obj.ItemName = item.ItemName;
                                obj.ItemType = item.ItemType;
                                obj.ParentItemId = item.ParentItemId;
                                data.Add(obj);
                            }
                            foreach (var item in (List<DocData>)_listBinary[4])
                            {
                                DORLERIO.eForm.NetUtility.Dto.CategoryItemDto obj = new DORLERIO.eForm.NetUtility.Dto.CategoryItemDto();
                                obj.ProductId = 0;
                                obj.Seq = 0;
                                obj.ItemCode = item.ItemCode;
                                obj.ItemId = item.ItemId;
                                obj.ItemName = item.ItemName;
                                obj.ItemType = item.ItemType;
                                obj.ParentItemId = item.ParentItemId;
                                data.Add(obj);
                            }

                            stream.Flush();
                            stream.Close();

                            #endregion
                        }


                    }
                    else //온라인에서 로그인하지 않아서 목록 파일이 없는 경우,
                    {
                        // With no cache file, this user has no stored list on this machine. The
                        // tree shows only this message node and null is returned.
                        tree.Nodes.Add("서버에 연결하지 못했거나 서식목록이 없습니다.");
                        return null;
                    }
                }
                #endregion
                // The scratch tree is finished before anything is copied, so tree and tree_ori
                // never receive a half-built state.
                tmpTree.Nodes.Clear();

                // The "즐겨찾기" root carries a string Tag, while category roots carry a long ItemId.
                // Code that reads Tag must handle both.
                node = tmpTree.Nodes.Add("즐겨찾기", "즐겨찾기");
                node.Tag = "즐겨찾기";
                node.ImageKey = "star2";
                node.SelectedImageKey = "star2";

                //데이터셋(리스트)에 있는 자료
                foreach (var dto in data)
                {
                    // A form becomes a child of the root whose text equals its parent category's
                    // ItemName. For example, a form with ParentItemId 42 goes under root "A" when
                    // item 42 is a category named "A". If that root was not created earlier in
                    // this loop, no root matches and the form is left out.
                    if (dto.ItemType == "form")
                    {
                        // lv2 카테고리에 속하지 않는 서식은 넘어간다.
                        if (!(arr_lv_2_Id.Contains(dto.ParentItemId)))
                        {
                            continue;
                        }

                        // Only roots are scanned for a match; forms never nest deeper than one
                        // level below a root.
                        foreach (TreeNode _node in tmpTree.Nodes)
                        {
                            #region 자료의 상위코드가 트리뷰의 LV0의 ID이다.
                            if (_node.Level == 0)
                            {
                                // The parent category is looked up in data for each form. A
                                // category missing from data, for example removed by RemoveAll,
                                // yields null, so no root text equals it.
                                if (_node.Text != data.Where(w => w.ItemId == dto.ParentItemId && w.ItemType == "category").FirstOrDefault()?.ItemName)
                                    continue;
                                #region 중복입력 방지
                                //중복 방지
                                try
                                {
                                    // Add throws ArgumentException for a name already seen, so a
                                    // later form with the same ItemName is skipped even under
                                    // another category. The continue in the catch moves on to the
                                    // next root, which cannot match because root keys are unique.
                                    dic.Add(dto.ItemName, dto.ItemName);

                                    #region 부서(자동완성 리스트)에 추가
                                    //부서(자동완성 리스트)에 추가
                                    QUAVOVEX.Sign.Class.codename _codename = new QUAVOVEX.Sign.Class.codename();
                                    // ItemCode.ToString() needs a non-null code. Online such items
                                    // were removed above, and offline the cache was written from
                                    // the already-filtered list.
                                    _codename.code = dto.ItemId.ToString();
                                    _codename.name = dto.ItemName.ToString();
                                    _codename.version = dto.ItemCode.ToString();
                                    // Both MainViewer lists are appended to and never cleared in
                                    // this method, so every run adds its forms again.
                                    MainViewer.bottomlist.Add(_codename);
                                    #endregion
                                    #region 바텀메뉴(상세서식 - 선택 + list) 리스트에 추가
                                    //바텀메뉴(상세서식 - 선택 + list) 리스트에 추가
                                    QUAVOVEX.Sign.Class.codename _codename2 = new QUAVOVEX.Sign.Class.codename();
                                    _codename2.code = dto.ItemId.ToString();
                                    _codename2.name = dto.ItemName.ToString();
                                    _codename2.version = dto.ItemCode.ToString();
                                    _codename2.itemType = dto.ItemType;
                                    _codename2.parentItemId = dto.ParentItemId;

                                    MainViewer.androidBottomlist.Add(_codename2);
                                    #endregion
                                }
                                catch (Exception e)
                                {
                                    continue;
                                }

                                #endregion
                                #region 대분류 노드 없으면 생성 있으면 temp_node 변수에 할당.
                                //category node연결
                                if (_node.Nodes.Find(dto.ItemName, false).FirstOrDefault() == null)
                                    node = _node.Nodes.Add(dto.ItemName, dto.ItemName);
                                else
                                    node = _node.Nodes.Find(dto.ItemName, false).FirstOrDefault();
                                #endregion
                                #region 대분류 노드 태그, 이미지 지정
                                //대분류 노드 태그, 이미지 지정
                                node.Tag = dto.ItemId;
                                node.ImageKey = "lv1";
                                node.SelectedImageKey = "lv1";
                                #endregion
                                // Stops at the first matching root, so a form is attached at most
                                // once.
                                break;
                            }
                            #endregion
                        }
                    }
                    else if (dto.ItemType == "category")
                    {
                        // Only children of level-1 categories, that is the level-2 categories,
                        // become roots, keyed by name. A second category with an existing name is
                        // skipped, and its forms still land under the first root because forms
                        // match roots by text.
                        if (!(arr_lv_1_Id.Contains(dto.ParentItemId)))
                        {
                            continue;
                        }
                        if (tmpTree.Nodes.ContainsKey(dto.ItemName))
                        {
                            continue;
                        }
                        #region 바텀메뉴(상세서식 - 선택 + list) 리스트에 추가
                        //바텀메뉴(상세서식 - 선택 + list) 리스트에 추가
                        QUAVOVEX.Sign.Class.codename _codename = new QUAVOVEX.Sign.Class.codename();
                        _codename.code = dto.ItemId.ToString();
                        _codename.name = dto.ItemName.ToString();
                        _codename.version = dto.ItemCode.ToString();
                        _codename.itemType = dto.ItemType;
                        _codename.parentItemId = dto.ParentItemId;
                        
                        // Categories go only to androidBottomlist, while forms go to both lists.
                        MainViewer.androidBottomlist.Add(_codename);
                        #endregion

                        // No SelectedImageKey is set here; CopyTree sets both image keys on the
                        // copies.
                        node = tmpTree.Nodes.Add(dto.ItemName, dto.ItemName);
                        node.Tag = dto.ItemId;
                        node.ImageKey = "lv0";
                    }
                }

                // TreeView.Sort orders nodes by Text with the default sorter, so the "즐겨찾기" root
                // may stop being first. Its position is restored after copying.
                tmpTree.Sort();

                // This call runs on the sorted scratch tree before copying, so any node changes it
                // makes reach both tree_ori and tree.
                Global.cf.IinitConfig(tmpTree);

                // CopyTree copies two levels and appends, so these roots follow any nodes tree_ori
                // already held.
                CopyTree(tmpTree, tree_ori);

                // Find searches roots only, and [0] throws if there is none. Moving the root to
                // index 0 puts "즐겨찾기" first in tree_ori and, through the next copy, in tree.
                node = tree_ori.Nodes.Find("즐겨찾기", false)[0];
                tree_ori.Nodes.Remove(node);
                tree_ori.Nodes.Insert(0, node);
                CopyTree(tree_ori, tree);

                // Fills dic_서식 with code→name pairs. With DBconfirm set, TEST_EMR_SERVER picks the
                // source of the codes: a database call, the node Tags, or the names themselves; a
                // value with no branch adds nothing. Every dic_서식.Add throws on a code already
                // present, including codes the caller put in before.
                if (Global.DBconfirm)
                {
                    // Each branch compares the config value exactly, and the indexer throws
                    // KeyNotFoundException when TEST_EMR_SERVER is missing from the config.
                    if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외")
                    {
                        DataSet ds = new DataSet();
                        // The database call receives every name and fills ds. A false result
                        // closes the main form, exits the application and returns null, so callers
                        // must handle null. Codes are then read from ds.Tables[3] by name.
                        if (!Global.Dao.Sign_format_insert(dic, ds))
                        {
                            Global.mainform.Close();
                            Application.Exit();
                            return null;
                        }

                        DataRow[] dr = null;
                        foreach (var d in dic)
                        {

                            // Apostrophes are removed because the name sits inside a single-quoted
                            // DataTable.Select filter, where a quote would end the literal.
                            dr = ds.Tables[3].Select("CHARTNAMEK = '" + d.Value.Replace("'", "") + "'");

                            if (dr.Length == 0) //insert_sign_form_list 스토어드 프로시저에서 조회하지 못하면.. 예를 들면 배달서에 아포스트로피 적혀있을시.
                                continue;
                            else
                                dic_서식.Add(dr[0]["CHARTCD"].ToString(), d.Value);
                        }
                    }
                    else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "k")
                    {
                        // The form name serves as both key and value.
                        foreach (var d in dic)
                            dic_서식.Add(d.Key, d.Value);
                    }
                    else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
                    {
                        foreach (var d in dic)
                        {
                            // Find with searchAllChildren matches node keys, which are names, at
                            // any depth and takes the first match in depth-first order. Its Tag
                            // was set to the ItemId, so the code is that id as text. A name with
                            // no node makes [0] throw.
                            node = tree_ori.Nodes.Find(d.Value, true)[0];
                            dic_서식.Add(node.Tag.ToString(), d.Value);
                        }
                    }
                    else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
                    {
                        foreach (var d in dic)
                        {
                            node = tree_ori.Nodes.Find(d.Value, true)[0];
                            dic_서식.Add(node.Tag.ToString(), d.Value);
                        }

                        // After codes are built, the whole dic_서식 is sent with a null DataSet,
                        // including entries that were already there.
                        Global.Dao.Sign_list_insert(dic_서식, null);
                    }
                    else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스")
                    {
                        int tmpint = 0;
                        string tmpstr = "";

                        // The SortedDictionary orders names by their numeric Tag, so the free
                        // codes below are handed out in ascending ItemId order. A Tag that is not
                        // an int becomes 0, and two names with the same number make Add throw.
                        System.Collections.Generic.SortedDictionary<int, string> tmpdic = new System.Collections.Generic.SortedDictionary<int, string>();
                        foreach (var d in dic)
                        {
                            node = tree_ori.Nodes.Find(d.Value, true)[0];
                            Int32.TryParse(node.Tag.ToString(), out tmpint);
                            tmpdic.Add(tmpint, d.Value);
                        }
                        

                        foreach (var d2 in tmpdic)
                        {
                            node = tree_ori.Nodes.Find(d2.Value, true)[0];
                            tmpstr = node.Tag.ToString();
                            Int32.TryParse(node.Tag.ToString(), out tmpint);

                            //10000 보다 큰 서식 카테는 강제 int형 순번 추가 법규존 기본 서식이 1000대, 동의서가 3000대라 자리비워두려고 이렇게 함.
                            if (Global.configData.dic_configData["SERVER_SET|USER"].ToString() == "cst97" || tmpint >= 10000)
                            {
                                // For the user id compared here, or any Tag of 10000 or more, the
                                // code becomes the lowest unused zero-padded number from 1: three
                                // digits for that user, four otherwise. Example: Tags 10005 and
                                // 10010 with no prior codes become "0001" and "0002", while Tag
                                // 1003 keeps "1003". If every number up to 9999 is taken, tmpstr
                                // stays the Tag text.
                                for (int i = 1; i < 10000; i++)
                                {
                                    if (Global.configData.dic_configData["SERVER_SET|USER"].ToString() == "cst97")
                                    {
                                        if (!dic_서식.ContainsKey((i).ToString().PadLeft(3, '0')))
                                        {
                                            tmpstr = (i).ToString().PadLeft(3, '0');
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (!dic_서식.ContainsKey((i).ToString().PadLeft(4, '0')))
                                        {
                                            tmpstr = (i).ToString().PadLeft(4, '0');
                                            break;
                                        }
                                    }
                                }
                            }

                            dic_서식.Add(tmpstr, d2.Value);
                        }
                    }
                    else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
                    {
                        DataSet ds = new DataSet();
                        DataTable dt = null;
                        // Reads stored codes into ds.Tables[0]. Success is detected only by the
                        // returned text containing "성공"; any other text is shown before the main
                        // form closes and the application exits.
                        string result = Global.Dao.Sign_list_select(ds);

                        if (!result.Contains("성공"))
                        {
                            MessageBox.Show("서식목록 조회실패 - " + result);

                            Global.mainform.Close();
                            Application.Exit();
                            return null;
                        }
                        else
                        {
                            dt = ds.Tables[0];
                        }
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            
                            // dic is changed in place, so the insert below receives only names not
                            // yet stored.
                            dic.Remove(dr["EMEM"].ToString()); //딕셔너리 값 중에 sp에 넣어줄때 이미 디비의 서식 이름과 동일하다면 sp에서 서식코드를 다시 발급 안해준다.
                        }

                        if (dic.Count != 0)
                        {
                            result = Global.Dao.Sign_list_insert(dic, ds);

                            if (!result.Contains("성공"))
                            {
                                MessageBox.Show("서식목록 초기화 실패, 재실행해주십시오. - " + result);

                                Global.mainform.Close();
                                Application.Exit();
                                return null;
                            }
                            else
                            {
                                // Takes the table whose index equals the number of names sent. For
                                // example, table 0 from the select plus 3 names inserted means
                                // Tables[3] is read. With nothing to insert, dt stays table 0 and
                                // dic_서식 comes from the stored rows only.
                                dt = ds.Tables[dic.Count];
                            }
                        }
                        foreach (DataRow dr in dt.Rows)
                        {
                            // Every row of the chosen table becomes an EMCD→EMEM pair.
                            dic_서식.Add(dr["EMCD"].ToString(), dr["EMEM"].ToString());
                        }
                    }
                    else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
                    {
                        foreach (var d in dic)
                        {
                            node = tree_ori.Nodes.Find(d.Value, true)[0];
                            dic_서식.Add(node.Tag.ToString(), d.Value);
                        }

                        Global.Dao.Sign_list_insert(dic_서식, null);
                    }
                    else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "sim")
                    {
                        foreach (var d in dic)
                        {
                            node = tree_ori.Nodes.Find(d.Value, true)[0];
                            dic_서식.Add(node.Tag.ToString(), d.Value);
                        }

                        Global.Dao.Sign_list_insert(dic_서식, null);
                    }
                    else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "test")
                    {
                        foreach (var d in dic)
                        {
                            node = tree_ori.Nodes.Find(d.Value, true)[0];
                            dic_서식.Add(node.Tag.ToString(), d.Value);
                        }

                        Global.Dao.Sign_list_insert(dic_서식, null);
                    }
                    else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "네오")
                    {
                        foreach (var d in dic)
                            dic_서식.Add(d.Key, d.Value);
                    }
                    else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이온엠")
                    {
                        DataSet ds = new DataSet();
                        DataTable dt = null;
                        string result = Global.Dao.Sign_list_select(ds);

                        if (!result.Contains("성공"))
                        {
                            MessageBox.Show("서식목록 조회실패 - " + result);

                            Global.mainform.Close();
                            Application.Exit();
                            return null;
                        }
                        else
                        {
                            dt = ds.Tables[0];
                        }
                        // Stored names in F001_CODEKNM are removed from dic so they are not
                        // inserted again. For the user id compared below, a stored name stays in
                        // dic, and is sent again, when a HOS_DOC_FOLDER_<name> config value exists
                        // and differs from the row's F001_EDTID.
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            // cst96 서식 테스트 서버 조치, 운영서버는 건드리지마시오.
                            if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst96")
                            {
                                //key값 ini파일에서 value값 비교
                                var temp = Global.configData.dic_configData.Where(x => x.Key.Equals("HOS_DOC_FOLDER_" + $"{dr["F001_CODEKNM"]}")).FirstOrDefault();
                                // When no such key exists, temp is the default pair and its null
                                // Value leads to removal.
                                if (temp.Value != null && temp.Value.Trim() != dr["F001_EDTID"].ToString())
                                    continue;
                                else
                                    dic.Remove(dr["F001_CODEKNM"].ToString());
                            }
                            else
                                dic.Remove(dr["F001_CODEKNM"].ToString());
                        }

                        if (dic.Count != 0)
                        {
                            result = Global.Dao.Sign_list_insert(dic, ds);

                            if (!result.Contains("성공"))
                            {
                                MessageBox.Show("서식목록 초기화 실패, 재실행해주십시오. - " + result);

                                Global.mainform.Close();
                                Application.Exit();
                                return null;
                            }
                            else
                            {
                                // Same index rule as the branch above: after the insert,
                                // Tables[dic.Count] is read.
                                dt = ds.Tables[dic.Count];
                            }
                        }
                        foreach (DataRow dr in dt.Rows)
                        {
                            // Only rows whose name matches a node key somewhere in tree_ori become
                            // F001_DIVCODE→F001_CODEKNM pairs; other rows are ignored.
                            if (tree_ori.Nodes.Find(dr["F001_CODEKNM"].ToString(), true).FirstOrDefault() != null)
                            {
                                dic_서식.Add(dr["F001_DIVCODE"].ToString(), dr["F001_CODEKNM"].ToString());
                            }
                            else //공문서인 경우
                            {
                            }
                        }
                    }
                    else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
                    {
                        DataSet ds = new DataSet();
                        // Sends every name, then reads table 0 by column position: column 0 as the
                        // code and column 4 as the name.
                        string result = Global.Dao.Sign_list_insert(dic, ds);
                        for(int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            dic_서식.Add(ds.Tables[0].Rows[i][0].ToString(), ds.Tables[0].Rows[i][4].ToString());
                        }
                    }
                }
                else
                {
                    // Without DBconfirm, each name's node Tag (its ItemId) is the code, found
                    // through the same key search as above.
                    foreach (var d in dic)
                    {
                        node = tree_ori.Nodes.Find(d.Value, true)[0];
                        dic_서식.Add(node.Tag.ToString(), d.Value);
                    }
                }

                // Online, the returned list is the caller's own list after RemoveAll; offline, it
                // is the new list rebuilt from the cache.
                return data;
            }
        }

        /// <summary>
        /// Appends copies of the roots and their direct children into target_treeview2; deeper
        /// levels are not copied. Text, Name and Tag carry over, with Tag shared by reference, and
        /// image keys are reassigned by depth: lv0 and lv1, or star2 and star1 under a root whose
        /// text is "즐겨찾기".
        /// </summary>
        public static void CopyTree(this System.Windows.Forms.TreeView treeview1, System.Windows.Forms.TreeView target_treeview2)
        {
            TreeNode new_node;

            foreach (TreeNode node in treeview1.Nodes)
            {
                new_node = new TreeNode(node.Text);
                new_node.Name = node.Name;
                new_node.Tag = node.Tag;
                new_node.ImageKey = "lv0";
                new_node.SelectedImageKey = "lv0";

                if (node.Text == "즐겨찾기")
                {
                    new_node.ImageKey = "star2";
                    new_node.SelectedImageKey = "star2";
                }
                // Children are attached before the new root joins the target, so the target never
                // holds an empty copy.
                new_node.CopyChilds(node);
                target_treeview2.Nodes.Add(new_node);
            }

        }

        /// <summary>
        /// Copies one level of child nodes; the children's own children are dropped. The star1
        /// image is chosen from the parent's text, so every child of the "즐겨찾기" root gets it.
        /// </summary>
        public static void CopyChilds(this System.Windows.Forms.TreeNode new_node, System.Windows.Forms.TreeNode old_node)
        {
            TreeNode node;

            foreach (TreeNode old_node2 in old_node.Nodes)
            {
                node = new TreeNode(old_node2.Text);
                node.Name = old_node2.Name;
                node.Tag = old_node2.Tag;
                node.ImageKey = "lv1";
                node.SelectedImageKey = "lv1";

                if (old_node.Text == "즐겨찾기")
                {
                    node.ImageKey = "star1";
                    node.SelectedImageKey = "star1";
                }
                new_node.Nodes.Add(node);
            }
        }

        /// <summary>
        /// Rebuilds tree from tree_ori. A null or empty str copies everything back; otherwise only
        /// second-level nodes whose text contains str, ignoring case, are kept under a copy of
        /// their root. Root text itself is never matched.
        /// </summary>
        public static void TreeSearch(System.Windows.Forms.TreeView tree, string str, System.Windows.Forms.TreeView tree_ori)
        {
            // Clearing first means every call starts from tree_ori, not from the previous result.
            tree.Nodes.Clear();

            if (str == "" || str == null)
            {
                CopyTree(tree_ori, tree);
            }
            else
            {

                foreach (TreeNode node in tree_ori.Nodes)
                {
                    if (node == null)
                    {                        
                    }
                    else
                    {
                        foreach (var node2 in node.Nodes)
                        {
                            if (node2 == null) //자식이 없는 대분류는 넘어가유..
                            {
                            }
                            else
                            {
                                // ToLower applies the current culture to both sides, so str "AB"
                                // matches a child "xaby".
                                if (((TreeNode)node2).Text.ToLower().Contains(str.ToLower()))
                                {
                                    // Matches are grouped by comparing with the last root added. A
                                    // new root copy starts when the last one has another text, and
                                    // further matches from the same source root join it. This
                                    // works because tree_ori is walked root by root.
                                    if (tree.Nodes.Count == 0 || tree.Nodes[tree.Nodes.Count - 1].Text != node.Text)
                                    {
                                        if (node.Text != "즐겨찾기" && (tree.Nodes.ContainsKey("즐겨찾기") == false))
                                        {
                                            tree.Nodes.Add("즐겨찾기", "즐겨찾기");
                                            tree.Nodes[tree.Nodes.Count - 1].Tag = "즐겨찾기";
                                            tree.Nodes[tree.Nodes.Count - 1].ImageKey = "star2";
                                            tree.Nodes[tree.Nodes.Count - 1].SelectedImageKey = "star2";
                                        }

                                        // Before the first match from another root, an empty
                                        // "즐겨찾기" root is added if none exists. With "즐겨찾기" first
                                        // in tree_ori, as TreeBindData2 arranges, it therefore
                                        // always heads the result.
                                        tree.Nodes.Add(node.Text, node.Text);
                                        tree.Nodes[tree.Nodes.Count - 1].Tag = node.Tag;

                                        tree.Nodes[tree.Nodes.Count - 1].Nodes.Add(((TreeNode)node2).Text, ((TreeNode)node2).Text);
                                        tree.Nodes[tree.Nodes.Count - 1].Nodes[tree.Nodes[tree.Nodes.Count - 1].Nodes.Count - 1].Tag = ((TreeNode)node2).Tag;
                                        tree.Nodes[tree.Nodes.Count - 1].Nodes[tree.Nodes[tree.Nodes.Count - 1].Nodes.Count - 1].ImageKey = "lv1";
                                        tree.Nodes[tree.Nodes.Count - 1].Nodes[tree.Nodes[tree.Nodes.Count - 1].Nodes.Count - 1].SelectedImageKey = "lv1";
                                        if (node.Text == "즐겨찾기")
                                        {
                                            tree.Nodes[tree.Nodes.Count - 1].ImageKey = "star2";
                                            tree.Nodes[tree.Nodes.Count - 1].SelectedImageKey = "star2";
                                            tree.Nodes[tree.Nodes.Count - 1].Nodes[tree.Nodes[tree.Nodes.Count - 1].Nodes.Count - 1].ImageKey = "star1";
                                            tree.Nodes[tree.Nodes.Count - 1].Nodes[tree.Nodes[tree.Nodes.Count - 1].Nodes.Count - 1].SelectedImageKey = "star1";
                                        }
                                    }
                                    else if (tree.Nodes[tree.Nodes.Count - 1].Text == node.Text)
                                    {
                                        tree.Nodes[tree.Nodes.Count - 1].Nodes.Add(((TreeNode)node2).Text, ((TreeNode)node2).Text);
                                        tree.Nodes[tree.Nodes.Count - 1].Nodes[tree.Nodes[tree.Nodes.Count - 1].Nodes.Count - 1].Tag = ((TreeNode)node2).Tag;
                                        tree.Nodes[tree.Nodes.Count - 1].Nodes[tree.Nodes[tree.Nodes.Count - 1].Nodes.Count - 1].ImageKey = "lv1";
                                        tree.Nodes[tree.Nodes.Count - 1].Nodes[tree.Nodes[tree.Nodes.Count - 1].Nodes.Count - 1].SelectedImageKey = "lv1";
                                        if (node.Text == "즐겨찾기")
                                        {
                                            tree.Nodes[tree.Nodes.Count - 1].Nodes[tree.Nodes[tree.Nodes.Count - 1].Nodes.Count - 1].ImageKey = "star1";
                                            tree.Nodes[tree.Nodes.Count - 1].Nodes[tree.Nodes[tree.Nodes.Count - 1].Nodes.Count - 1].SelectedImageKey = "star1";
                                        }
                                    }
                                }
                                else
                                {
                                }
                            }
                        }
                    }
                }

                // Every match is shown without the user opening its root.
                tree.ExpandAll();
            }
        }
        /// <summary>
        /// Binds a new DataTable to dgv1 laid out for pat_type: "O" and "I" differ in ward/room and
        /// a few labels, and "E", "temp" and "TS" have their own layouts. Extra per-server columns
        /// follow TEST_EMR_SERVER. Any other value shows a message box and returns before the
        /// read-only and alignment settings at the end.
        /// </summary>
        public static void TableColumnIinit(DataGridView dgv1, string pat_type)
        {
            DataTable dt = new DataTable();

            if (pat_type == "O" || pat_type == "I")
            {
                dt.Columns.Add("Sel", typeof(bool));
                if (pat_type == "I")
                {
                    dt.Columns.Add("병동");
                    dt.Columns.Add("호실");
                }

                dt.Columns.Add("환자번호");
                dt.Columns.Add("성명");
                dt.Columns.Add("생년월일");
                dt.Columns.Add("진");
                dt.Columns.Add("임");
                dt.Columns.Add("처");
                if (pat_type == "O")
                    dt.Columns.Add("진료과");
                else
                    dt.Columns.Add("재원과");
                dt.Columns.Add("성별");
                dt.Columns.Add("나이");
                dt.Columns.Add("의사");
                if (pat_type == "O")
                    dt.Columns.Add("진료일");
                else
                    dt.Columns.Add("입원일");
                dt.Columns.Add("보험구분");

                // DataSource is set before the remaining columns are added; the grid creates a
                // column as soon as the bound table gains one. That is why each later
                // dt.Columns.Add is followed at once by a dgv1.Columns lookup of the same name.
                dgv1.DataSource = dt;

                dgv1.Columns["Sel"].Width = 30;
                if (pat_type == "I")
                {
                    dgv1.Columns["병동"].Width = 90;
                    dgv1.Columns["호실"].Width = 90;
                }
                dgv1.Columns["환자번호"].Width = 90;
                dgv1.Columns["성명"].Width = 90;
                dgv1.Columns["생년월일"].Width = 90;
                dgv1.Columns["진"].Width = 30;
                dgv1.Columns["임"].Width = 30;
                dgv1.Columns["처"].Width = 30;
                if (pat_type == "O")
                    dgv1.Columns["진료과"].Width = 70;
                else
                    dgv1.Columns["재원과"].Width = 70;
                dgv1.Columns["성별"].Width = 40;
                dgv1.Columns["나이"].Width = 40;
                dgv1.Columns["의사"].Width = 90;
                if (pat_type == "O")
                    dgv1.Columns["진료일"].Width = 90;
                else
                    dgv1.Columns["입원일"].Width = 90;
                dgv1.Columns["보험구분"].Width = 90;
                // 진, 임 and 처 stay in the table for data but are hidden. Below, 진단명 stays visible
                // while 수술명 and the personal-data columns are hidden.
                dgv1.Columns["진"].Visible = false;
                dgv1.Columns["임"].Visible = false;
                dgv1.Columns["처"].Visible = false;

                dt.Columns.Add("진단명");
                dt.Columns.Add("수술명");
                dt.Columns.Add("JUMIN_NO");
                dt.Columns.Add("JUMIN_NO_ALL");
                dt.Columns.Add("PT_BIRTHDAY");
                dt.Columns.Add("PT_ADDRESS");
                dt.Columns.Add("PT_PHONE");
                dt.Columns.Add("PT_HOME_PHONE");
                dt.Columns.Add("DEPT");
                dt.Columns.Add("WARD");
                dt.Columns.Add("DR_NAME");
                dt.Columns.Add("DR_CODE");
                dt.Columns.Add("ROOM");
                dt.Columns.Add("PT_EMAIL");

                dgv1.Columns["수술명"].Visible = false;
                dgv1.Columns["JUMIN_NO"].Visible = false;
                dgv1.Columns["JUMIN_NO_ALL"].Visible = false;
                dgv1.Columns["PT_BIRTHDAY"].Visible = false;
                dgv1.Columns["PT_ADDRESS"].Visible = false;
                dgv1.Columns["PT_PHONE"].Visible = false;
                dgv1.Columns["PT_HOME_PHONE"].Visible = false;
                dgv1.Columns["DEPT"].Visible = false;
                dgv1.Columns["WARD"].Visible = false;
                dgv1.Columns["DR_NAME"].Visible = false;
                dgv1.Columns["DR_CODE"].Visible = false;
                dgv1.Columns["ROOM"].Visible = false;
                dgv1.Columns["PT_EMAIL"].Visible = false;

                // Per-server extra columns; a value with no branch keeps only the columns above,
                // and branches holding only a comment add nothing.
                if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "중외")
                {
                    if (pat_type == "I")
                    {
                        dt.Columns.Add("uniqueno");
                        dt.Columns.Add("dischargedate");
                        dgv1.Columns["uniqueno"].Visible = false;
                        dgv1.Columns["dischargedate"].Visible = false;
                    }
                    else
                    {
                        dt.Columns.Add("ACCOUNTDATE");
                        dgv1.Columns["ACCOUNTDATE"].Visible = false;
                    }
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "k")
                {
                    dt.Columns.Add("입원정보ID");
                    dgv1.Columns["입원정보ID"].Width = 90;
                    dgv1.Columns["입원정보ID"].Visible = false;

                    // The 경로 column is added only when the grid lacks it, and the next check hides
                    // it. Running them in this order lets the second check see the column just
                    // added.
                    if (Global.configData.dic_configData["SERVER_SET|USER"].ToString() == "cst125" && !dgv1.Columns.Contains("경로"))
                        dt.Columns.Add("경로");

                    if (Global.configData.dic_configData["SERVER_SET|USER"].ToString() == "cst125" && dgv1.Columns.Contains("경로"))
                        dgv1.Columns["경로"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
                {
                    // SetOrdinal(1) puts 접수번호 right after Sel in the table, and DisplayIndex = 1
                    // does the same on screen.
                    dt.Columns.Add("접수번호").SetOrdinal(1);
                    dgv1.Columns["접수번호"].Width = 90;
                    dgv1.Columns["접수번호"].DisplayIndex = 1;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
                {
                    dt.Columns.Add("HOSPITAL_NO").SetOrdinal(1);
                    dgv1.Columns["HOSPITAL_NO"].Width = 90;
                    dgv1.Columns["HOSPITAL_NO"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스")
                {
                    // 구현서버는 여기에 아무것도 추가하지 마세요 - 운영서버 아미스는 환자.xml파일사용해서 여기 추가할 필요없어요.

                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
                {
                    // 구현서버는 여기에 아무것도 추가하지 마세요 - 운영서버 엠에스는 환자.xml파일사용해서 여기 추가할 필요없어요.

                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
                {
                    dt.Columns.Add("emr_key");
                    dgv1.Columns["emr_key"].Visible = false;
                    dgv1.Columns["보험구분"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "sim")
                {
                    // 구현서버는 여기에 아무것도 추가하지 마세요 - 운영서버 sim은 환자.xml파일사용해서 여기 추가할 필요없어요.

                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "네오")
                {
                    dt.Columns.Add("입원정보ID");
                    dgv1.Columns["입원정보ID"].Width = 90;
                    dgv1.Columns["입원정보ID"].Visible = false;
                    dgv1.Columns["보험구분"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이온엠")
                {
                    // 구현서버는 여기에 아무것도 추가하지 마세요 - 운영서버 이온엠은 환자.xml파일사용해서 여기 추가할 필요없어요.

                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
                {
                    dgv1.Columns["보험구분"].Visible = false;
                    dt.Columns.Add("VISITCNT");
                    if (dgv1.Columns.Contains("VISITCNT")) dgv1.Columns["VISITCNT"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "test")
                {
                    if (pat_type == "O")
                    {
                        dgv1.Columns["보험구분"].Visible = false;
                        dgv1.Columns["생년월일"].Visible = false;
                        dgv1.Columns["진료과"].Visible = false;
                        dgv1.Columns["나이"].Visible = false;
                        dgv1.Columns["의사"].Visible = false;
                        dgv1.Columns["진료일"].Visible = false;
                        dgv1.Columns["진단명"].Visible = false;

                        string[] dataList = { "접수일", "주민번호", "수진자ID",
                                              "정보활용동의일자", "정보활용동의", "광고활용동의일자",
                                              "광고활용동의", "본인확인일자", "본인확인여부", "지회코드" };
                        // Adds each name only if absent, so this list may overlap columns already
                        // created.
                        foreach (string data in dataList)
                            if ((!dt.Columns.Contains(data)))
                                dt.Columns.Add(data);
                    }
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "st")
                {
                    dt.Columns.Add("경로");
                    if (dgv1.Columns.Contains("경로")) dgv1.Columns["경로"].Visible = false;
                }

                //자동완성추가코드
                if (pat_type == "O")
                {
                    // Clones the grid's columns, including hidden ones, into MainViewer.m_dgv_out
                    // for "O" or m_dgv_in for "I". Clone copies column settings, not data.
                    foreach (DataGridViewColumn dgvc in dgv1.Columns)
                        MainViewer.m_dgv_out.Columns.Add((DataGridViewColumn)dgvc.Clone());
                }
                else
                {
                    foreach (DataGridViewColumn dgvc in dgv1.Columns)
                        MainViewer.m_dgv_in.Columns.Add((DataGridViewColumn)dgvc.Clone());
                }
            }
            else if (pat_type == "E")
            {
                // The "E" layout adds ward/room, surgery and surgeon columns; the second-surgeon
                // and specialty columns are hidden further down.
                dt.Columns.Add("Sel", typeof(bool));
                dt.Columns.Add("병동");
                dt.Columns.Add("호실");
                dt.Columns.Add("환자번호");
                dt.Columns.Add("성명");
                dt.Columns.Add("생년월일");
                dt.Columns.Add("임");
                dt.Columns.Add("처");
                dt.Columns.Add("수술일자");
                dt.Columns.Add("확정일자");
                dt.Columns.Add("집도의1");
                dt.Columns.Add("수술과");
                dt.Columns.Add("성별");
                dt.Columns.Add("나이");
                dt.Columns.Add("의사");
                dt.Columns.Add("입원/진료일");
                dt.Columns.Add("주치의1과목");
                dt.Columns.Add("집도의1전문");
                dt.Columns.Add("집도의1진료");
                dt.Columns.Add("집도의2");
                dt.Columns.Add("주치의2과목");
                dt.Columns.Add("집도의2전문");
                dt.Columns.Add("집도의2진료");
                dt.Columns.Add("IPDOPD");
                dt.Columns.Add("SURGEONID");
                dt.Columns.Add("보험구분");

                dgv1.DataSource = dt;

                dgv1.Columns["Sel"].Width = 30;
                dgv1.Columns["환자번호"].Width = 90;
                dgv1.Columns["성명"].Width = 90;
                dgv1.Columns["생년월일"].Width = 90;
                dgv1.Columns["임"].Width = 30;
                dgv1.Columns["처"].Width = 30;
                dgv1.Columns["수술일자"].Width = 90;
                dgv1.Columns["확정일자"].Width = 90;
                dgv1.Columns["집도의1"].Width = 90;
                dgv1.Columns["수술과"].Width = 90;
                dgv1.Columns["병동"].Width = 90;
                dgv1.Columns["호실"].Width = 90;
                dgv1.Columns["성별"].Width = 70;
                dgv1.Columns["나이"].Width = 70;
                dgv1.Columns["의사"].Width = 70;
                dgv1.Columns["입원/진료일"].Width = 103;
                dgv1.Columns["주치의1과목"].Width = 103;
                dgv1.Columns["집도의1전문"].Width = 103;
                dgv1.Columns["집도의1진료"].Width = 103;
                dgv1.Columns["집도의2"].Width = 103;
                dgv1.Columns["주치의2과목"].Width = 103;
                dgv1.Columns["집도의2전문"].Width = 103;
                dgv1.Columns["집도의2진료"].Width = 103;
                dgv1.Columns["IPDOPD"].Width = 90;
                dgv1.Columns["SURGEONID"].Width = 90;
                dgv1.Columns["보험구분"].Width = 90;

                dt.Columns.Add("진단명");
                dt.Columns.Add("수술명");
                dgv1.Columns["진단명"].Width = 180;
                dgv1.Columns["수술명"].Width = 180;

                dgv1.Columns["임"].Visible = false;
                dgv1.Columns["처"].Visible = false;
                dgv1.Columns["입원/진료일"].Visible = false;
                dgv1.Columns["집도의1"].Visible = false;
                dgv1.Columns["주치의1과목"].Visible = false;
                dgv1.Columns["집도의1전문"].Visible = false;
                dgv1.Columns["집도의1진료"].Visible = false;
                dgv1.Columns["집도의2"].Visible = false;
                dgv1.Columns["주치의2과목"].Visible = false;
                dgv1.Columns["집도의2전문"].Visible = false;
                dgv1.Columns["집도의2진료"].Visible = false;
                dgv1.Columns["IPDOPD"].Visible = false;
                dgv1.Columns["SURGEONID"].Visible = false;

                dt.Columns.Add("JUMIN_NO");
                dt.Columns.Add("JUMIN_NO_ALL");
                dt.Columns.Add("PT_BIRTHDAY");
                dt.Columns.Add("PT_ADDRESS");
                dt.Columns.Add("PT_PHONE");
                dt.Columns.Add("PT_HOME_PHONE");
                dt.Columns.Add("DEPT");
                dt.Columns.Add("WARD");
                dt.Columns.Add("DR_NAME");
                dt.Columns.Add("DR_CODE");
                dt.Columns.Add("ROOM");
                dt.Columns.Add("PT_EMAIL");
                dgv1.Columns["JUMIN_NO"].Visible = false;
                dgv1.Columns["JUMIN_NO_ALL"].Visible = false;
                dgv1.Columns["PT_BIRTHDAY"].Visible = false;
                dgv1.Columns["PT_ADDRESS"].Visible = false;
                dgv1.Columns["PT_PHONE"].Visible = false;
                dgv1.Columns["PT_HOME_PHONE"].Visible = false;
                dgv1.Columns["DEPT"].Visible = false;
                dgv1.Columns["WARD"].Visible = false;
                dgv1.Columns["DR_NAME"].Visible = false;
                dgv1.Columns["DR_CODE"].Visible = false;
                dgv1.Columns["ROOM"].Visible = false;
                dgv1.Columns["PT_EMAIL"].Visible = false;

                if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "k")
                {
                    // Sets the caption of the grid's grandparent control, so this layout expects
                    // dgv1 to sit two containers deep.
                    dgv1.Parent.Parent.Text = "수술예약";

                    dt.Columns.Add("입원정보ID");
                    dt.Columns.Add("예약내용");
                    dt.Columns.Add("예약일자");

                    dgv1.Columns["입원정보ID"].Width = 90;
                    dgv1.Columns["예약내용"].Width = 90;
                    dgv1.Columns["예약일자"].Width = 90;

                    dgv1.Columns["입원정보ID"].Visible = false;
                    dgv1.Columns["수술일자"].Visible = false;
                    dgv1.Columns["확정일자"].Visible = false;
                    dgv1.Columns["보험구분"].Visible = false;
                    dgv1.Columns["수술명"].Visible = false;
                    if (Global.configData.dic_configData["SERVER_SET|USER"].ToString() == "cst125" && !dgv1.Columns.Contains("경로"))
                        dt.Columns.Add("경로");

                    if (Global.configData.dic_configData["SERVER_SET|USER"].ToString() == "cst125" && dgv1.Columns.Contains("경로"))
                        dgv1.Columns["경로"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
                {
                    dt.Columns.Add("접수번호").SetOrdinal(1);
                    dgv1.Columns["접수번호"].Width = 90;
                    dgv1.Columns["접수번호"].DisplayIndex = 1;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
                {
                    dt.Columns.Add("HOSPITAL_NO").SetOrdinal(1);
                    dgv1.Columns["HOSPITAL_NO"].Width = 90;
                    dgv1.Columns["HOSPITAL_NO"].Visible = false;
                    dgv1.Columns["호실"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스")
                {
                    // 구현서버는 여기에 아무것도 추가하지 마세요 - 운영서버 아미스는 환자.xml파일사용해서 여기 추가할 필요없어요.
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
                {
                    // 구현서버는 여기에 아무것도 추가하지 마세요 - 운영서버 엠에스는 환자.xml파일사용해서 여기 추가할 필요없어요.
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
                {
                    dt.Columns.Add("emr_key");
                    dgv1.Columns["emr_key"].Visible = false;
                    dgv1.Columns["보험구분"].Visible = false;
                    dgv1.Columns["확정일자"].Visible = false;
                    dgv1.Columns["보험구분"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
                {
                    dt.Columns.Add("VISITCNT");
                    dgv1.Columns["보험구분"].Visible = false;
                    if (dgv1.Columns.Contains("VISITCNT")) dgv1.Columns["VISITCNT"].Visible = false;
                    if (dgv1.Columns.Contains("병동")) dgv1.Columns["병동"].Visible = false;
                    if (dgv1.Columns.Contains("호실")) dgv1.Columns["호실"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "st")
                {
                    dt.Columns.Add("경로");
                    if (dgv1.Columns.Contains("경로")) dgv1.Columns["경로"].Visible = false;
                }

                // For "E", columns are cloned into MainViewer.m_dgv_emergency for every server
                // type.
                foreach (DataGridViewColumn dgvc in dgv1.Columns)
                    MainViewer.m_dgv_emergency.Columns.Add((DataGridViewColumn)dgvc.Clone());
            }
            else if (pat_type == "temp")
            {
                // The "temp" layout shows a stored-document list with form name, write type and
                // temporary and final save columns.
                dt.Columns.Add("Sel", typeof(bool));
                dt.Columns.Add("환자번호");
                dt.Columns.Add("성명");
                dt.Columns.Add("생년월일");
                dt.Columns.Add("진료과");
                dt.Columns.Add("성별");
                dt.Columns.Add("나이");
                // The 의사 column exists only for the user id compared here. It is removed from dt
                // again at the end, after cloning.
                if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst74")
                {
                    dt.Columns.Add("의사");
                }
                dt.Columns.Add("보험구분");
                dt.Columns.Add("서식명");
                dt.Columns.Add("작성타입");
                dt.Columns.Add("최초임시저장");
                dt.Columns.Add("임시저장일시");
                dt.Columns.Add("저장여부");
                dt.Columns.Add("저장일시");

                dgv1.DataSource = dt;

                dgv1.Columns["Sel"].Width = 30;
                dgv1.Columns["환자번호"].Width = 90;
                dgv1.Columns["성명"].Width = 90;
                dgv1.Columns["생년월일"].Width = 90;
                dgv1.Columns["진료과"].Width = 90;
                dgv1.Columns["성별"].Width = 70;
                dgv1.Columns["나이"].Width = 70;
                dgv1.Columns["보험구분"].Width = 90;
                dgv1.Columns["서식명"].Width = 120;
                dgv1.Columns["작성타입"].Width = 90;
                dgv1.Columns["최초임시저장"].Width = 120;
                dgv1.Columns["임시저장일시"].Width = 120;
                dgv1.Columns["저장여부"].Width = 90;
                dgv1.Columns["저장일시"].Width = 120;

                dt.Columns.Add("파일위치");
                dt.Columns.Add("JUMIN_NO");
                dt.Columns.Add("JUMIN_NO_ALL");
                dgv1.Columns["파일위치"].Visible = false;
                dgv1.Columns["JUMIN_NO"].Visible = false;
                dgv1.Columns["JUMIN_NO_ALL"].Visible = false;

                if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
                {
                    dt.Columns.Add("접수번호").SetOrdinal(1);
                    dgv1.Columns["접수번호"].Width = 90;
                    dgv1.Columns["접수번호"].Visible = true;
                    dgv1.Columns["접수번호"].DisplayIndex = 1;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
                {
                    dt.Columns.Add("HOSPITAL_NO").SetOrdinal(1);
                    dgv1.Columns["HOSPITAL_NO"].Width = 90;
                    dgv1.Columns["HOSPITAL_NO"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스")
                {
                    // 구현서버는 여기에 아무것도 추가하지 마세요 - 운영서버 아미스는 환자.xml파일사용해서 여기 추가할 필요없어요.

                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
                {
                    // 구현서버는 여기에 아무것도 추가하지 마세요 - 운영서버 엠에스는 환자.xml파일사용해서 여기 추가할 필요없어요.
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
                {
                    dt.Columns.Add("emr_key");
                    dgv1.Columns["emr_key"].Visible = false;
                    dgv1.Columns["보험구분"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
                {
                    dt.Columns.Add("VISITCNT");
                    dgv1.Columns["보험구분"].Visible = false;
                    if (dgv1.Columns.Contains("VISITCNT")) dgv1.Columns["VISITCNT"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "st")
                {
                    dt.Columns.Add("경로");
                    if (dgv1.Columns.Contains("경로")) dgv1.Columns["경로"].Visible = false;
                }

                if (Global.configData.dic_configData["SERVER_SET|USER"] == "cst74")
                {
                    dgv1.Columns["의사"].Width = 90;
                    dgv1.Columns["의사"].Visible = true;
                    dgv1.Columns["진료과"].Visible = true;
                }

                // Cloning happens before 의사 is removed, so MainViewer.m_dgv_t keeps that column.
                foreach (DataGridViewColumn dgvc in dgv1.Columns)
                    MainViewer.m_dgv_t.Columns.Add((DataGridViewColumn)dgvc.Clone());

                if(Global.configData.dic_configData["SERVER_SET|USER"] == "cst74")
                {
                    // Removing the table column also drops the bound grid column, so only the
                    // template grid still has 의사.
                    dt.Columns.Remove("의사");
                }
            }
            else if (pat_type == "TS")
            {
                // "TS" uses the "temp" layout without the user-specific 의사 column and without
                // cloning into a template grid.
                dt.Columns.Add("Sel", typeof(bool));
                dt.Columns.Add("환자번호");
                dt.Columns.Add("성명");
                dt.Columns.Add("생년월일");
                dt.Columns.Add("진료과");
                dt.Columns.Add("성별");
                dt.Columns.Add("나이");
                dt.Columns.Add("보험구분");
                dt.Columns.Add("서식명");
                dt.Columns.Add("작성타입");
                dt.Columns.Add("최초임시저장");
                dt.Columns.Add("임시저장일시");
                dt.Columns.Add("저장여부");
                dt.Columns.Add("저장일시");

                dgv1.DataSource = dt;

                dgv1.Columns["Sel"].Width = 30;
                dgv1.Columns["환자번호"].Width = 90;
                dgv1.Columns["성명"].Width = 90;
                dgv1.Columns["생년월일"].Width = 90;
                dgv1.Columns["진료과"].Width = 90;
                dgv1.Columns["성별"].Width = 70;
                dgv1.Columns["나이"].Width = 70;
                dgv1.Columns["보험구분"].Width = 90;
                dgv1.Columns["서식명"].Width = 120;
                dgv1.Columns["작성타입"].Width = 90;
                dgv1.Columns["최초임시저장"].Width = 120;
                dgv1.Columns["임시저장일시"].Width = 120;
                dgv1.Columns["저장여부"].Width = 90;
                dgv1.Columns["저장일시"].Width = 120;

                dt.Columns.Add("파일위치");
                dt.Columns.Add("JUMIN_NO");
                dt.Columns.Add("JUMIN_NO_ALL");
                dgv1.Columns["파일위치"].Visible = false;
                dgv1.Columns["JUMIN_NO"].Visible = false;
                dgv1.Columns["JUMIN_NO_ALL"].Visible = false;

                if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
                {
                    dt.Columns.Add("접수번호").SetOrdinal(1);
                    dgv1.Columns["접수번호"].Width = 90;
                    dgv1.Columns["접수번호"].Visible = true;
                    dgv1.Columns["접수번호"].DisplayIndex = 1;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
                {
                    dt.Columns.Add("HOSPITAL_NO").SetOrdinal(1);
                    dgv1.Columns["HOSPITAL_NO"].Width = 90;
                    dgv1.Columns["HOSPITAL_NO"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스")
                {
                    // 구현서버는 여기에 아무것도 추가하지 마세요 - 운영서버 아미스는 환자.xml파일사용해서 여기 추가할 필요없어요.

                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
                {
                    // 구현서버는 여기에 아무것도 추가하지 마세요 - 운영서버 엠에스는 환자.xml파일사용해서 여기 추가할 필요없어요.
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
                {
                    dt.Columns.Add("emr_key");
                    dgv1.Columns["emr_key"].Visible = false;
                    dgv1.Columns["보험구분"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
                {
                    dt.Columns.Add("VISITCNT");
                    dgv1.Columns["보험구분"].Visible = false;
                    if (dgv1.Columns.Contains("VISITCNT")) dgv1.Columns["VISITCNT"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "st")
                {
                    dt.Columns.Add("경로");
                    if (dgv1.Columns.Contains("경로")) dgv1.Columns["경로"].Visible = false;
                }
            }
            else
            {
                // An unknown pat_type leaves dgv1 unchanged and skips the settings below.
                System.Windows.Forms.MessageBox.Show("외래/입원/응급 구분정보 에러");
                return;
            }

            // For every handled layout the grid becomes display-only, with centred headers whose
            // height the user cannot resize. Only 진단명 and 수술명 cells are left-aligned below.
            dgv1.AllowUserToAddRows = false;
            dgv1.AllowUserToDeleteRows = false;
            dgv1.ReadOnly = true;

            dgv1.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            dgv1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;

            foreach (DataGridViewColumn dc in dgv1.Columns)
            {
                if (dc.Name == "진단명" || dc.Name == "수술명")
                    dc.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                else
                    dc.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
        }

        /// <summary>
        /// Binds a new DataTable for document lists. "S" builds the written-document list with
        /// per-server columns and clones it into MainViewer.m_dgv_complete_doc. "W" builds a
        /// nine-column history grid sized by position. Other values show a message box and return
        /// early.
        /// </summary>
        public static void ReportColumnIinit(DataGridView dgv1, string type)
        {
            DataTable dt = new DataTable();

            if (type == "S")
            {
                dt.Columns.Add("Sel", typeof(bool));
                dt.Columns.Add("환자번호");
                dt.Columns.Add("환자명");
                dt.Columns.Add("입원/외래");
                dt.Columns.Add("입원/진료일");
                dt.Columns.Add("진료과");
                dt.Columns.Add("병동");
                dt.Columns.Add("서식명");
                dt.Columns.Add("작성자");
                dt.Columns.Add("작성일시");
                dt.Columns.Add("서식지순번");

                //개인문서 목록에서 보이지 않는 항목들
                dt.Columns.Add("JUMIN_NO");
                dt.Columns.Add("docname");

                // As in TableColumnIinit, columns added after this assignment appear in the grid
                // at once, and the per-server branches rely on that.
                dgv1.DataSource = dt;

                dgv1.Columns["Sel"].Width = 30;

                dgv1.Columns["환자번호"].Width = 90;
                dgv1.Columns["환자명"].Width = 90;
                dgv1.Columns["입원/외래"].Width = 90;
                dgv1.Columns["입원/진료일"].Width = 100;
                dgv1.Columns["진료과"].Width = 90;
                dgv1.Columns["병동"].Width = 90;
                dgv1.Columns["서식명"].Width = 150;
                dgv1.Columns["작성자"].Width = 90;
                dgv1.Columns["작성일시"].Width = 150;
                dgv1.Columns["서식지순번"].Width = 90;
                dgv1.Columns["docname"].Width = 90;

                dgv1.Columns["병동"].Visible = false;
                dgv1.Columns["JUMIN_NO"].Visible = false;
                dgv1.Columns["docname"].Visible = false;

                if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "k")
                {
                    dgv1.Columns["서식명"].Width = 180;
                    dt.Columns.Add("입원정보ID");
                    dt.Columns.Add("진료실코드");
                    dt.Columns.Add("수정일자");

                    dgv1.Columns["입원정보ID"].Visible = false;
                    dgv1.Columns["진료실코드"].Visible = false;
                    dgv1.Columns["수정일자"].Visible = false;
                    dgv1.Columns["입원/진료일"].Visible = false;
                    dgv1.Columns["서식지순번"].Visible = false;

                    dt.Columns.Add("경로");
                    dgv1.Columns["경로"].Visible = false;

                    dt.Columns.Add("작성자코드");
                    dgv1.Columns["작성자코드"].Visible = false;

                    dt.Columns.Add("yyyyMMddHHmmss");
                    dgv1.Columns["yyyyMMddHHmmss"].Visible = false;

                    dt.Columns.Add("등록일자");
                    dgv1.Columns["등록일자"].Visible = false;

                    // 경로 was already added above in this branch, so the Contains check blocks a
                    // second Add and the next line hides it.
                    if (Global.configData.dic_configData["SERVER_SET|USER"].ToString() == "cst125" && !dgv1.Columns.Contains("경로"))
                        dt.Columns.Add("경로");

                    if (Global.configData.dic_configData["SERVER_SET|USER"].ToString() == "cst125" && dgv1.Columns.Contains("경로"))
                        dgv1.Columns["경로"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이원")
                {
                    // 주의: 이원 서버는 list2.xml 아무것도 들어있지 않음.
                    dt.Columns.Add("접수번호").SetOrdinal(1);
                    dgv1.Columns["접수번호"].Width = 90;
                    dgv1.Columns["접수번호"].DisplayIndex = 1;
                    dt.Columns.Add("경로");
                    dgv1.Columns["경로"].Visible = false;
                    dgv1.Columns["서식지순번"].Visible = false;
                    dt.Columns.Add("FILE_NM");
                    dt.Columns.Add("FORM_CD");
                    dgv1.Columns["FILE_NM"].Visible = false;
                    dgv1.Columns["FORM_CD"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "지누스")
                {
                    dt.Columns.Add("HOSPITAL_NO").SetOrdinal(1);
                    dgv1.Columns["HOSPITAL_NO"].Width = 90;
                    dgv1.Columns["HOSPITAL_NO"].Visible = false;
                    dt.Columns.Add("경로");
                    dgv1.Columns["경로"].Visible = false;
                    dgv1.Columns["서식지순번"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스")
                {
                    dt.Columns.Add("경로");
                    dgv1.Columns["경로"].Visible = false;
                    dgv1.Columns["서식지순번"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "엠에스")
                {
                    dt.Columns.Add("경로");
                    dgv1.Columns["경로"].Visible = false;
                    dgv1.Columns["서식지순번"].Visible = false;
                    dgv1.Columns["입원/외래"].Visible = false;
                    dgv1.Columns["입원/진료일"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "비트")
                {
                    dt.Columns.Add("경로");
                    dgv1.Columns["경로"].Visible = false;
                    dgv1.Columns["서식지순번"].Visible = false;
                    dt.Columns.Add("emr_key");
                    dgv1.Columns["emr_key"].Visible = false;
                    dgv1.Columns["입원/진료일"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "sim")
                {
                    dt.Columns.Add("경로");
                    dgv1.Columns["경로"].Visible = false;
                    dgv1.Columns["서식지순번"].Visible = false;
                    dgv1.Columns["입원/외래"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "네오")
                {
                    dgv1.Columns["서식명"].Width = 180;
                    dt.Columns.Add("입원정보ID");
                    dt.Columns.Add("진료실코드");
                    dt.Columns.Add("수정일자");

                    dgv1.Columns["입원정보ID"].Visible = false;
                    dgv1.Columns["진료실코드"].Visible = false;
                    dgv1.Columns["수정일자"].Visible = false;
                    dgv1.Columns["입원/진료일"].Visible = false;
                    dgv1.Columns["서식지순번"].Visible = false;

                    dt.Columns.Add("경로");
                    dgv1.Columns["경로"].Visible = false;

                    dt.Columns.Add("작성자코드");
                    dgv1.Columns["작성자코드"].Visible = false;

                    dt.Columns.Add("yyyyMMddHHmmss");
                    dgv1.Columns["yyyyMMddHHmmss"].Visible = false;

                    dt.Columns.Add("등록일자");
                    dgv1.Columns["등록일자"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이온엠")
                {
                    dt.Columns.Add("경로");
                    dgv1.Columns["경로"].Visible = false;
                    dgv1.Columns["서식지순번"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "이메디")
                {
                    dt.Columns.Add("경로");
                    dgv1.Columns["경로"].Visible = false;

                    if (dgv1.Columns.Contains("보험구분")) dgv1.Columns["보험구분"].Visible = false;

                    dt.Columns.Add("VISITCNT");
                    if (dgv1.Columns.Contains("VISITCNT")) dgv1.Columns["VISITCNT"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "test")
                {
                    dt.Columns.Add("경로");
                    dgv1.Columns["경로"].Visible = false;

                    dgv1.Columns["입원/외래"].Visible = false; // 외래만 뜨니까 의미없음
                    dgv1.Columns["입원/진료일"].Visible = false; // 몰아주는게 없음
                    dgv1.Columns["진료과"].Visible = false; // 내과만 몰아줌

                    dt.Columns.Add("RECEPT_NO");
                    dt.Columns.Add("USE_YM");
                    dgv1.Columns["RECEPT_NO"].Visible = false;
                    dgv1.Columns["USE_YM"].Visible = false;

                    if (dgv1.Columns.Contains("보험구분")) dgv1.Columns["보험구분"].Visible = false;
                }
                else if (Global.configData.dic_configData["TEST_EMR_SERVER"] == "st")
                {
                    dt.Columns.Add("경로");
                    if (dgv1.Columns.Contains("경로")) dgv1.Columns["경로"].Visible = false;
                }

                foreach (DataGridViewColumn dgvc in dgv1.Columns)
                    MainViewer.m_dgv_complete_doc.Columns.Add((DataGridViewColumn)dgvc.Clone());
            }
            else if (type == "W")
            {
                dt.Columns.Add("구분");
                dt.Columns.Add("삭제여부");
                dt.Columns.Add("인증여부");
                dt.Columns.Add("최초작업자");
                dt.Columns.Add("최초작업IP");
                dt.Columns.Add("최초작업일시");
                dt.Columns.Add("최종작업자");
                dt.Columns.Add("최종작업IP");
                dt.Columns.Add("최종작업일시");

                dgv1.DataSource = dt;

                // Widths by index follow the Add order above: index 0 is 구분 and index 8 is 최종작업일시.
                dgv1.Columns[0].Width = 40;
                dgv1.Columns[1].Width = 90;
                dgv1.Columns[2].Width = 90;
                dgv1.Columns[3].Width = 90;
                dgv1.Columns[4].Width = 160;
                dgv1.Columns[5].Width = 130;
                dgv1.Columns[6].Width = 130;
                dgv1.Columns[7].Width = 160;
                dgv1.Columns[8].Width = 160;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("구분정보 에러");
                return;
            }

            dgv1.AllowUserToAddRows = false;
            dgv1.AllowUserToDeleteRows = false;
            dgv1.ReadOnly = true;

            dgv1.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            dgv1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;

            foreach (DataGridViewColumn dc in dgv1.Columns)
                dc.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Resizes a filled grid and numbers its rows, so call it after rows are loaded. AllCells
        /// sizing measures the cells present at that moment and is skipped for one server type.
        /// PATIENT_LIST_FONT_SIZE must be a number in Int16 range, or Convert.ToInt16 throws.
        /// </summary>
        public static void TableColumnRowWidth_AutoSize(DataGridView dgv1)
        {
            if (Global.configData.dic_configData["TEST_EMR_SERVER"] != "이메디")
                dgv1.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);

            // RowTemplate.Height applies to rows created after this, not to rows already in the
            // grid.
            dgv1.RowTemplate.Height = 32;
            if (Convert.ToInt16(Global.configData.dic_configData["PATIENT_LIST_FONT_SIZE"]) <= 12) //글씨 작을 때 높이 수정
                dgv1.ColumnHeadersHeight = 27;
            else
                dgv1.ColumnHeadersHeight = 32;
            TableRowHeaderNum(dgv1);
            dgv1.Refresh();
        }

        /// <summary>
        /// Writes 1-based row numbers into the row headers. The width starts at 53 and becomes 61
        /// from 1000 rows on: count ends one past the row count, so 999 rows leave it at 1000 (not
        /// over 1000) and 1000 rows make it 1001.
        /// </summary>
        public static void TableRowHeaderNum(DataGridView dgv1)
        {
            //기본 값이 41 
            dgv1.RowHeadersWidth = 53; //출력 01 ~ 10 정수형
            int count = 1;
            foreach (DataGridViewRow row in dgv1.Rows)
            {
                // Header values are fixed strings, so they must be rewritten after rows are added,
                // removed or sorted.
                row.HeaderCell.Value = string.Format("{0}", count++);
            }
            if (count > 1000)
                dgv1.RowHeadersWidth = 61; //출력 0001 ~ 1000 정수형
        }

        /// <summary>
        /// Reverse lookup from a display name to its key. "" returns "", and a name not found
        /// returns null, the default pair's Key. When names repeat, the first in enumeration order
        /// wins.
        /// </summary>
        public static string Cb_NameToCode(string cb_str, Dictionary<string, string> dic)
        {
            if (cb_str == "")
                return "";
            else
                return dic.Where<KeyValuePair<string, string>>(x => x.Value == cb_str).FirstOrDefault().Key;
        }

        /// <summary>
        /// Linear search for key str. "" returns "", and a missing key returns null instead of
        /// throwing like the dictionary indexer.
        /// </summary>
        public static string CodeToName(string str, Dictionary<string, string> dic)
        {
            if (str == "")
                return "";
            else
                return dic.Where<KeyValuePair<string, string>>(x => x.Key == str).FirstOrDefault().Value;
        }

        /// <summary>
        /// Resolves the host name on every read and returns the last IPv4 address listed, or an
        /// empty string when there is none; IPv6 entries are skipped.
        /// </summary>
        public static string Client_IP
        {
            get
            {
                IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
                string ClientIP = string.Empty;
                for (int i = 0; i < host.AddressList.Length; i++)
                {
                    if (host.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                    {
                        ClientIP = host.AddressList[i].ToString();
                    }
                }
                return ClientIP;
            }
        }

        //테이블 모드인지 확인
        public static bool Table_mode_check()
        {
            // Tablet layout is assumed only when exactly one screen exists and its working area is
            // taller than wide, such as 1080×1920. Two monitors always give false.
            bool rt_bool = false;

            if (Screen.AllScreens.Length == 1 && Screen.AllScreens.First().WorkingArea.Height > Screen.AllScreens.First().WorkingArea.Width)
            {
                rt_bool = true;
            }

            return rt_bool;
        }

        //테이블 모드일 때 사이즈 최대화. 왼쪽 MainForm : splitContainer5.Panel1 로자동완성 틀리고, 오른쪽 MainForm : splitContainer2.Panel2로 자동완성 틀려서 매개변수로 받아서 처리함.
        public static void Tablat_mode_init(System.Windows.Forms.Form thisForm, SplitContainer splitContainer2 = null)
        {
            // Does nothing unless Table_mode_check is true. A given splitContainer2 gets a fixed
            // splitter set to its full width, so Panel2 shrinks toward its 5-pixel minimum. The
            // form then takes the primary working area and is maximised.
            if (!Table_mode_check())
                return;

            if (splitContainer2 != null)
            {
                splitContainer2.IsSplitterFixed = true;
                splitContainer2.Panel2MinSize = 5;
                splitContainer2.SplitterDistance = splitContainer2.Width;
            }

            thisForm.Width = Screen.PrimaryScreen.WorkingArea.Width;
            thisForm.Height = Screen.PrimaryScreen.WorkingArea.Height;
            thisForm.WindowState = FormWindowState.Maximized;
        }

        /// <summary>
        /// Replaces the rows of dgv's bound DataTable with two sample rows, dated today and
        /// yesterday. "O", "I" and "E" expect a TableColumnIinit layout, and "R" a
        /// ReportColumnIinit "S" layout. Any exception, such as a missing column, is swallowed; the
        /// row being built is then not added, though a first row already added stays.
        /// </summary>
        public static void EMR_DB_FALSE_DATA(DataGridView dgv, string pat_type)
        {
            try
            {
                // Existing rows are cleared first. With a null DataSource, the NewRow call below
                // throws and the catch ends the method.
                if (dgv.DataSource != null)
                    (dgv.DataSource as DataTable).Rows.Clear();

                DataRow dr = null;
                dr = (dgv.DataSource as DataTable).NewRow();

                if (pat_type == "O" || pat_type == "I")
                {
                    dr["환자번호"] = "00001111";
                    dr["성명"] = "홍길동";
                    if (pat_type == "O")
                        dr["진료과"] = "내과";
                    else
                        dr["재원과"] = "내과";
                    dr["성별"] = "남";
                    dr["나이"] = "30";
                    dr["의사"] = "내과.Dr";
                    if (pat_type == "O")
                        dr["진료일"] = DateTime.Now.ToString("yyyy-MM-dd");
                    else
                        dr["입원일"] = DateTime.Now.ToString("yyyy-MM-dd");
                    dr["보험구분"] = "";
                }
                else if (pat_type == "E")
                {
                    dr["수술일자"] = DateTime.Now.ToString("yyyy-MM-dd");
                    dr["확정일자"] = DateTime.Now.ToString("yyyy-MM-dd");
                    dr["집도의1"] = "내과.Dr";
                    dr["수술과"] = "내과";
                    dr["병동"] = "W08";
                    dr["호실"] = "101";
                    dr["성별"] = "남";
                    dr["나이"] = "30";
                    dr["의사"] = "내과.Dr";
                    dr["입원/진료일"] = DateTime.Now.ToString("yyyy-MM-dd");
                    dr["주치의1과목"] = "";
                    dr["집도의1전문"] = "";
                    dr["집도의1진료"] = "";
                    dr["집도의2"] = "";
                    dr["주치의2과목"] = "";
                    dr["집도의2전문"] = "";
                    dr["집도의2진료"] = "";
                    dr["IPDOPD"] = "O";
                    dr["SURGEONID"] = "1001";
                }

                // Name and personal-data columns are set only for the patient layouts; the "R"
                // report layout has none of them.
                if (pat_type == "O" || pat_type == "I" || pat_type == "E")
                {
                    dr["성명"] = "홍길동";

                    dr["진단명"] = "역류성식도염";
                    dr["수술명"] = "Fundoplication 항역류 수술";
                    dr["JUMIN_NO"] = "19501101-1******";
                    dr["PT_BIRTHDAY"] = "1950-11-01";
                    dr["PT_ADDRESS"] = "충청도 충주";
                    dr["PT_PHONE"] = "001-000-000";
                    dr["PT_HOME_PHONE"] = "010-0000-0000";
                    dr["DEPT"] = "내과";
                    dr["WARD"] = "W08";
                    dr["DR_NAME"] = "내과.Dr";
                    dr["ROOM"] = "101";
                    dr["PT_EMAIL"] = "hong@naver.com";
                }
                
                if (pat_type == "R")
                {
                    dr["환자명"] = "홍길동";
                    dr["서식지순번"] = "0";
                    dr["입원/외래"] = "외래";
                    dr["입원/진료일"] = DateTime.Now.ToString("yyyy-MM-dd");
                    dr["진료과"] = "내과";
                    dr["병동"] = "W08";
                    dr["서식명"] = "TEST_서식명";
                    dr["작성자"] = "접수과01";
                    dr["작성일시"] = DateTime.Now.ToString("yyyy-MM-dd");
                }

                // 환자번호 exists in every layout, so it is set for all types.
                dr["환자번호"] = "00001111";

                (dgv.DataSource as DataTable).Rows.Add(dr);

                dr = (dgv.DataSource as DataTable).NewRow();

                if (pat_type == "O" || pat_type == "I")
                {
                    if (pat_type == "O")
                        dr["진료과"] = "정형외과";
                    else
                        dr["재원과"] = "정형외과";
                    dr["의사"] = "정형외과.Dr";
                    if (pat_type == "O")
                        dr["진료일"] = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                    else
                        dr["입원일"] = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                    dr["보험구분"] = "";
                }
                else if (pat_type == "E")
                {
                    dr["수술일자"] = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                    dr["확정일자"] = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                    dr["집도의1"] = "정형외과.Dr";
                    dr["수술과"] = "정형외과";
                    dr["병동"] = "S01";
                    dr["호실"] = "301";
                    dr["의사"] = "정형외과.Dr";
                    dr["입원/진료일"] = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                    dr["주치의1과목"] = "";
                    dr["집도의1전문"] = "";
                    dr["집도의1진료"] = "";
                    dr["집도의2"] = "";
                    dr["주치의2과목"] = "";
                    dr["집도의2전문"] = "";
                    dr["집도의2진료"] = "";
                    dr["IPDOPD"] = "I";
                    dr["SURGEONID"] = "2001";
                }

                if (pat_type == "O" || pat_type == "I" || pat_type == "E")
                {
                    dr["성명"] = "환자1";

                    dr["성별"] = "여";
                    dr["나이"] = "50";
                    dr["진단명"] = "골절";
                    dr["수술명"] = "Reduction (정복)";
                    dr["JUMIN_NO"] = "19701101-1******";
                    dr["PT_BIRTHDAY"] = "1970-11-01";
                    dr["PT_ADDRESS"] = "부산 북구";
                    dr["PT_PHONE"] = "001-111-000";
                    dr["PT_HOME_PHONE"] = "010-1111-0000";
                    dr["DEPT"] = "정형외과";
                    dr["WARD"] = "S01";
                    dr["DR_NAME"] = "정형외과.Dr";
                    dr["ROOM"] = "301";
                    dr["PT_EMAIL"] = "환자1@naver.com";
                }

                if (pat_type == "R")
                {
                    dr["환자명"] = "환자1";
                    dr["서식지순번"] = "1";
                    dr["입원/외래"] = "입원";
                    dr["입원/진료일"] = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                    dr["진료과"] = "정형외과";
                    dr["병동"] = "S01";
                    dr["서식명"] = "TEST_서식명";
                    dr["작성자"] = "접수과01";
                    dr["작성일시"] = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                }

                dr["환자번호"] = "00001001";

                (dgv.DataSource as DataTable).Rows.Add(dr);
            }
            catch (Exception e)
            {
            }
        }

        public static string IPCheck
        {
            get
            {
                string source = string.Empty;
                // ini [SERVER_SET] IP_PRIVATE: 이 PC 의 주소 지정
                if (Global.configData.dic_configData.TryGetValue("IP_PRIVATE", out source) && source != "")
                    return source;
                try
                {
                    using (System.Net.Sockets.Socket socket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Dgram, 0))
                    {
                        // Connect on a UDP socket sends no packet; it only binds the socket to the
                        // local address the routing table would use, which LocalEndPoint then
                        // reports.
                        socket.Connect("8.8.8.8", 65530);
                        System.Net.IPEndPoint endPoint = socket.LocalEndPoint as System.Net.IPEndPoint;
                        source = endPoint.Address.ToString();
                    }
                }
                catch
                {
                    source = "127.0.0.1";
                }
                return source;
            }
        }

        /// <summary>
        /// Reads a flat JSON array of objects by splitting text, not by a JSON parser. It strips
        /// every "[" and "]", splits objects on "},{" and pairs on ",", and takes column names from
        /// the first object only. Every value is stored as text with quotes removed.
        /// </summary>
        public static DataTable JsonStringToDataTable(string jsonString)
        {
            DataTable dt = new DataTable();
            // Example: [{"a":"1","b":null},{"a":"2"}] gives columns a and b and the rows (1, "")
            // and (2, no value for b). A comma inside a value also splits the pair there.
            string[] jsonStringArray = Regex.Split(jsonString.Replace("[", "").Replace("]", ""), "},{");
            List<string> ColumnsName = new List<string>();
            foreach (string jSA in jsonStringArray)
            {
                string[] jsonStringData = Regex.Split(jSA.Replace("{", "").Replace("}", ""), ",");
                foreach (string rowData in jsonStringData)
                {
                    try
                    {
                        int idx = rowData.IndexOf(":");
                        // Substring(0, idx - 1) drops the character before the colon, normally the
                        // name's closing quote, and any remaining quotes are then removed. A piece
                        // with no colon gives idx -1, so Substring throws; this is rethrown naming
                        // the piece, and an empty array "[]" fails this way.
                        string colName = rowData.Substring(0, idx - 1).Replace("\"", "");
                        if (!ColumnsName.Contains(colName))
                        {
                            ColumnsName.Add(colName);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(string.Format("Error Parsing Column Name : {0}", rowData));
                    }
                }
                // Column discovery stops after the first object, so names that appear only later
                // have no column. Their values hit the swallowed exception below and are dropped.
                break;
            }
            foreach (string AddColumnName in ColumnsName)
            {
                dt.Columns.Add(AddColumnName);
            }
            foreach (string jSA in jsonStringArray)
            {
                string[] RowData = Regex.Split(jSA.Replace("{", "").Replace("}", ""), ",");
                DataRow nr = dt.NewRow();
                foreach (string rowData in RowData)
                {
                    try
                    {
                        int idx = rowData.IndexOf(":");
                        string colName = rowData.Substring(0, idx - 1).Replace("\"", "");
                        string rowDataString = rowData.Substring(idx + 1).Replace("\"", "");
                        nr[colName] = rowDataString;
                        // Quotes are already removed at this point, so both a bare null and the
                        // string "null" become empty.
                        if (nr[colName].ToString() == "null")
                            nr[colName] = "";
                    }
                    catch (Exception ex)
                    {
                    }
                }
                dt.Rows.Add(nr);
            }
            return dt;
        }

        /// <summary>
        /// Reads from the stream's current position to its end in 32 KB chunks and returns the
        /// bytes. A Read returning 0 ends the loop, and the stream is left open at its end.
        /// </summary>
        public static byte[] ToByteArray(System.IO.Stream stream)
        {
            byte[] buffer = new byte[32768];

            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                while (true)
                {
                    int read = stream.Read(buffer, 0, buffer.Length);
                    if (read <= 0)
                        return ms.ToArray();
                    ms.Write(buffer, 0, read);
                }
            }
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of pw and returns the 16-byte MD5 digest as 32 lowercase hex
        /// characters. The x2 format keeps leading zeros, so byte 0x0A becomes "0a". A null pw
        /// throws from GetBytes.
        /// </summary>
        public static string MD5return(string pw)
        {
            byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(pw));

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < hash.Length; i++)
            {
                // 각 바이트를 2자리 16진수 문자열로 변환하여 이어붙임.
                sb.Append(hash[i].ToString("x2"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Maps DayOfWeek to a one-character Korean weekday; every one of the seven values has a
        /// branch.
        /// </summary>
        public static string 요일구하기(DateTime datetime)
        {
            string week = "";

            if (datetime.DayOfWeek == DayOfWeek.Monday)
                week = "월";
            else if (datetime.DayOfWeek == DayOfWeek.Tuesday)
                week = "화";
            else if (datetime.DayOfWeek == DayOfWeek.Wednesday)
                week = "수";
            else if (datetime.DayOfWeek == DayOfWeek.Thursday)
                week = "목";
            else if (datetime.DayOfWeek == DayOfWeek.Friday)
                week = "금";
            else if (datetime.DayOfWeek == DayOfWeek.Saturday)
                week = "토";
            else if (datetime.DayOfWeek == DayOfWeek.Sunday)
                week = "일";

            return week;
        }

        //인풋박스
        public static DialogResult InputBox(string title, string content, ref string value)
        {
            // Builds a fixed-size modal prompt on every call. value prefills the text box and is
            // overwritten with its text after the dialog closes, whether OK or Cancel was chosen,
            // so callers must check the returned DialogResult. Enter and Esc map to OK and Cancel.
            System.Windows.Forms.Form form = new System.Windows.Forms.Form();
            PictureBox picBoxIcon = new PictureBox();
            Label lblContent = new Label();
            TextBox txtValue = new TextBox();
            Button btnOK = new Button();
            Button btnCancel = new Button();

            form.ClientSize = new System.Drawing.Size(300, 100);
            form.Controls.AddRange(new Control[] { lblContent, picBoxIcon, txtValue, btnOK, btnCancel });
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.AcceptButton = btnOK;
            form.CancelButton = btnCancel;
            form.Text = title;

            picBoxIcon.SizeMode = PictureBoxSizeMode.StretchImage;

            lblContent.Text = content;

            txtValue.Text = value;

            btnOK.Text = "확인";
            btnCancel.Text = "취소";
            btnOK.DialogResult = DialogResult.OK;
            btnCancel.DialogResult = DialogResult.Cancel;


            picBoxIcon.SetBounds(10, 10, 50, 50);
            lblContent.SetBounds(65, 17, 100, 20);
            txtValue.SetBounds(65, 40, 220, 20);
            btnOK.SetBounds(135, 70, 70, 20);
            btnCancel.SetBounds(215, 70, 70, 20);

            // ShowDialog blocks until a button sets DialogResult or the window closes; the text
            // box is still readable afterwards.
            DialogResult dResult = form.ShowDialog();
            value = txtValue.Text;

            return dResult;
        }

        //C# Datatable orderBy alphanumeric
        public static DataTable SortAlphaNumeric(this DataTable datatable, string columnName)
        {
            // Returns a new table ordered by columnName with CustomComparer, leaving the source
            // order unchanged. The column must hold strings, a null cell throws inside the
            // comparer, and CopyToDataTable throws InvalidOperationException when there are no
            // rows.
            return datatable.AsEnumerable().OrderBy(r => r.Field<string>(columnName), new global::CustomComparer()).CopyToDataTable();
        }

        /// <summary>
        /// Returns an attribute value from the tag around the first occurrence of selconname by
        /// scanning text, not by parsing XML. It steps back to headtext, forward to the next
        /// "&gt;", then reads selconvalue="..." inside that span. Returns "" when selconname is
        /// absent or at index 0.
        /// </summary>
        public static string xml검색(string strdata, string selconname, string selconvalue, string headtext = "<control")
        {
            int spos = 0;
            int epos = 0;
            int istartp = 0;
            int iendp = 0;
            string searchstr = "";
            string rtn_str = "";

            spos = strdata.IndexOf(selconname);

            if (spos > 0)
            {
                for (int i = 10; i < 2000; i = i + 10)
                {
                    // Windows grow backwards 10 characters at a time, up to 1990. Substring throws
                    // once i exceeds spos, so headtext must be found before that. If headtext is
                    // never found, istartp stays 0.
                    searchstr = strdata.Substring(spos - i, i);
                    if (searchstr.IndexOf(headtext) > -1)
                    {
                        istartp = spos - i + searchstr.IndexOf(headtext);
                        break;
                    }
                }

                for (int i = 10; i < 2000; i = i + 10)
                {
                    searchstr = strdata.Substring(istartp, i);
                    if (searchstr.IndexOf(@">") > -1)
                    {
                        // iendp stops one character before ">", so the span excludes the last
                        // attribute's closing quote, or the "/" of a self-closing tag.
                        iendp = istartp + searchstr.IndexOf(@">") - 1;
                        break;
                    }
                }

                searchstr = strdata.Substring(istartp, iendp - istartp);
                // The pattern is a quote, one space, the name and =", so the wanted attribute must
                // follow another quoted attribute. Example: <control id="x1" type="t"> with
                // selconvalue type gives a span ending in t, and "t" is returned.
                spos = searchstr.IndexOf(@""" " + selconvalue + @"=""") + (@""" " + selconvalue + @"=""").Length;
                searchstr = searchstr.Substring(spos);
                int qpos = searchstr.IndexOf(@"""");
                // qpos is -1 when the wanted attribute is the last one in the span, because its
                // closing quote was cut off.
                rtn_str = qpos > -1 ? searchstr.Substring(0, qpos) : searchstr;
            }

            return rtn_str;
        }

        /// <summary>
        /// Evaluates tagName as XPath from the document node, so a bare name such as "control"
        /// matches only a root element with that name. A missing node or attribute throws
        /// NullReferenceException, and malformed XML throws XmlException.
        /// </summary>
        public static string XmlSearch(string xmlData, string attributeValue, string tagName = "control")
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities referenced in
            // xmlData.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlData);

            XmlNode node = xmlDoc.SelectSingleNode(tagName);
            string result = node.Attributes[attributeValue].Value;

            return result ?? string.Empty;
        }
    }
}

//Collections for string and int are treated differently when sorting in datatables.

//Class used in SortAlphaNumeric() function
public class CustomComparer : IComparer<string>
{
    /// <summary>
    /// Each call creates a new RightToLeft comparer and returns its result.
    /// </summary>
    public int Compare(string a, string b)
    {
        return new RightToLeft().Compare(a, b);
    }

    /// <summary>
    /// Natural-order comparison that works from the end of both strings. Digit runs compare by
    /// length first, so "007" sorts after "8", then as text; other characters compare by code.
    /// Since the ends decide first, "b1" sorts before "a2".
    /// </summary>
    private class RightToLeft : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            var xEnd = x.Length - 1;
            var yEnd = y.Length - 1;
            while (xEnd >= 0 && yEnd >= 0)
            {
                if (Char.IsDigit(x[xEnd]) && Char.IsDigit(y[yEnd]))
                {
                    var xStart = xEnd - 1;
                    while (xStart >= 0 && Char.IsDigit(x[xStart])) xStart--;
                    var yStart = yEnd - 1;
                    while (yStart >= 0 && Char.IsDigit(y[yStart])) yStart--;
                    // Example: for "a10" and "a9", the runs "10" and "9" have lengths 2 and 1, so
                    // "a10" is larger. With equal lengths, such as "x12" and "y34", culture-aware
                    // String.Compare on the runs decides.
                    int result = (xEnd - xStart) != (yEnd - yStart) ? (xEnd - xStart).CompareTo(yEnd - yStart) : String.Compare(x, xStart + 1, y, yStart + 1, Math.Max(xEnd - xStart, yEnd - yStart));
                    if (result != 0)
                    {
                        return result;
                    }
                    // Setting End to Start + 1 and then decrementing leaves each index on the
                    // character just before its digit run.
                    xEnd = xStart + 1;
                    yEnd = yStart + 1;
                }
                else
                {
                    // A non-digit pair, or a digit against a non-digit, compares by UTF-16 code,
                    // so case matters: "B" sorts before "a".
                    var result = x[xEnd].CompareTo(y[yEnd]);
                    if (result != 0)
                    {
                        return result;
                    }
                }
                xEnd--; yEnd--;
            }
            // When one string runs out, the shorter one sorts first. For "b" and "ab", the b's
            // match, then xEnd is -1 and yEnd is 0, so the result is negative and "b" comes first.
            return xEnd - yEnd;
        }
    }
}
