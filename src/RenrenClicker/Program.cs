/*
 * The start: the version check first; a new version ends the program with a notice, otherwise
 * the main window runs with what the check found.
 */
namespace RenrenClicker
{
    using System;
    using System.Windows.Forms;

    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            frm_Updater updater = new frm_Updater();
            updater.ShowDialog();
            if (updater.needUpdate)
            {
                MessageBox.Show("发现新版本，请到官方网站下载升级。", "升级提示");
                return;
            }
            Application.Run(new frm_Main(updater.userCityInfos, updater.userWeather));
        }
    }
}
