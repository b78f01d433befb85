/*
 * Serves a per-call WCF web service that reads patient, doctor and form lists from a configured
 * EMR database, stores signed form images and pen drawings, and returns JSON, XML or plain text as
 * UTF-8 streams. The list operations GetDoctorList, selMiddleList4 and selList_cd branch on the
 * TEST_EMR_SERVER config value to pick one of the Sql_* query builders, run that SQL through
 * Global.emr_db_com.ExcuteQuery and keep the first table. When Global.DBconfirm is false, lists
 * come from the MainViewer grids or from fixed test values instead. Save operations decode Base64
 * images and hand them to Global.mainform. State shared between calls lives in Global, MainViewer
 * and the config dictionary, not in this class.
 */
using QUAVOVEX.Sign.Dao;
using QUAVOVEX.Sign.Dto;
using QUAVOVEX.Sign.Sql;
using QUAVOVEX.Sign.Utility;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Xml;
using System.Xml.Linq;
using fastJSON;
using Oracle.ManagedDataAccess.Client;

namespace QUAVOVEX.Sign.Class
{
    /// <summary>
    /// PerCall builds a new Service for each request, including every Sql_* builder field below.
    /// Multiple concurrency without a synchronization context lets requests run side by side on
    /// pool threads. Anything shared between calls therefore lives in static members here or in
    /// Global and MainViewer, and many calls can read it at the same time.
    /// </summary>
    [System.ServiceModel.ServiceBehavior(
    InstanceContextMode = System.ServiceModel.InstanceContextMode.PerCall,
    ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Multiple,
    UseSynchronizationContext = false)]
    public class Service : IService
    {
        private static int _activeTotalCalls = 0;
        private static readonly object _lock = new object();

        /// <summary>
        /// There is one query builder per value of the TEST_EMR_SERVER setting, and each list
        /// branch uses exactly one of them, chosen by that string. sql_st is used separately for
        /// the STANDALONE post-processing and the SAPt* operations. Because the instance is per
        /// call, all of these are created afresh on every request.
        /// </summary>
        private SqlLoad SqlLoader = new SqlLoad();
        private Sql_k sql_k = new Sql_k();
        private Sql_lanlera sql_lanlera = new Sql_lanlera();
        private Sql_ginus sql_ginus = new Sql_ginus();
        private Sql_amis sql_amis = new Sql_amis();
        private Sql_ms sql_ms = new Sql_ms();
        private Sql_bit sql_bit = new Sql_bit();
        private Sql_sim sql_sim = new Sql_sim();
        private Sql_test sql_test = new Sql_test();
        private Sql_neo sql_neo = new Sql_neo();
        private Sql_eonm sql_eonm = new Sql_eonm();
        private Sql_emedi sql_emedi = new Sql_emedi();
        private Sql_st sql_st = new Sql_st();

        /// <summary>
        /// Serializes a table as a JSON array with one object per row, keyed by column name. For
        /// example, columns A and B with one row (1, "x") give [{"A":1,"B":"x"}]. A null table is
        /// replaced by an empty one, so callers whose query never ran still answer "[]" instead of
        /// throwing.
        /// </summary>
        private String DataTableToJSONWithJavaScriptSerializer(DataTable table)
        {
            if (table == null) table = new DataTable();

            // AcceptChanges commits pending edits and drops rows that were marked with
            // DataRow.Delete, as the name filters in some signed-document branches of
            // selMiddleList4 do. Reading row[col] on a row still marked deleted would throw, so
            // this must run before the loop.
            table.AcceptChanges();            

            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            // Raising MaxJsonLength from the serializer's default keeps large patient or form
            // lists from failing with an InvalidOperationException inside Serialize.
            jsSerializer.MaxJsonLength = Int32.MaxValue;
            jsSerializer.RecursionLimit = 100;
            List<Dictionary<string, object>> parentRow = new List<Dictionary<string, object>>();
            Dictionary<string, object> childRow;
            foreach (DataRow row in table.Rows)
            {
                childRow = new Dictionary<string, object>();
                foreach (DataColumn col in table.Columns)
                {
                        childRow.Add(col.ColumnName, row[col]);
                }
                parentRow.Add(childRow);
            }
            return jsSerializer.Serialize(parentRow);
        }

        /// <summary>
        /// Returns the server's current UTC time in ISO 8601 form with milliseconds and a trailing
        /// Z. The invariant culture keeps the separators fixed whatever the host locale is.
        /// </summary>
        public string GetDatetime()
        {
            try
            {
                DateTime lt = DateTime.UtcNow;
                string s = lt.ToString("yyyy-MM-ddTHH:mm:ss.fffZ",
                     System.Globalization.CultureInfo.InvariantCulture);
                return s;
            }
            catch (Exception ex)
            {
                // Failures are logged with the full exception and rethrown as a typed WCF fault
                // that carries the exception message as its detail, so the client receives a fault
                // rather than a string.
                Logger.GetInstance().Log(LoggerLevel.Error, "GetDatetime Error: " + ex.ToString());
                throw new FaultException<String>(ex.Message, new FaultReason("서버 시간 조회 중 오류가 발생했습니다."), new FaultCode("GetDatetimeError"));
            }
        }

        /// <summary>
        /// Builds the doctor drop-down as
        /// {"DropDownItems":[{"Item":{"Caption":..,"ItemValue":..}},...]}. The request body is
        /// first read to the end and parsed as URL-encoded form data. The query that follows does
        /// not depend on it.
        /// </summary>
        public System.IO.Stream GetDoctorList(Stream requestStream)
        {
            using (StreamReader reader = new StreamReader(requestStream, Encoding.UTF8))
            {
                string requestBody = reader.ReadToEnd();

                NameValueCollection nameValueCol = HttpUtility.ParseQueryString(requestBody);
                String dummy = nameValueCol["dummy"];
            }

            var lst = new List<string> { };
            var selectResult = new DataTable();
            var selectResultString = "";
            
            // Without a confirmed database connection, the answer is a single fixed test doctor,
            // pre-selected through a "Selected" key that the database path never sets.
            // UseExtensions = false stops fastJSON from adding its $type metadata, so the client
            // gets plain JSON.
            if (!Global.DBconfirm)
            {
                var lst2 = new List<Dictionary<string, object>> {};
                var item2 = new Dictionary<string, object>{ { "Caption", "테스트의사" }, {"ItemValue", "TESTDOC" }, {"Selected", "true" } , };
                lst2.Add(new Dictionary<string, object> { { "Item", item2 } });
                var obj2 = new Dictionary<string, object> { { "DropDownItems", lst2 } };
                var strJSON2 = global::fastJSON.JSON.ToJSON(obj2, new fastJSON.JSONParameters { UseExtensions = false }); //json 문자열

                return new MemoryStream(Encoding.UTF8.GetBytes(strJSON2));
            }

            // Each branch sends the same 의사목록 query to a different builder and keeps only the
            // first table of the result set. A setting that matches no branch runs no query and
            // leaves selectResultString empty. It therefore falls into the empty-list answer
            // below.
            string server_set = Global.configData.dic_configData["TEST_EMR_SERVER"];

            if (server_set == "중외")
            {
                selectResult = Global.emr_db_com.ExcuteQuery(SqlLoader.의사목록(), out selectResultString)[0];
            }
            else if (server_set == "k")
            {
                selectResult = Global.emr_db_com.ExcuteQuery(sql_k.의사목록(), out selectResultString)[0];
            }
            else if (server_set == "이원")
            {
                selectResult = Global.emr_db_com.ExcuteQuery(sql_lanlera.의사목록(), out selectResultString)[0];
            }
            else if (server_set == "지누스")
            {
                selectResult = Global.emr_db_com.ExcuteQuery(sql_ginus.의사목록(), out selectResultString)[0];
            }
            else if (server_set == "아미스")
            {
                selectResult = Global.emr_db_com.ExcuteQuery(sql_amis.의사목록(), out selectResultString)[0];
            }
            else if (server_set == "엠에스")
            {
                selectResult = Global.emr_db_com.ExcuteQuery(sql_ms.의사목록(), out selectResultString)[0];
            }
            else if (server_set == "비트")
            {
                selectResult = Global.emr_db_com.ExcuteQuery(sql_bit.의사목록(), out selectResultString)[0];
            }
            else if (server_set == "sim")
            {
                selectResult = Global.emr_db_com.ExcuteQuery(sql_sim.의사목록(), out selectResultString)[0];
            }
            else if (server_set == "test")
            {
                selectResult = Global.emr_db_com.ExcuteQuery(sql_test.의사목록(), out selectResultString)[0];
            }
            else if (server_set == "네오")
            {
                selectResult = Global.emr_db_com.ExcuteQuery(sql_neo.의사목록(), out selectResultString)[0];
            }
            else if (server_set == "이온엠")
            {
                selectResult = Global.emr_db_com.ExcuteQuery(sql_eonm.의사목록(), out selectResultString)[0];
            }
            else if (server_set == "이메디")
            {
                selectResult = Global.emr_db_com.ExcuteQuery(sql_emedi.의사목록(), out selectResultString)[0];
            }

            // Any status other than the literal "성공" answers {"DropDownItems":[]} rather than an
            // error. This includes the no-match case above, so the client simply shows an empty
            // list.
            if (selectResultString != "성공")
            {
                var os = new { DropDownItems = new object[] { } };
                var strJSON = global::fastJSON.JSON.ToJSON(os, new fastJSON.JSONParameters { UseExtensions = false }); //json 문자열
                return new MemoryStream(Encoding.UTF8.GetBytes(strJSON));
            }

            List<Dictionary<string, object>> items = new List<Dictionary<string, object>>();
            // Each row must carry the 명 and 코드 columns. Both values are trimmed of surrounding
            // spaces and become the Caption and ItemValue of one wrapped Item entry, in the order
            // the query returned them.
            foreach (DataRow dr in selectResult.Rows) // routine for each DataRow in DataSet
            {
                string _caption = dr["명"].ToString().Trim();
                string _itemValue = dr["코드"].ToString().Trim();

                var item = new Dictionary<string, object>{ { "Caption", _caption }, {"ItemValue", _itemValue }, };
                items.Add(new Dictionary<string, object> { { "Item", item } });
            }
            var obj = new Dictionary<string, object> { { "DropDownItems", items }, };
            var strJSON_res = global::fastJSON.JSON.ToJSON(obj, new fastJSON.JSONParameters { UseExtensions = false }); //json 문자열
            return new MemoryStream(Encoding.UTF8.GetBytes(strJSON_res));
        }
        /// <summary>
        /// These are echo operations: each returns its argument behind a fixed prefix, so a client
        /// can see that the GET and POST bindings reach this service.
        /// </summary>
        public string TestGet(string s)
        {
            return "Test get : " + s;
        }

