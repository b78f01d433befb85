using System;
using System.Windows.Forms;
using QUAVOVEX.Sign.Class;
using QUAVOVEX.Sign.DBCommon;

namespace QUAVOVEX.Sign
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            MainViewer main = Start(args);
            if (main != null)
                Application.Run(main);
        }

        /// <summary>
        /// 설정(ini, 서버의 사이트 설정), 실행 인자, EMR DB 접속, Dao 후 메인 화면; 실행 인자가 잘못되면 null
        /// </summary>
        internal static MainViewer Start(string[] args)
        {
            Config.IinitConfig();
            string result = Config.ArgsConfig(args);
            if (result == "error")
                return null;

            // EMR DB 접속 불가 → DEMO
            Global.emr_db_com = new MssqlCommon();
            string resultString;
            Global.DBconfirm = Global.emr_db_com.ConfirmConnection(out resultString);

            Global.Dao = new Dao.Dao();
            Global.Dao.init();
            SignCodeService.LoadSignDataFromFile();

            return new MainViewer { str_result = result };
        }
    }
}
