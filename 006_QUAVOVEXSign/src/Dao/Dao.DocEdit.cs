/*
 * Runs the batch update built by sql_amis.기록수정 from the DataSet when the configured EMR server is
 * "아미스", and returns a status string.
 */
using QUAVOVEX.Sign.Class;
using System.Data;

namespace QUAVOVEX.Sign.Dao
{
    public partial class Dao
    {
        public string UpdateDocEdit(DataSet ds)
        {
            string isSuccess = "성공";

            // With any other server setting no query runs and "성공" is returned unchanged.
            if ((Global.configData.dic_configData["TEST_EMR_SERVER"] == "아미스"))
            {
                Global.emr_db_com.MultiExcuteQuery(sql_amis.기록수정(ds), out isSuccess, ds);

            }

            // Any other status is logged, then replaced by a fixed failure message for the caller.
            if (isSuccess != "성공")
            {
                Logger.GetInstance().Log(LoggerLevel.Debug, "UpdateDocEdit() - " + isSuccess);
                isSuccess = "실패 - 서식공유파일 확인 불가 - 1";
            }
            return isSuccess;
        }
    }
}