        public string TestPost(string s)
        {
            return "Test post : " + s;
        }

        public System.IO.Stream apkdown1()
        {
            string filePath = "";
            return File.OpenRead(filePath);
        }

        public System.IO.Stream apkdown2()
        {
            string filePath = "";
            return File.OpenRead(filePath);
        }


        /// <summary>
        /// Login 함수
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="pw">pw</param>
        /// <returns>loginUser. idnumber 빈값일경우 로그인실패. "retire" 일 경우 퇴직처리됨. name은 빈값</returns>
        public loginUser login2(string id, string pw)
        {
            // With a debugger attached, the database login is skipped and selectResult stays null.
            // The branch below then returns the configured user before selectResult is ever read.
            var selectResult = new DataTable();
            if(Debugger.IsAttached)
                selectResult = null;
            else
                selectResult = Global.Dao.Login(id, pw);

            loginUser user = new loginUser();

            // Without a confirmed database, or under a debugger, login succeeds with the user and
            // hospital values from config, and the password is not checked. A blank configured id
            // or name becomes "test", so this path never returns the empty id that marks a failed
            // login.
            if (!Global.DBconfirm || Debugger.IsAttached)
            {
                user.idnumber = Global.configData.dic_configData["login_user_id"]; 
                user.name = Global.configData.dic_configData["login_user_name"];
                user.hospital = Global.configData.dic_configData["HOSPITAL"];
                user.hos_logo = Global.configData.dic_configData["HOSPITAL_LOGO"];
                user.cst = Global.configData.dic_configData["SERVER_SET|USER"];
                user.updatelink = Global.configData.dic_configData["updatelink"];

                if (user.idnumber == "")
                    user.idnumber = "test";
                if (user.name == "")
                    user.name = "test";

                return user;
            }

            // Zero rows is the failed-login signal: idnumber is set to empty and every other field
            // keeps its default. When several rows match, only the first is used.
            if (selectResult.Rows.Count == 0)
            {
                user.idnumber = "";
            }
            else
            {
                // A retire value of "1" returns at once with idnumber "retire", leaving name,
                // codes and hospital data unset.
                if (selectResult.Rows[0]["retire"].ToString() == "1")
                {
                    user.idnumber = "retire";
                    return user;
                }

                user.idnumber = selectResult.Rows[0]["idnumber"].ToString();
                user.name = selectResult.Rows[0]["name"].ToString();

                user.officecode = selectResult.Rows[0]["officecode"].ToString();
                user.deptcode = selectResult.Rows[0]["deptcode"].ToString();
                user.wardcode = selectResult.Rows[0]["wardcode"].ToString();
                user.drcode = selectResult.Rows[0]["drcode"].ToString();

                // Hospital name, logo, server label and update link come from config, not from the
                // user row, so every user who logs in on this server gets the same values.
                user.hospital = Global.configData.dic_configData["HOSPITAL"];
                user.hos_logo = Global.configData.dic_configData["HOSPITAL_LOGO"];
                user.cst = Global.configData.dic_configData["SERVER_SET|USER"];
                user.updatelink = Global.configData.dic_configData["updatelink"];
            }
            return user;
        }

        /// <summary>
        /// 초기데이터만 받아오는 함수
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>initSetting.   initdata (Dictionary) : 초기데이터
        /// middlelist_i(list of codename) : 입원 서식 리스트
        /// middlelist_o(list of codename) : 외래 서식 리스트
        /// middlelist_e(list of codename) : 수술 서식 리스트
        /// deptcode(list of codename) : 진료과 코드(중외)
        /// wardcode(list of codename) : 병과 코드(중외)
        /// drcode(list of codename) : 의사 코드(중외)
        /// </returns>
        public initSetting initSet(string id, string doc_save_files_yn)
        {
            // Assembles the start-up data from the cached MainViewer.webservice.init_set. The
            // lists and dictionary are assigned by reference, so every caller shares the same
            // objects and nothing here may change them. The bottom list is the exception: it is
            // copied item by item before it is trimmed.
            initSetting asdf = new initSetting();

            asdf.initdata = MainViewer.webservice.init_set.initdata; // 초기데이터
            asdf.deptcode = MainViewer.webservice.init_set.deptcode; // 진료과 리스트
            asdf.wardcode = MainViewer.webservice.init_set.wardcode; // 병동 리스트
            asdf.drcode = MainViewer.webservice.init_set.drcode; // 의사 리스트
            asdf.middlelist_e = MainViewer.webservice.init_set.middlelist_e; // 수술 서식 리스트
            asdf.middlelist_i = MainViewer.webservice.init_set.middlelist_i; // 입원 서식 리스트
            asdf.middlelist_o = MainViewer.webservice.init_set.middlelist_o; // 외래 서식 리스트
            asdf.middlelist_t = MainViewer.webservice.init_set.middlelist_t; // 임시 서식 리스트

            asdf.middlelist_s = MainViewer.webservice.init_set.middlelist_s; // 다상병 서식 리스트

            /*( 500개 Json 취합 부하 줄이기 위한 작업 */
            List<codename> itemList = MainViewer.webservice.init_set.androidBottomlist.Select(item => new codename
            {
                code = item.code,
                version = item.version,
                formdata = item.formdata,
                itemType = item.itemType,
                name = item.name,
                parentItemId = item.parentItemId,
            }).ToList();

            // itemList holds new codename objects made by the Select above. Setting formdata to
            // null here and in the loop below therefore affects only this response, and the cached
            // androidBottomlist is left intact. doc_save_files_yn is a comma-separated list; each
            // entry is split on '_' and its first two parts are matched against code and version.
            // For example, "A_1,B_2" clears the form data of code A version 1 and of code B
            // version 2. An entry without '_' makes tempstrarr[1] throw.
            if (doc_save_files_yn != null)
            {
                //scannerfile___1_05_scanjpgfile___1_05
                String[] split_files = doc_save_files_yn.Split(',');
                foreach (String item in split_files)
                {
                    string[] tempstrarr = item.Split('_');
                    // FirstOrDefault clears only the first item with that code and version. A
                    // later duplicate keeps its form data, and an entry that matches nothing is
                    // skipped.
                    codename item3 = itemList.Where(item2 => item2.code == tempstrarr[0] && item2.version == tempstrarr[1]).FirstOrDefault();
                    if (item3 != null)
                        item3.formdata = null;
                }
            }

            asdf.androidBottomlist = itemList; // 하단리스트
            // Caps the number of items that still carry form data at 51. i counts the kept items
            // and is tested before it is incremented: the 1st to 51st items with formdata survive
            // while i goes from 0 to 51, and from the 52nd on formdata is nulled. Items that have
            // no formdata, including those cleared above, are not counted.
            int i = 0;
            foreach (codename item in asdf.androidBottomlist)
            {
                if (item.formdata != null)
                {
                    if (i > 50)
                    {
                        item.formdata = null;
                    }
                    else
                    {
                        i++;
                    }
                }
            }
            return asdf;
        }

        /// <summary>
        /// 초기데이터만 받아오는 함수
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>Dictionary. key : initSet, initSetting : initSetting.   
        /// initSetting.initdata (Dictionary) : 초기데이터
        /// initSetting.middlelist_i(list of codename) : 입원 서식 리스트
        /// initSetting.middlelist_o(list of codename) : 외래 서식 리스트
        /// initSetting.middlelist_e(list of codename) : 수술 서식 리스트
        /// initSetting.deptcode(list of codename) : 진료과 코드(중외)
        /// initSetting.wardcode(list of codename) : 병동 코드(중외)
        /// initSetting.drcode(list of codename) : 의사 코드(중외)
        /// </returns>
        public Stream initSet2(object contents)
        {
            // This is the JSON form of initSet. The body is a JSON string with user and
            // doc_save_files_yn, and the answer is {"initSet": initSetting} serialized by
            // JavaScriptSerializer. Unlike initSet, it puts no limit on how many bottom-list items
            // keep their form data.
            Stream outstr;
            try
            {
                OutgoingWebResponseContext ctx = WebOperationContext.Current.OutgoingResponse;
                ctx.ContentType = "text/plain; charset=utf-8;";
                string result = "";

                // contents must arrive as a string holding JSON. Otherwise the cast or the parse
                // throws, and the catch below turns that into a result message.
                var req_json = global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)contents);
                    
                var returnobj = new Dictionary<string, object> { };

