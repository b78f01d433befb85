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

            Config.IinitConfig();
            if (Config.ArgsConfig(args) == "error")
                return;

            // EMR DB 접속 불가 → DEMO
            Global.emr_db_com = new MssqlCommon();
            string resultString;
            Global.DBconfirm = Global.emr_db_com.ConfirmConnection(out resultString);

            Global.Dao = new Dao.Dao();
            Global.Dao.init();

            Application.Run(new MainViewer());
        }
    }
}
