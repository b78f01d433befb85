/*
 * Static values shared by the whole program. Nothing here locks them, and most start as null until
 * other code assigns them.
 */
using System.Collections.Generic;
using QUAVOVEX.Sign.DBCommon;

namespace QUAVOVEX.Sign.Class
{
    /* 프로그램 전역 값 */
    public static class Global
    {
        /// <summary>
        /// Created when the type first loads, so dic_configData is never null. It starts empty.
        /// </summary>
        public static ConfigData configData = new ConfigData();     // 설정값
        public static MssqlCommon emr_db_com;                        // EMR DB
        /// <summary>
        /// Defaults to false until a connection result is stored.
        /// </summary>
        public static bool DBconfirm;                                // EMR DB 접속여부
        public static QUAVOVEX.Sign.Dao.Dao Dao;
        public static MainViewer mainform;
        /// <summary>
        /// Starts empty and is keyed by the zoom name.
        /// </summary>
        public static Dictionary<string, string> dic_zoom = new Dictionary<string, string>();   // 화면배율명 - 배율값
        public static Config_Favorite cf;                            // 즐겨찾기
    }

    public class ConfigData
    {
        public Dictionary<string, string> dic_configData = new Dictionary<string, string>();
    }
}