                // A body that parses to null or to an empty object gets an error result instead of
                // the initial data.
                if (req_json == null || req_json.Count == 0)
                {
                    outstr = new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson("Error - 초기데이터 실패 - 데이터null")));
                    return outstr;
                }

                //파라미터 변환
                var user = req_json["user"].ToString().Replace("\"", "");
                // Both keys are required: a missing key throws KeyNotFoundException and a null
                // value throws on ToString, and either ends in the catch below. Quote characters
                // are stripped from the values.
                var doc_save_files_yn = req_json["doc_save_files_yn"].ToString().Replace("\"", "");

                initSetting asdf = new initSetting();

                asdf.initdata = MainViewer.webservice.init_set.initdata; // 초기데이터
                asdf.deptcode = MainViewer.webservice.init_set.deptcode; // 진료과 리스트
                asdf.wardcode = MainViewer.webservice.init_set.wardcode; // 병동 리스트
                asdf.drcode = MainViewer.webservice.init_set.drcode; // 의사 리스트
                asdf.middlelist_e = MainViewer.webservice.init_set.middlelist_e; // 수술 서식 리스트
                asdf.middlelist_i = MainViewer.webservice.init_set.middlelist_i; // 입원 서식 리스트
                asdf.middlelist_o = MainViewer.webservice.init_set.middlelist_o; // 외래 서식 리스트
                asdf.middlelist_t = MainViewer.webservice.init_set.middlelist_t; // 임시 서식 리스트                
                asdf.middlelist_s = MainViewer.webservice.init_set.middlelist_s; // 다상병 서식 리스트

                /*( 500개 Json 취합 부하 줄이기 위한 작업 */
                List<codename> itemList = MainViewer.webservice.init_set.androidBottomlist.Select(item => new codename
                {
                    code = item.code,
                    version = item.version,
                    formdata = item.formdata,
                    itemType = item.itemType,
                    name = item.name,
                    parentItemId = item.parentItemId,
                }).ToList();

                if (doc_save_files_yn != null)
                {
                    //scannerfile___1_05_scanjpgfile___1_05
                    String[] split_files = doc_save_files_yn.Split(',');
                    // The code/version matching works as in initSet. itemList is again a private
                    // copy, so only this response loses the cleared form data.
                    foreach (String item in split_files)
                    {
                        string[] tempstrarr = item.Split('_');
                        codename item3 = itemList.Where(item2 => item2.code == tempstrarr[0] && item2.version == tempstrarr[1]).FirstOrDefault();
                        if (item3 != null)
                            item3.formdata = null;
                    }
                }

                asdf.androidBottomlist = itemList; // 하단리스트

                returnobj.Add("initSet", asdf);

                // req_json is not needed once the parameters have been read, and returnobj shares
                // none of its entries, so clearing it does not affect the response.
                req_json.Clear();
                // The initial data, with its form contents, is serialized with the length limit
                // raised to Int32.MaxValue, as in DataTableToJSONWithJavaScriptSerializer. At the
                // default limit, a large payload would throw.
                var jsSerializer = new JavaScriptSerializer();
                jsSerializer.MaxJsonLength = Int32.MaxValue;
                jsSerializer.RecursionLimit = 100;
                string strJSON = jsSerializer.Serialize(returnobj);
                outstr = new MemoryStream(Encoding.UTF8.GetBytes(strJSON));
            }
            catch (Exception ex)
            {
                // Errors do not reach the client as faults. They are logged and answered as a
                // normal {"result" : "서버 오류: ..."} body, so callers must check the result text.
                Logger.GetInstance().Log(LoggerLevel.Error, "initSet2 Error: " + ex.ToString());
                outstr = new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson("서버 오류: " + ex.Message)));
    }
            return outstr;
}


        /// <summary>
        /// 환자리스트 받아오는 함수
        /// </summary>
        /// <param name="tab">tab</param>
        /// <param name="ptno">ptno</param>
        /// <param name="name">name</param>
        /// <param name="startDate">startDate</param>
        /// <param name="endDate">endDate</param>
        /// <param name="deptcode">deptcode. 과코드</param>
        /// <returns>환자리스트(txt)</returns>
        public Stream selMiddleList4(string tab, string ptno = "", string name = "", string startDate = "", string endDate = "", string deptcode = "", string wardcode = "", string drcode = "", string docname = "")
        {
            // Returns a patient or document list as a JSON array for one tab code. "1"/"o",
            // "2"/"i", "3"/"e" and "5"/"s" select the 외래, 입원, 수술 and signed-document lists, and
            // "6"/"ts" selects the temporary-share list. Without a database the rows come from the
            // desktop grids; otherwise they come from the builder chosen by TEST_EMR_SERVER, and
            // the signed-document rows are reshaped per server.
            DataTable dt = null;
            string pop_result = "";
            
            // Missing query-string parameters arrive as null. Turning them into empty strings lets
            // the Contains and equality filters below run without a null check.
            if (ptno == null) ptno = "";
            if (name == null) name = "";
            if (startDate == null) startDate = "";
            if (endDate == null) endDate = "";
            if (deptcode == null) deptcode = "";
            if (wardcode == null) wardcode = "";
            if (drcode == null) drcode = "";
            if (docname == null) docname = "";
            
            // On the offline path, the DataTable bound to the matching MainViewer grid is filtered
            // in memory. tab is rewritten to an upper-case code so the date filter below can pick
            // its column. Tabs 5 and 6 both read the completed-document grid.
            if (!Global.DBconfirm)
            {
                if (tab == "1" || tab == "o")
                {
                    dt = MainViewer.m_dgv_out.DataSource as DataTable;
                    tab = "O";
                }
                else if (tab == "2" || tab == "i")
                {
                    dt = MainViewer.m_dgv_in.DataSource as DataTable;
                    tab = "I";
                }
                else if (tab == "3" || tab == "e")
                {
                    dt = MainViewer.m_dgv_emergency.DataSource as DataTable;
                    tab = "E";
                }
                else if (tab == "5" || tab == "s")
                {
                    dt = MainViewer.m_dgv_complete_doc.DataSource as DataTable;
                    tab = "S";
                }
                else if (tab == "6" || tab == "ts")
                {
                    dt = MainViewer.m_dgv_complete_doc.DataSource as DataTable;
                    tab = "TS";
                }

                // Clone copies the columns but no rows, giving an empty table of the same shape
                // that receives each row passing every filter.
                var DtClone = dt.Clone();

                // The date filter applies only when endDate is given, so whenever date is used it
                // equals endDate. startDate plays no part on this offline path.
                string date = endDate == "" ? DateTime.Now.ToString("yyyy-MM-dd") : endDate;

                foreach (DataRow item in dt.Rows)
                {
                    // Patient number and name are substring matches. An empty value or "전체" turns
                    // the filter off.
                    if (!item["환자번호"].ToString().Contains(ptno) && ptno != "" && ptno != "전체")
                        continue;

                    if (!item["성명"].ToString().Contains(name) && name != "" && name != "전체")
                        continue;

                    // The date column depends on the tab: 진료일 for O, 입원일 for I, and 수술일자 for every
                    // other tab, including S and TS. The cell text must equal endDate exactly, so
                    // a value stored with a time part or in another format never matches.
                    if (endDate != "" && item[tab == "O" ? "진료일" : (tab == "I" ? "입원일" : "수술일자")].ToString() != date)
                        continue;

                    // Unlike the name filters, department needs an exact match on DEPT. docname is
                    // a substring match on 서식명, and wardcode and drcode are not applied offline.
                    if (item["DEPT"].ToString() != deptcode && deptcode != "" && deptcode != "전체")
                        continue;

                    if (docname != "" && docname != "전체" && !item["서식명"].ToString().Contains(docname))
                        continue;

                    // ImportRow copies the row's values and state into the clone, leaving the
                    // grid's own table untouched.
                    DtClone.ImportRow(item);
                }
                dt = DtClone;
            }
            else
            {
                string server_set = Global.configData.dic_configData["TEST_EMR_SERVER"];

                // Every server branch below uses the same tab mapping. Each branch's final else-if
                // catches any tab not matched before it. It runs the temporary-share lookup when a
                // debugger is attached, whatever the tab, or when TEMP_SHARE_SERVER_IP equals
                // Common.IPCheck and the tab is "6" or "ts". Otherwise dt stays null, which the
                // serializer turns into "[]" unless the STANDALONE step below replaces it.
                if (server_set == "중외")
                {
                    // The 외래, 입원 and 수술 builders share one argument order: a false flag,
                    // startDate, endDate, deptcode, ptno, name, an empty string and wardcode. Some
                    // builders in later branches omit wardcode. [0] keeps only the first table of
                    // the result.
                    if (tab == "1" || tab == "o") dt = Global.emr_db_com.ExcuteQuery(SqlLoader.외래리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "2" || tab == "i") dt = Global.emr_db_com.ExcuteQuery(SqlLoader.입원리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "3" || tab == "e") dt = Global.emr_db_com.ExcuteQuery(SqlLoader.수술리스트(false, startDate, endDate, deptcode, ptno, name,"", wardcode), out pop_result)[0];
                    else if (tab == "5" || tab == "s") dt = Global.emr_db_com.ExcuteQuery(SqlLoader.사인리스트2(startDate, endDate, deptcode, ptno, name), out pop_result)[0];
                    else if (Debugger.IsAttached || (Global.configData.dic_configData.ContainsKey("TEMP_SHARE_SERVER_IP") && Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] == Common.IPCheck && (tab == "6" || tab == "ts"))) dt = Global.Dao.doc_temshare_save_select("", endDate, deptcode, ptno, name, "");
                }
                else if (server_set == "k")
                {
                    if (tab == "1" || tab == "o") dt = Global.emr_db_com.ExcuteQuery(sql_k.외래리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "2" || tab == "i") dt = Global.emr_db_com.ExcuteQuery(sql_k.입원리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "3" || tab == "e") dt = Global.emr_db_com.ExcuteQuery(sql_k.수술리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "5" || tab == "s")
                    {
                        // For sql_k, 경로 is overwritten on each row with TEST_EMR_SERVER_PATH +
                        // quavovex_chart\YYYY\YYYYMM\YYYYMMDD\, taken from the first 4, 6 and 8
                        // characters of 등록일자. The file name
                        // patientNo_name_temp_deptCode_form_writer_timestamp_00.jpg follows.
                        // Cb_NameToCode maps the department name back to a code using
                        // MainViewer.deptcode. 등록일자 must hold at least 8 characters, or Substring
                        // throws.
                        dt = Global.emr_db_com.ExcuteQuery(sql_k.사인리스트2(startDate, endDate, deptcode, ptno, name, wardcode), out pop_result)[0];
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            dt.Rows[i]["경로"] = Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + "quavovex_chart\\" + dt.Rows[i]["등록일자"].ToString().Substring(0, 4) + "\\" + dt.Rows[i]["등록일자"].ToString().Substring(0, 6) + "\\" + dt.Rows[i]["등록일자"].ToString().Substring(0, 8) + "\\" + dt.Rows[i]["환자번호"]?.ToString() + "_" + dt.Rows[i]["환자명"]?.ToString() + "_temp_" + Common.Cb_NameToCode(dt.Rows[i]["진료과"].ToString(), MainViewer.deptcode) + "_" + dt.Rows[i]["서식명"]?.ToString() + "_" + dt.Rows[i]["작성자코드"]?.ToString() + "_" + dt.Rows[i]["yyyymmddhhmmss"]?.ToString() + "_00.jpg";
                        }

                        // With STANDALONE_EMR set to "true", some rows take their path and name
                        // from image files on disk: those whose 환자명 is empty and whose 환자번호 is
                        // longer than 15 characters. An empty name leaves "__temp" in the built
                        // path. The date folder of that path is then searched for a .jpg whose
                        // name contains the patient number, the form name and the timestamp.
                        if (Global.configData.dic_configData.ContainsKey("STANDALONE_EMR") && Global.configData.dic_configData["STANDALONE_EMR"] == "true")
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                if (dt.Rows[i]["환자명"].ToString() == "" && dt.Rows[i]["환자번호"].ToString().Length > 15)
                                {
                                    string tempdirpath = "";
                                    if (dt.Rows[i]["경로"].ToString().Contains("__temp"))
                                    {
                                        tempdirpath = dt.Rows[i]["경로"].ToString().Replace("__temp", "_*_temp");
                                        // Directory.GetFiles receives only the part of tempdirpath
                                        // before its last backslash, so it lists the .jpg files of
                                        // that date folder.
                                        String[] files2 = Directory.GetFiles(tempdirpath.Substring(0, tempdirpath.LastIndexOf("\\")), "*.jpg");
                                        foreach (string item in files2)
                                        {
                                            if (item.Contains(dt.Rows[i]["환자번호"].ToString()) && item.Contains(dt.Rows[i]["서식명"].ToString()) && item.Contains(dt.Rows[i]["yyyymmddhhmmss"].ToString()))
                                            {
                                                dt.Rows[i]["경로"] = item;
                                                // The name is cut from the matching file path
                                                // between "<patientNo>_" and the first "_temp". For
                                                // ...\PTNO_NAME_temp_..., the Substring yields
                                                // "PTNO_NAME" and the Replace removes "PTNO_",
                                                // leaving NAME. When several files match, the last
                                                // one listed wins.
                                                dt.Rows[i]["환자명"] = item.Substring(item.IndexOf(dt.Rows[i]["환자번호"].ToString() + "_"), item.IndexOf("_temp") - item.IndexOf(dt.Rows[i]["환자번호"].ToString() + "_")).Replace(dt.Rows[i]["환자번호"].ToString() + "_", "");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (Debugger.IsAttached || (Global.configData.dic_configData.ContainsKey("TEMP_SHARE_SERVER_IP") && Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] == Common.IPCheck && (tab == "6" || tab == "ts"))) dt = Global.Dao.doc_temshare_save_select("", endDate, deptcode, ptno, name, "");
                }
                else if (server_set == "이원")
                {
                    if (tab == "1" || tab == "o") dt = Global.emr_db_com.ExcuteQuery(sql_lanlera.외래리스트(false, startDate, endDate, deptcode, ptno, name,""), out pop_result)[0];
                    else if (tab == "2" || tab == "i") dt = Global.emr_db_com.ExcuteQuery(sql_lanlera.입원리스트(false, startDate, endDate, deptcode, ptno, name,""), out pop_result)[0];
                    else if (tab == "3" || tab == "e") dt = Global.emr_db_com.ExcuteQuery(sql_lanlera.수술리스트(false, startDate, endDate, deptcode, ptno, name,""), out pop_result)[0];
                    else if (tab == "5" || tab == "s")
                    {
                        // sql_lanlera rows are reshaped in place. 입원/외래 keeps the text before the
                        // first ']' with '[' removed, so "[X]rest" gives "X". 서식명 is cut before
                        // the first " [2", so "Form [2..." gives "Form".
                        dt = Global.emr_db_com.ExcuteQuery(sql_lanlera.사인리스트2(startDate, endDate, deptcode, ptno, name), out pop_result)[0];
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            dt.Rows[i]["입원/외래"] = dt.Rows[i]["입원/외래"].ToString().Split(']')[0].Replace("[", "");
                            dt.Rows[i]["서식명"] = dt.Rows[i]["서식명"].ToString().Split(new string[] { " [2" }, StringSplitOptions.None)[0];


                            // 환자명 holds an underscore-joined value. Normally its third part is the
                            // name, but when that part is 외래 or 입원 the second part is used
                            // instead. For example, "a_b_c" gives "c" and "a_b_외래" gives "b".
                            // Fewer than three parts makes Split(...)[2] throw.
                            string patientName = dt.Rows[i]["환자명"].ToString().Split('_')[2];
                            if (patientName == "외래" || patientName == "입원")
                                patientName = dt.Rows[i]["환자명"].ToString().Split('_')[1];
                            dt.Rows[i]["환자명"] = patientName;

                            // The name filter runs after extraction, so it compares against the
                            // extracted name. Removing a row shifts the next one into index i, so
                            // i is decremented before continuing so that row is still checked.
                            if(name.Trim() != "")
                            { 
                                if (!dt.Rows[i]["환자명"].ToString().Contains(name.Trim()))
                                {
                                    dt.Rows.RemoveAt(i);
                                    i--;
                                    continue; // If removed, continue to the next row
                                }
                            }
                            // 입원/진료일 goes from YYYYMMDD to YYYY-MM-DD. The first Insert puts '-'
                            // at index 4, giving YYYY-MMDD. The second, counted in the lengthened
                            // string, puts '-' at index 7. A value shorter than 6 characters makes
                            // Insert throw.
                            dt.Rows[i]["입원/진료일"] = dt.Rows[i]["입원/진료일"].ToString().Insert(4, "-").Insert(7, "-");
                        }
                    }
                    else if (Debugger.IsAttached || (Global.configData.dic_configData.ContainsKey("TEMP_SHARE_SERVER_IP") && Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] == Common.IPCheck && (tab == "6" || tab == "ts"))) dt = Global.Dao.doc_temshare_save_select("", endDate, deptcode, ptno, name, "");
                }
                else if (server_set == "지누스")
                {
                    if (tab == "1" || tab == "o") dt = Global.emr_db_com.ExcuteQuery(sql_ginus.외래리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "2" || tab == "i") dt = Global.emr_db_com.ExcuteQuery(sql_ginus.입원리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "3" || tab == "e") dt = Global.emr_db_com.ExcuteQuery(sql_ginus.수술리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "5" || tab == "s")
                    {
                        dt = Global.emr_db_com.ExcuteQuery(sql_ginus.사인리스트2(startDate, endDate, deptcode, ptno, name,wardcode), out pop_result)[0];
                    }
                    else if (Debugger.IsAttached || (Global.configData.dic_configData.ContainsKey("TEMP_SHARE_SERVER_IP") && Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] == Common.IPCheck && (tab == "6" || tab == "ts"))) dt = Global.Dao.doc_temshare_save_select("", endDate, deptcode, ptno, name, "");
                }
                else if (server_set == "아미스")
                {
                    if (tab == "1" || tab == "o") dt = Global.emr_db_com.ExcuteQuery(sql_amis.외래리스트(false, startDate,endDate, deptcode, ptno, name,""), out pop_result)[0];
                    else if (tab == "2" || tab == "i") dt = Global.emr_db_com.ExcuteQuery(sql_amis.입원리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "3" || tab == "e") dt = Global.emr_db_com.ExcuteQuery(sql_amis.수술리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "5" || tab == "s")
                    {
                        // For sql_amis, the row details come from the underscore-separated value
                        // in column 9, addressed by position rather than name. Part 1 is the
                        // patient name, part 2 the 입원/외래 value, part 3 the department and part 4
                        // the date, reformatted as YYYY-MM-DD. Part 5 is a form key, and the first
                        // 8 characters of part 7 give the YYYY\YYYYMM\YYYYMMDD folders. At least
                        // eight parts are needed, or indexing throws.
                        dt = Global.emr_db_com.ExcuteQuery(sql_amis.사인리스트2(startDate,endDate, deptcode, ptno, name), out pop_result)[0];
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            String[] items = dt.Rows[i][9].ToString().Split('_');
                            // The name is written before the filter runs because the filter
                            // compares against it. A removed row is re-checked at the same index
                            // through i--.
                            dt.Rows[i]["환자명"] = items[1];
                            if (name.Trim() != "")
                            {
                                if (!dt.Rows[i]["환자명"].ToString().Contains(name.Trim()))
                                {
                                    dt.Rows.RemoveAt(i);
                                    i--;
                                    continue;
                                }
                            }

                            dt.Rows[i]["입원/외래"] = items[2];
                            dt.Rows[i]["입원/진료일"] = items[4].ToString().Insert(4, "-").Insert(7, "-");
                            dt.Rows[i]["진료과"] = items[3];
                            // The form key is replaced by its display name from MainViewer.dic_서식.
                            // When the key is missing, FirstOrDefault yields a default pair, so
                            // 서식명 receives null.
                            dt.Rows[i]["서식명"] = MainViewer.dic_서식.FirstOrDefault(x => x.Key == items[5]).Value;
                            // The existing 경로 value is treated as a bare file name and prefixed
                            // with the server path and the date folders derived from part 7.
                            dt.Rows[i]["경로"] = Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + "quavovex_chart\\" + items[7].Substring(0, 4) + "\\" + items[7].Substring(0, 6) + "\\" + items[7].Substring(0, 8) + "\\" + dt.Rows[i]["경로"]?.ToString();
                        }
                    }
                    else if (Debugger.IsAttached || (Global.configData.dic_configData.ContainsKey("TEMP_SHARE_SERVER_IP") && Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] == Common.IPCheck && (tab == "6" || tab == "ts"))) dt = Global.Dao.doc_temshare_save_select("", endDate, deptcode, ptno, name, "");
                }
                else if (server_set == "엠에스")
                {
                    if (tab == "1" || tab == "o") dt = Global.emr_db_com.ExcuteQuery(sql_ms.외래리스트(false, startDate, endDate, deptcode, ptno, name, ""), out pop_result)[0];
                    else if (tab == "2" || tab == "i") dt = Global.emr_db_com.ExcuteQuery(sql_ms.입원리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "3" || tab == "e") dt = Global.emr_db_com.ExcuteQuery(sql_ms.수술리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "5" || tab == "s")
                    {
                        // sql_ms form keys are mapped to display names the same way as for
                        // sql_amis. Name filtering here does not remove rows while iterating; it
                        // marks them with Delete. Rows already accepted stay in Rows with state
                        // Deleted, and the AcceptChanges in
                        // DataTableToJSONWithJavaScriptSerializer drops them before serialization.
                        dt = Global.emr_db_com.ExcuteQuery(sql_ms.사인리스트2(startDate,endDate, deptcode, ptno, name), out pop_result)[0];
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            String[] items = dt.Rows[i][9].ToString().Split('_');
                            dt.Rows[i]["서식명"] = MainViewer.dic_서식.FirstOrDefault(x => x.Key == dt.Rows[i]["서식명"].ToString()).Value;
                        }
                        
                        foreach (DataRow item in dt.Rows)
                        {
                            if (name != "")
                            {
                                if (!item["환자명"].ToString().Contains(name))
                                {
                                    item.Delete();
                                }
                            }
                        }
                    }
                    else if (Debugger.IsAttached || (Global.configData.dic_configData.ContainsKey("TEMP_SHARE_SERVER_IP") && Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] == Common.IPCheck && (tab == "6" || tab == "ts"))) dt = Global.Dao.doc_temshare_save_select("", endDate, deptcode, ptno, name, "");
                }
                else if (server_set == "비트")
                {
                    // A sql_bit path gets ".jpg" appended when its text contains no ".jpg"
                    // anywhere.
                    if (tab == "1" || tab == "o") dt = Global.emr_db_com.ExcuteQuery(sql_bit.외래리스트(false, startDate,endDate, deptcode, ptno, name, ""), out pop_result)[0];
                    else if (tab == "2" || tab == "i") dt = Global.emr_db_com.ExcuteQuery(sql_bit.입원리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "3" || tab == "e") dt = Global.emr_db_com.ExcuteQuery(sql_bit.수술리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "5" || tab == "s")
                    {
                        dt = Global.emr_db_com.ExcuteQuery(sql_bit.사인리스트2(startDate, endDate, deptcode, ptno, name), out pop_result)[0];
                        foreach (DataRow item in dt.Rows)
                        {
                            if (!item["경로"].ToString().Contains(".jpg"))
                            {
                                item["경로"] = item["경로"]?.ToString() + ".jpg";
                            }
                        }
                    }
                    else if (Debugger.IsAttached || (Global.configData.dic_configData.ContainsKey("TEMP_SHARE_SERVER_IP") && Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] == Common.IPCheck && (tab == "6" || tab == "ts"))) dt = Global.Dao.doc_temshare_save_select("", endDate, deptcode, ptno, name, "");
                }
                else if (server_set == "sim")
                {
                    if (tab == "1" || tab == "o") dt = Global.emr_db_com.ExcuteQuery(sql_sim.외래리스트(false, startDate, endDate, deptcode, ptno, name, ""), out pop_result)[0];
                    else if (tab == "2" || tab == "i") dt = Global.emr_db_com.ExcuteQuery(sql_sim.입원리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "3" || tab == "e") dt = Global.emr_db_com.ExcuteQuery(sql_sim.수술리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "5" || tab == "s")
                    {
                        // Each sql_sim 경로 value is prefixed with TEST_EMR_SERVER_PATH. Name
                        // filtering uses Delete marks, which AcceptChanges removes later, as for
                        // sql_ms.
                        dt = Global.emr_db_com.ExcuteQuery(sql_sim.사인리스트2(startDate, endDate, deptcode, ptno, name), out pop_result)[0];
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            String[] items = dt.Rows[i][9].ToString().Split('_');
                            dt.Rows[i]["경로"] = Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + dt.Rows[i]["경로"]?.ToString();
                        }
                        foreach (DataRow item in dt.Rows)
                        {
                            if (name != "")
                            {
                                if (!item["환자명"].ToString().Contains(name))
                                {
                                    item.Delete();
                                }
                            }
                        }
                    }
                    else if (Debugger.IsAttached || (Global.configData.dic_configData.ContainsKey("TEMP_SHARE_SERVER_IP") && Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] == Common.IPCheck && (tab == "6" || tab == "ts"))) dt = Global.Dao.doc_temshare_save_select("", endDate, deptcode, ptno, name, "");
                }
                else if (server_set == "test")
                {
                    if (tab == "1" || tab == "o") dt = Global.emr_db_com.ExcuteQuery(sql_test.외래리스트(false, startDate, endDate, deptcode, ptno, name, ""), out pop_result)[0];
                    else if (tab == "2" || tab == "i") dt = Global.emr_db_com.ExcuteQuery(sql_test.입원리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "3" || tab == "e") dt = Global.emr_db_com.ExcuteQuery(sql_test.수술리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "5" || tab == "s")
                    {
                        // For sql_test, each 경로 is only prefixed with TEST_EMR_SERVER_PATH; no
                        // name filter is applied after the query.
                        dt = Global.emr_db_com.ExcuteQuery(sql_test.사인리스트2(startDate, endDate, deptcode, ptno, name), out pop_result)[0];
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            dt.Rows[i]["경로"] = Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + dt.Rows[i]["경로"]?.ToString();
                        }
                    }
                    else if (Debugger.IsAttached || (Global.configData.dic_configData.ContainsKey("TEMP_SHARE_SERVER_IP") && Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] == Common.IPCheck && (tab == "6" || tab == "ts"))) dt = Global.Dao.doc_temshare_save_select("", endDate, deptcode, ptno, name, "");
                }
                else if (server_set == "네오")
                {
                    if (tab == "1" || tab == "o") dt = Global.emr_db_com.ExcuteQuery(sql_neo.외래리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "2" || tab == "i") dt = Global.emr_db_com.ExcuteQuery(sql_neo.입원리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "3" || tab == "e") dt = Global.emr_db_com.ExcuteQuery(sql_neo.수술리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "5" || tab == "s")
                    {
                        // sql_neo paths are rebuilt from 작성일시, read as "YYYY-MM-DD HH:MM:SS". Its
                        // first 4, 7 and 10 characters, with dashes removed, give the YYYY, YYYYMM
                        // and YYYYMMDD folders. The whole value, with spaces, colons and dashes
                        // removed, gives the YYYYMMDDHHMMSS part of the file name. Unlike sql_k,
                        // the name carries 입원/외래 and the department as stored, not "temp" and a
                        // code.
                        dt = Global.emr_db_com.ExcuteQuery(sql_neo.사인리스트2(startDate, endDate, deptcode, ptno, name, wardcode), out pop_result)[0];
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            dt.Rows[i]["경로"] = Global.configData.dic_configData["TEST_EMR_SERVER_PATH"] + "quavovex_chart\\" + dt.Rows[i]["작성일시"].ToString().Substring(0, 4) + "\\" + dt.Rows[i]["작성일시"].ToString().Substring(0, 7).Replace("-", "") + "\\" + dt.Rows[i]["작성일시"].ToString().Substring(0, 10).Replace("-", "") + "\\" +
                                                                        dt.Rows[i]["환자번호"]?.ToString() + "_" + dt.Rows[i]["환자명"]?.ToString() + "_" + dt.Rows[i]["입원/외래"]?.ToString() + "_" + dt.Rows[i]["진료과"]?.ToString() + "_" + dt.Rows[i]["서식명"]?.ToString() + "_" + dt.Rows[i]["작성자코드"]?.ToString() + "_" +
                                                                        dt.Rows[i]["작성일시"].ToString().Replace(" ", "").Replace(":", "").Replace("-", "") + "_00.jpg";
                        }
                    }
                    else if (Debugger.IsAttached || (Global.configData.dic_configData.ContainsKey("TEMP_SHARE_SERVER_IP") && Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] == Common.IPCheck && (tab == "6" || tab == "ts"))) dt = Global.Dao.doc_temshare_save_select("", endDate, deptcode, ptno, name, "");
                }
                else if (server_set == "이온엠")
                {
                    if (tab == "1" || tab == "o") dt = Global.emr_db_com.ExcuteQuery(sql_eonm.외래리스트(false, startDate, endDate, deptcode, ptno, name, ""), out pop_result)[0];
                    else if (tab == "2" || tab == "i") dt = Global.emr_db_com.ExcuteQuery(sql_eonm.입원리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "3" || tab == "e") dt = Global.emr_db_com.ExcuteQuery(sql_eonm.수술리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "5" || tab == "s")
                    {
                        // sql_eonm packs several values into a column as comma lists. 입원/외래 takes
                        // part 1, 입원/진료일 part 2 and 진료과 part 0, and 서식명 is mapped to its display
                        // name. A row with too few parts throws inside the try, and the empty
                        // catch leaves that row's remaining fields unchanged. Unlike the other
                        // branches, this one's temporary-share lookup passes startDate and docname
                        // through.
                        dt = Global.emr_db_com.ExcuteQuery(sql_eonm.사인리스트2(startDate, endDate, deptcode, ptno, name), out pop_result)[0];
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            String[] items = dt.Rows[i][9].ToString().Split('_');
                            dt.Rows[i]["경로"] = dt.Rows[i]["경로"];
                            try
                            {
                                dt.Rows[i]["입원/외래"] = dt.Rows[i]["입원/외래"].ToString().Split(',')[1];
                                dt.Rows[i]["입원/진료일"] = dt.Rows[i]["입원/진료일"].ToString().Split(',')[2];
                                dt.Rows[i]["진료과"] = dt.Rows[i]["진료과"].ToString().Split(',')[0];
                                dt.Rows[i]["서식명"] = MainViewer.dic_서식.FirstOrDefault(x => x.Key == dt.Rows[i]["서식명"].ToString()).Value;
                            }
                            catch
                            {
                            }
                        }
                    }
                    else if (Debugger.IsAttached || (Global.configData.dic_configData.ContainsKey("TEMP_SHARE_SERVER_IP") && Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] == Common.IPCheck && (tab == "6" || tab == "ts"))) dt = Global.Dao.doc_temshare_save_select(startDate,endDate,deptcode,ptno,name,docname);
                }
                else if (server_set == "이메디")
                {
                    if (tab == "1" || tab == "o") dt = Global.emr_db_com.ExcuteQuery(sql_emedi.외래리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "2" || tab == "i") dt = Global.emr_db_com.ExcuteQuery(sql_emedi.입원리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "3" || tab == "e") dt = Global.emr_db_com.ExcuteQuery(sql_emedi.수술리스트(false, startDate, endDate, deptcode, ptno, name, "", wardcode), out pop_result)[0];
                    else if (tab == "5" || tab == "s")
                    {
                        dt = Global.emr_db_com.ExcuteQuery(sql_emedi.사인리스트2(startDate, endDate, deptcode, ptno, name,wardcode), out pop_result)[0];
                    }
                    else if (Debugger.IsAttached || (Global.configData.dic_configData.ContainsKey("TEMP_SHARE_SERVER_IP") && Global.configData.dic_configData["TEMP_SHARE_SERVER_IP"] == Common.IPCheck && (tab == "6" || tab == "ts"))) dt = Global.Dao.doc_temshare_save_select("", endDate, deptcode, ptno, name, "");
                }

                // With STANDALONE set to "true", the letter tab codes become digits and
                // sql_st.SAPtselect post-processes the list; "6" and "ts" pass through unchanged.
                // Any exception, including a missing STANDALONE key, is swallowed, and the list
                // from the branch above is kept.
                try
                {
                    if (Global.configData.dic_configData["STANDALONE"] == "true")
                    {
                        if (tab == "1" || tab == "o") tab = "1";
                        else if (tab == "2" || tab == "i") tab = "2";
                        else if (tab == "3" || tab == "e") tab = "3";
                        else if (tab == "5" || tab == "s") tab = "5";
                        dt = sql_st.SAPtselect(dt, tab, false, startDate, endDate, deptcode, ptno, name, "", wardcode);
                    }
                }
                catch (Exception ex) { }
            }

            // The body is JSON but is labelled text/plain with UTF-8, as in the service's other
            // stream operations.
            OutgoingWebResponseContext ctx = WebOperationContext.Current.OutgoingResponse;
            ctx.ContentType = "text/plain; charset=utf-8;";

            // Rows are removed from the end backwards, so the indexes still to visit stay valid.
            // With 25 rows, the loop removes indexes 24 down to 10 and leaves 10; with 10 or fewer
            // it does nothing.
            if (tab == "demo") // 데모용: 10명만 남김
            {
                for (int i = dt.Rows.Count - 1; i >= 10; i--)
                {
                    dt.Rows.RemoveAt(i);
                }
            }
            Stream outstr = new MemoryStream(Encoding.UTF8.GetBytes(DataTableToJSONWithJavaScriptSerializer(dt)));
            return outstr;
        }


        /// <summary>
        /// 서명 요청 함수
        /// </summary>
        /// <param name="contents">
        /// map (key : download-images(Base64 string Dictionary), pt_data(환자정보 snd_key만, List of Dictionary), formInfo, record_json(전자차팅 데이터)
        /// 오류경험 -> list(pt_data)를 array로 변경했더니 애러해결</param>
        /// <returns></returns>
        public Stream DocSend2(object contents)
        {
            // Saves a signed form. The body is JSON whose formInfo, imgstr, doc_complete_json and
            // optional record_json values are themselves JSON strings and are parsed a second
            // time. Images and data go to Global.mainform.saveImage, and its status text and
            // returned path are sent back as one result string.
            try
            {
                OutgoingWebResponseContext ctx = WebOperationContext.Current.OutgoingResponse;
                ctx.ContentType = "text/plain; charset=utf-8;";
                DataTable dt = null;
                string result = "";
                var request = global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)contents);
                // An empty or null body gets an error result before any nested key is read. A
                // missing formInfo, imgstr or doc_complete_json key throws and ends in the catch.
                if (request == null || request.Count == 0)
                    return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson("Error - 동의서 작성 실패 - 데이터null")));
                var formInfo = global::fastJSON.JSON.ToObject<Dictionary<string, string>>((string)request["formInfo"]);
                var img = global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)request["imgstr"]);
                Dictionary<string, string> record_json;
                if (request.ContainsKey("record_json"))
                    record_json = global::fastJSON.JSON.ToObject<Dictionary<string, string>>((string)request["record_json"]);
                else
                    record_json = new Dictionary<string, string>();
                Dictionary<string, string> doc_complete_json = global::fastJSON.JSON.ToObject<Dictionary<string, string>>((string)request["doc_complete_json"]);
                // imgstr must use the keys "0" to "n-1". Each Base64 value is decoded into a
                // System.Drawing.Image that replaces the string under the same key, so saveImage
                // receives images rather than text. A gap in the numbering throws
                // KeyNotFoundException.
                for (int i = 0; i < img.Count; i++)
                    img[i.ToString()] = System.Drawing.Image.FromStream(new MemoryStream(Convert.FromBase64String(img[i.ToString()].ToString())));

                Logger.GetInstance().Log(LoggerLevel.Debug, "== 서식 저장 시작 ==");

                // saveImage writes its status into result through ref. The answer joins status and
                // path with one space, as {"result" : "<status> <path>"}.
                string reverse_path = Global.mainform.saveImage(ref result, null, formInfo, img, doc_complete_json, record_json);

                Logger.GetInstance().Log(LoggerLevel.Debug, "saveImage: " + result + " " + reverse_path);
                Logger.GetInstance().Log(LoggerLevel.Debug, "== 서식 저장 종료 ==");
                request.Clear();

                return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson(result + " " + reverse_path)));
            }
            catch (Exception ex)
            {
                Logger.GetInstance().Log(LoggerLevel.Error, "DocSend2 Error: " + ex.ToString());
                return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson("서버 오류: " + ex.Message)));
            }
        }

        /// <summary>
        /// Handles the request like DocSend2, except that doc_complete_json is parsed into an
        /// object dictionary and the images go to Global.mainform.DocSendimg. No start and end log
        /// lines are written.
        /// </summary>
        public Stream DocSendimg(object contents)
        {
            try
            {
                OutgoingWebResponseContext ctx = WebOperationContext.Current.OutgoingResponse;
                ctx.ContentType = "text/plain; charset=utf-8;";
                DataTable dt = null;
                string result = "";
                var request = global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)contents);
                var returnobj = new Dictionary<string, object> { };
                if (request == null || request.Count == 0)
                    return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson("Error - 동의서 작성 실패 - 데이터null")));
                var formInfo = global::fastJSON.JSON.ToObject<Dictionary<string, string>>((string)request["formInfo"]);
                var img = global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)request["imgstr"]);
                Dictionary<string, string> record_json;
                if (request.ContainsKey("record_json"))
                    record_json = global::fastJSON.JSON.ToObject<Dictionary<string, string>>((string)request["record_json"]);
                else
                    record_json = new Dictionary<string, string>();

                for (int i = 0; i < img.Count; i++)
                    img[i.ToString()] = System.Drawing.Image.FromStream(new MemoryStream(Convert.FromBase64String(img[i.ToString()].ToString())));

                returnobj = global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)request["doc_complete_json"]);

                string path = Global.mainform.DocSendimg(ref result, null, formInfo, img, returnobj);
                request.Clear();

                return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson(result + " " + path)));
            }
            catch (Exception ex)
            {
                Logger.GetInstance().Log(LoggerLevel.Error, "DocSendimg Error: " + ex.ToString());
                return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson("서버 오류: " + ex.Message)));
            }
        }

        /// <summary>
        /// Builds a form preview. formInfo must be a JSON string whose parsed object has a "map"
        /// entry holding a dictionary, or the cast throws into the catch. Dao.DocPreView fills
        /// returnobj, and that dictionary is what the client receives.
        /// </summary>
        public Stream DocPreView(object contents)
        {
            try
            {
                OutgoingWebResponseContext ctx = WebOperationContext.Current.OutgoingResponse;
                ctx.ContentType = "text/plain; charset=utf-8;";
                string result = "";
                var request = global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)contents);
                Dictionary<string, object> returnobj_formInfo;
                var returnobj = new Dictionary<string, object> { };
                if (request == null || request.Count == 0)
                    return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson("Error - 동의서 작성 실패 - 데이터null")));
                returnobj_formInfo = (Dictionary<string, object>)(global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)request["formInfo"]))["map"];

                result = Global.Dao.DocPreView(returnobj_formInfo, returnobj);

                request.Clear();

                return new MemoryStream(Encoding.UTF8.GetBytes(global::fastJSON.JSON.ToJSON(returnobj, new fastJSON.JSONParameters { UseExtensions = false })));
            }
            catch (Exception ex)
            {
                Logger.GetInstance().Log(LoggerLevel.Error, "DocPreView Error: " + ex.ToString());
                return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson("서버 오류: " + ex.Message)));
            }
        }


        /// <summary>
        /// Updates a completed document through Dao.DocComple_Update, which reads the formInfo map
        /// and may fill returnobj. The status is then added as resultString, and 서식지순번 is echoed
        /// back when the request carried it. If the Dao already placed either key, Add throws and
        /// the client gets the server-error result.
        /// </summary>
        public Stream DocComple_Update(object contents)
        {
            try
            {
                OutgoingWebResponseContext ctx = WebOperationContext.Current.OutgoingResponse;
                ctx.ContentType = "text/plain; charset=utf-8;";
                string result = "";
                var request = global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)contents);
                Dictionary<string, object> returnobj_formInfo;
                var returnobj = new Dictionary<string, object> { };
                if (request == null || request.Count == 0)
                    return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson("Error - 동의서 작성 실패 - 데이터null")));
                returnobj_formInfo = (Dictionary<string, object>)(global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)request["formInfo"]))["map"];

                result = Global.Dao.DocComple_Update(returnobj_formInfo, returnobj);

                returnobj.Add("resultString", result);
                if (returnobj_formInfo.ContainsKey("서식지순번"))
                    returnobj.Add("서식지순번", returnobj_formInfo["서식지순번"]);
                request.Clear();

                return new MemoryStream(Encoding.UTF8.GetBytes(global::fastJSON.JSON.ToJSON(returnobj, new fastJSON.JSONParameters { UseExtensions = false })));
            }
            catch (Exception ex)
            {
                Logger.GetInstance().Log(LoggerLevel.Error, "DocComple_Update Error: " + ex.ToString());
                return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson("서버 오류: " + ex.Message)));
            }
        }

        /// <summary>
        /// Follows the same flow as DocComple_Update, but calls Dao.Doctemshare_Update.
        /// </summary>
        public Stream Doctemshare_Update(object contents)
        {
            try
            {
                OutgoingWebResponseContext ctx = WebOperationContext.Current.OutgoingResponse;
                ctx.ContentType = "text/plain; charset=utf-8;";
                string result = "";
                var request = global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)contents);
                Dictionary<string, object> returnobj_formInfo;
                var returnobj = new Dictionary<string, object> { };
                if (request == null || request.Count == 0)
                    return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson("Error - 동의서 작성 실패 - 데이터null")));
                returnobj_formInfo = (Dictionary<string, object>)(global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)request["formInfo"]))["map"];

                result = Global.Dao.Doctemshare_Update(returnobj_formInfo, returnobj);

                returnobj.Add("resultString", result);
                if (returnobj_formInfo.ContainsKey("서식지순번"))
                    returnobj.Add("서식지순번", returnobj_formInfo["서식지순번"]);
                request.Clear();

                return new MemoryStream(Encoding.UTF8.GetBytes(global::fastJSON.JSON.ToJSON(returnobj, new fastJSON.JSONParameters { UseExtensions = false })));
            }
            catch (Exception ex)
            {
                Logger.GetInstance().Log(LoggerLevel.Error, "Doctemshare_Update Error: " + ex.ToString());
                return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson("서버 오류: " + ex.Message)));
            }
        }

        /// <summary>
        /// Saves a temporary share. It parses and decodes the request exactly like DocSend2 and
        /// calls saveImage with the same arguments; only the log messages differ.
        /// </summary>
        public Stream Doc_temshare_save(object contents)
        {
            try
            {
                OutgoingWebResponseContext ctx = WebOperationContext.Current.OutgoingResponse;
                ctx.ContentType = "text/plain; charset=utf-8;";
                DataTable dt = null;
                string result = "";
                var request = global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)contents);
                if (request == null || request.Count == 0)
                    return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson("Error - 동의서 작성 실패 - 데이터null")));
                var formInfo = global::fastJSON.JSON.ToObject<Dictionary<string, string>>((string)request["formInfo"]);
                var img = global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)request["imgstr"]);
                Dictionary<string, string> record_json;
                if (request.ContainsKey("record_json"))
                    record_json = global::fastJSON.JSON.ToObject<Dictionary<string, string>>((string)request["record_json"]);
                else
                    record_json = new Dictionary<string, string>();
                Dictionary<string, string> doc_complete_json = global::fastJSON.JSON.ToObject<Dictionary<string, string>>((string)request["doc_complete_json"]);
                for (int i = 0; i < img.Count; i++)
                    img[i.ToString()] = System.Drawing.Image.FromStream(new MemoryStream(Convert.FromBase64String(img[i.ToString()].ToString())));
                Logger.GetInstance().Log(LoggerLevel.Debug, "== 임시공유 시작 ==");
                string reverse_path = Global.mainform.saveImage(ref result, null, formInfo, img, doc_complete_json, record_json);
                Logger.GetInstance().Log(LoggerLevel.Debug, "saveImage: " + result + " " + reverse_path);
                Logger.GetInstance().Log(LoggerLevel.Debug, "== 임시공유 종료 ==");

                request.Clear();

                return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson(result + " " + reverse_path)));
            }
            catch (Exception ex)
            {
                Logger.GetInstance().Log(LoggerLevel.Error, "Doc_temshare_save Error: " + ex.ToString());
                return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson("서버 오류: " + ex.Message)));
            }
        }

        /// <summary>
        /// Finishes a temporary share by moving the file named in formInfo["temppath"], then prunes
        /// old completed folders. The answer is still "성공" when the temp file does not exist and
        /// nothing is moved.
        /// </summary>
        public Stream Doc_temshare_save_move(object contents)
        {
            try
            {
                OutgoingWebResponseContext ctx = WebOperationContext.Current.OutgoingResponse;
                ctx.ContentType = "text/plain; charset=utf-8;";
                DataTable dt = null;
                string result = "성공";
                var request = global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)contents);

                if (request == null || request.Count == 0)
                    return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson("Error - 동의서 작성 실패 - 데이터null")));

                var formInfo = global::fastJSON.JSON.ToObject<Dictionary<string, string>>((string)request["formInfo"]);

                request.Clear();


                string temp_path = formInfo["temppath"];
                FileInfo temp_file = new FileInfo(temp_path);
                if (temp_file.Exists)
                {
                    // The target path replaces every "doc_temshare_save" in the path with
                    // "doc_temshare_save_complete" and appends a yyyyMMddHHmmss stamp after the
                    // whole name, extension included. So a.jpg becomes a.jpg followed by fourteen
                    // digits. MoveTo throws if the target exists or its folder is missing, and the
                    // outer catch reports that.
                    temp_file.MoveTo(temp_path.Replace("doc_temshare_save", "doc_temshare_save_complete") + DateTime.Now.ToString("yyyyMMddHHmmss"));
                    try
                    {
                        //삭제
                        DirectoryInfo topdir = new DirectoryInfo(System.Windows.Forms.Application.StartupPath + @"\doc_temshare_save_complete");
                        // Cleanup walks two levels below StartupPath\doc_temshare_save_complete.
                        // It recursively deletes each second-level folder last accessed more than
                        // two months ago, keeping first-level folders and loose files. A failure
                        // here sets "실패" even though the move has already happened.
                        DirectoryInfo[] dirs2 = topdir.GetDirectories();

                        for (int j = 0; j < dirs2.Length; j++)
                        {
                            DirectoryInfo[] dirs3 = dirs2[j].GetDirectories();
                            for (int k = 0; k < dirs3.Length; k++)
                            {
                                if (dirs3[k].LastAccessTime < DateTime.Now.AddMonths(-2))
                                    dirs3[k].Delete(true);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        result = "실패";
                    }
                }

                return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson(result)));
            }
            catch (Exception ex)
            {
                Logger.GetInstance().Log(LoggerLevel.Error, "Doc_temshare_save_move Error: " + ex.ToString());
                return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson("서버 오류: " + ex.Message)));
            }
        }

        /// <summary>
        /// Stores a pen-annotation XML as BaseDirectory\Drawing\&lt;userId&gt;\&lt;id&gt;.xml,
        /// where id is the id attribute of the root's document child. The whole drawingXml text is
        /// written, replacing an earlier save with the same id. The answer is {"result" : "성공"} or
        /// a "실패: ..." message.
        /// </summary>
        public Stream SavePenDrawing(string userId, string drawingXml)
        {
            OutgoingWebResponseContext ctx = WebOperationContext.Current.OutgoingResponse;
            ctx.ContentType = "text/plain; charset=utf-8;";

            try
            {
                // drawingXml 문자열을 XDocument로 파싱
                XDocument xDoc = XDocument.Parse(drawingXml);

                // document 요소 찾기
                XElement documentElement = xDoc.Root?.Element("document");
                if (documentElement == null)
                {
                    throw new ArgumentException("document 요소를 찾을 수 없습니다.");
                }

                // id 속성 추출
                XAttribute idAttr = documentElement.Attribute("id");
                if (idAttr == null)
                {
                    throw new ArgumentException("document 요소에 id 속성이 없습니다.");
                }
                string docId = idAttr.Value;

                // Base drawing directory path
                string drawingDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Drawing");
                // Create subfolder named with userId
                string userDir = Path.Combine(drawingDir, userId);

                // Use docId as file name
                string filePath = Path.Combine(userDir, docId + ".xml");

                // The user folder and the file path are both resolved and must stay inside
                // Drawing, so a userId or id that leads elsewhere through ".." segments is
                // rejected. Path.Combine returns an absolute userId as-is, so an absolute userId
                // also ends up outside Drawing and is rejected.
                if (!IsInsideFolder(drawingDir, userDir) || !IsInsideFolder(drawingDir, filePath))
                {
                    throw new ArgumentException("잘못된 저장 경로입니다.");
                }

                if (!Directory.Exists(userDir))
                {
                    Directory.CreateDirectory(userDir);
                }

                // Save the drawingXml string to the file (UTF8 encoding)
                File.WriteAllText(filePath, drawingXml, Encoding.UTF8);

                string result = "성공";
                return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson(result)));
            }
            catch (Exception ex)
            {
                // drawing 폴더 경로 계산
                string drawingFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Drawing");
                // Errors, including malformed XML and failed path checks, are appended to
                // Drawing\PenDrawingError_yyyyMMdd.log, one file per day. The folder is created
                // first because the failure may have come before it existed. A failure to write
                // the log is ignored, so the client still gets the 실패 result.
                if (!Directory.Exists(drawingFolder))
                {
                    Directory.CreateDirectory(drawingFolder);
                }

                // 로그 파일 이름 ( yyyyMMdd 형식 )
                string logFileName = string.Format("PenDrawingError_{0:yyyyMMdd}.log", DateTime.Now);
                string logFilePath = Path.Combine(drawingFolder, logFileName);

                // 로그 메시지
                string logMessage = string.Format("[{0:yyyy-MM-dd HH:mm:ss}] ", DateTime.Now)
                                    + "UserID: " + userId
                                    + ", Error: " + ex.Message
                                    + ", StackTrace: " + ex.StackTrace + "\r\n";

                // 파일에 로그 추가
                try
                {
                    File.AppendAllText(logFilePath, logMessage, Encoding.UTF8);
                }
                catch
                {
                    // 로그 기록 실패는 무시
                }

                string result = "실패: " + ex.Message;
                return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson(result)));
            }
        }

        /// <summary>
        /// Returns the saved annotation wrapped in
        /// &lt;result&gt;&lt;data&gt;…&lt;/data&gt;&lt;message&gt;&lt;code&gt;…&lt;/code&gt;&lt;description&gt;…&lt;/description&gt;&lt;/message&gt;&lt;/result&gt;.
        /// code is 0 when the file was read, 1 when no file exists for that user and id, and 2 on
        /// any error. In the last two cases data is empty.
        /// </summary>
        public Stream LoadPenDrawing(string userId, string doc_id)
        {
            OutgoingWebResponseContext ctx = WebOperationContext.Current.OutgoingResponse;
            ctx.ContentType = "application/xml; charset=utf-8;";

            string data = "";    // 파일 내용 결과
            string code = "0";   // 기본 0 (성공)
            string description = "성공적으로 로드되었습니다.";

            try
            {
                string drawingDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Drawing");
                string filePath = Path.Combine(drawingDir, userId, doc_id + ".xml");
                // The combined path must resolve inside Drawing. A rejected path lands in the
                // catch with code 2.
                if (!IsInsideFolder(drawingDir, filePath))
                {
                    throw new ArgumentException("잘못된 경로입니다.");
                }
                if (File.Exists(filePath))
                {
                    // The declaration is removed by exact text match so the file content can sit
                    // inside <data>. A declaration written with other quoting or casing stays in
                    // place.
                    data = File.ReadAllText(filePath, Encoding.UTF8);
                    // XML 선언 제거
                    data = data.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "").Trim();
                }
                else
                {
                    code = "1";
                    description = "저장된 주석이 없습니다.";
                }
            }
            catch (Exception ex)
            {
                code = "2";
                description = "오류 발생: " + ex.Message;
            }

            // 리턴하는 결과 XML 작성
            string responseXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
            responseXml += "<result>";
            responseXml += "   <data>";
            // data is concatenated in as raw markup, so the elements of the saved drawing become
            // children of <data>.
            responseXml += data;
            responseXml += "   </data>";
            responseXml += "   <message>";
            responseXml += "       <code>";
            responseXml += code;
            responseXml += "</code>";
            responseXml += "       <description>";
            responseXml += description;
            responseXml += "       </description>";
            responseXml += "   </message>";
            responseXml += "</result>";

            return new MemoryStream(Encoding.UTF8.GetBytes(responseXml));
        }
        /// <summary>
        /// Deletes a document when userId is listed in DeletePermmsion.xml for today. The body is
        /// JSON with userId and a docInfo JSON string, which is passed to Dao.ReportDataDelete.
        /// Parsing happens outside any try, so a missing key or bad JSON throws out of the
        /// operation instead of returning a result.
        /// </summary>
        public Stream DeleteDoc(object contents)
        {
            OutgoingWebResponseContext ctx = WebOperationContext.Current.OutgoingResponse;
            ctx.ContentType = "text/plain; charset=utf-8;";

            string result = "삭제 오류";
            string userId = "";
            bool isAllowed = false;
            var reqObj = global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)contents);
            var docInfo = global::fastJSON.JSON.ToObject<Dictionary<string, string>>((string)reqObj["docInfo"]);

            userId = (string)reqObj["userId"];

            string basePath = AppDomain.CurrentDomain.BaseDirectory;
            string[] possiblePaths = new string[]
            {
                Path.Combine(basePath, "DeletePermmsion.xml")
            };

            // Without the permission file, no user is allowed, and the answer is the no-permission
            // message.
            string filePath = possiblePaths.FirstOrDefault(File.Exists);

            if (filePath != null)
            {
                string xml = File.ReadAllText(filePath);

                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.LoadXml(xml);

                // 삭제 권한자 목록 읽기
                var permissions = new List<Dictionary<string, object>>();
                // Each <Permission> element anywhere in the file supplies adminId, startDate and
                // endDate. A missing child becomes an empty string.
                var permissionNodes = xmlDoc.SelectNodes("//Permission");

                foreach (System.Xml.XmlNode node in permissionNodes)
                {
                    var permission = new Dictionary<string, object>
                {
                    { "adminId", node["adminId"]?.InnerText ?? "" },
                    { "startDate", node["startDate"]?.InnerText ?? "" },
                    { "endDate", node["endDate"]?.InnerText ?? "" }
                };

                    permissions.Add(permission);
                }
                //실제 허용 권한자와 비교 
                foreach (var perm in permissions)
                {
                    // adminId 비교
                    string adminId = perm.ContainsKey("adminId") && perm["adminId"] != null ? perm["adminId"].ToString() : "";

                    // Null 반환 없이 안전하게 DateTime.Parse 사용
                    DateTime startDate = perm.ContainsKey("startDate") && perm["startDate"] != null
                        && DateTime.TryParse(perm["startDate"].ToString(), out var tryStart)
                        ? tryStart : DateTime.MinValue;

                    // An empty or unparsable startDate means no lower bound (DateTime.MinValue),
                    // and an empty or unparsable endDate means no upper bound (DateTime.MaxValue).
                    // Parsed dates and DateTime.Today are both midnight, so an endDate of D still
                    // admits day D but not D+1. The first entry matching userId and the date range
                    // allows the delete.
                    DateTime endDate = perm.ContainsKey("endDate") && perm["endDate"] != null
                        && DateTime.TryParse(perm["endDate"].ToString(), out var tryEnd)
                        ? tryEnd : DateTime.MaxValue;

                    // adminId, 기간 검사
                    if (userId == adminId && DateTime.Today >= startDate && DateTime.Today <= endDate)
                    {
                        isAllowed = true;
                        break;
                    }
                }
            }

            if (isAllowed)
            {
                try
                {
                    QUAVOVEX.Sign.Dao.Dao _Dao = new QUAVOVEX.Sign.Dao.Dao();
                    // Dao.ReportDataDelete runs first. Only after it returns is the success text
                    // set and the audit line written to log\<year>년\<MM>월.txt, holding the user
                    // id, the local time and the raw request body.
                    _Dao.ReportDataDelete(docInfo);
                    // 추후 보안요구사항 대응을 위해 삭제 Log 남김
                    result = "삭제가 완료 되었습니다.";

                    string yearDir = Path.Combine(basePath, "log", DateTime.Now.Year.ToString() + "년");
                    if (!Directory.Exists(yearDir))
                    {
                        Directory.CreateDirectory(yearDir);
                    }

                    string logPath = Path.Combine(yearDir, DateTime.Now.ToString("MM") + "월.txt");

                    // 달력상 오늘 년월일
                    string realNow = string.Format("{0}", DateTime.Now);

                    string logText = string.Format(
                        "삭제 완료 \n 삭제 아이디 : {0} \n {1} - {2}\n",
                        userId, realNow, contents
                    );

                    System.IO.File.AppendAllText(logPath, logText);
                    
                }
                catch (Exception ex)
                {
                    // The in-use case is recognised by the message text of a Korean-language
                    // runtime's exception. Any other failure keeps the result already set: "삭제 오류"
                    // if the delete itself failed, or the success text if only the log write
                    // failed.
                    if(ex.Message.Contains("다른 프로세스에서 사용되고 있으므로"))
                        result = "선택된 이미지파일은 사용중입니다. 나중에 삭제해주십시오.";

                }
            }
            else
            {
                result = "삭제 권한이 없습니다.";
            }

            return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson(result)));
         }

        private static bool IsInsideFolder(string baseDir, string path)
        {
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return full.Equals(root, StringComparison.OrdinalIgnoreCase)
                || full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Wraps a message as {"result" : "&lt;message&gt;"} by plain concatenation, with the
        /// message inserted without JSON escaping.
        /// </summary>
        public string RturnStrJson(string result)
        {
            result = "{\"result\" : \"" + result + "\"}";
            return result;
        }

        /// <summary>
        /// Runs the SqlLoader lookup when TEST_EMR_SERVER is the first configured setting. An empty
        /// ptno, no database, or any other server setting all answer "[]", because dt stays null
        /// and the serializer turns null into an empty table.
        /// </summary>
        public Stream selList_cd(string ptno)
        {
            DataTable dt = null;
            string pop_result = "";
            if (ptno == "") { return new MemoryStream(Encoding.UTF8.GetBytes(DataTableToJSONWithJavaScriptSerializer(dt))); }

            if (!Global.DBconfirm)
            {              
            }
            else
            {
                string server_set = Global.configData.dic_configData["TEST_EMR_SERVER"];
                if (server_set == "중외")
                {
                    dt = Global.emr_db_com.ExcuteQuery(SqlLoader.달려라병원cd연동(ptno), out pop_result)[0];
                }
            }

            OutgoingWebResponseContext ctx2 = WebOperationContext.Current.OutgoingResponse;
            ctx2.ContentType = "text/plain; charset=utf-8;";
            return new MemoryStream(Encoding.UTF8.GetBytes(DataTableToJSONWithJavaScriptSerializer(dt)));
        }

        public string ExeDataSend(string data)
        {
            // Passes the raw data string to Global.mainform.ExeDataSend and always answers an
            // empty string, so the caller learns nothing about the outcome.
            Global.mainform.ExeDataSend(data);
            return "";
        }

        public string EmediJumin(string data)
        {
            // Delegates to sql_emedi.EmediJumin. EmediJumin2 below builds its data string from a
            // JSON body instead.
            return sql_emedi.EmediJumin(data);
        }

        public string EmediJumin2(object contents)
        {
            OutgoingWebResponseContext ctx = WebOperationContext.Current.OutgoingResponse;
            ctx.ContentType = "text/plain; charset=utf-8;";

            var sdt = global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)contents);
            QUAVOVEX.Sign.Dto.FosData fosData = global::fastJSON.JSON.ToObject<QUAVOVEX.Sign.Dto.FosData>((string)sdt["fosData"]);

            // The request text has four '|'-separated fields: "R", fosData.ptno, jumin_no with its
            // dashes removed, and "s". For example, ptno P1 with jumin_no AAAAAA-BBBBBBB gives
            // "R|P1|AAAAAABBBBBBB|s". A null jumin_no throws on Replace.
            String data = "R" + "|" + fosData.ptno + "|" + fosData.jumin_no.Replace("-", "") + "|" + "s";

            return sql_emedi.EmediJumin(data);
        }

        /// <summary>
        /// Each SAPt* operation parses the body, reads the "pt" value as a JSON string of string
        /// pairs and passes the dictionary to the matching sql_st method. That method's status text
        /// replaces the initial value and is returned as the result.
        /// </summary>
        public Stream SAPtAdd(object contents)
        {
            OutgoingWebResponseContext ctx = WebOperationContext.Current.OutgoingResponse;
            ctx.ContentType = "text/plain; charset=utf-8;";

            string result = "삭제 오류";
            string userId = "";
            bool isAllowed = false;
            var reqObj = global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)contents);

            result = sql_st.SAPtAdd(global::fastJSON.JSON.ToObject<Dictionary<string, string>>((string)reqObj["pt"]));

            return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson(result)));
        }
        public Stream SAPtEdit(object contents)
        {
            OutgoingWebResponseContext ctx = WebOperationContext.Current.OutgoingResponse;
            ctx.ContentType = "text/plain; charset=utf-8;";

            string result = "삭제 오류";
            string userId = "";
            bool isAllowed = false;
            var reqObj = global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)contents);

            // SAPtEdit also passes ex_pt, parsed the same way, as the second argument to
            // sql_st.SAPtEdit.
            result = sql_st.SAPtEdit(global::fastJSON.JSON.ToObject<Dictionary<string, string>>((string)reqObj["pt"]), global::fastJSON.JSON.ToObject<Dictionary<string, string>>((string)reqObj["ex_pt"]));

            return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson(result)));
        }

        public Stream SAPtRemove(object contents)
        {
            OutgoingWebResponseContext ctx = WebOperationContext.Current.OutgoingResponse;
            ctx.ContentType = "text/plain; charset=utf-8;";

            string result = "삭제 오류";
            string userId = "";
            bool isAllowed = false;
            var reqObj = global::fastJSON.JSON.ToObject<Dictionary<string, object>>((string)contents);

            result = sql_st.SAPtRemove(global::fastJSON.JSON.ToObject<Dictionary<string, string>>((string)reqObj["pt"]));

            return new MemoryStream(Encoding.UTF8.GetBytes(RturnStrJson(result)));
        }

        /// <summary>
        /// Decrypts jumin_no_all. "실패" is returned for empty input or when the Decrypt call throws;
        /// in the second case the exception is only logged, not rethrown.
        /// </summary>
        public string DecryptJuminAll(string jumin_no_all)
        {
            string vJuminNoDecryption = "실패";

            try
            {
                if (!string.IsNullOrEmpty(jumin_no_all))
                {
                    vJuminNoDecryption = MsInfotecEmrService.Decrypt(jumin_no_all);

                    // JUMIN_NO_ALL 복호화 시 "-" 없이 13자리로만 출력됨.
                    if (!string.IsNullOrEmpty(vJuminNoDecryption) &&
                        vJuminNoDecryption.Length == 13 &&
                        !vJuminNoDecryption.Contains("-"))
                    {
                        vJuminNoDecryption = vJuminNoDecryption.Insert(6, "-");
                    }
                }
            }
            catch (Exception ec)
            {
                Logger.GetInstance().Log(LoggerLevel.Error, $"JUMIN_NO_ALL Decrypt Error: {ec}");
            }

            return vJuminNoDecryption;
        }

    }
}
