/*
 * One test a job, through the program's own forms and PubCode against the stand-in server, then
 * the rules those jobs rest on.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using RenrenClicker;
using Xunit;

namespace RenrenClicker.Tests
{
    public class StartUpTests
    {
        [Fact]
        public void SameVersionSignsInAndFillsTheCityCountsAndWeather()
        {
            Ui.StartStub();
            frm_Updater updater = new frm_Updater();
            Ui.ShowDialogUntilClosed(updater);
            Assert.False(updater.needUpdate);
            Assert.Equal("北京", PubCode.currentUserCity);
            Assert.Matches("^总用户[1-9][0-9]*人，其中北京[1-9][0-9]*人$", updater.userCityInfos);
            Assert.Equal("晴 -3℃~6℃ 北风3级", updater.userWeather);
            Assert.Equal(PubCode.currentVersion, new PubCode().ReadFromRegistry(@"SOFTWARE\RalleFen\", "Version"));
        }

        [Fact]
        public void OtherVersionSetsNeedUpdateEvenWhenTheCheckEndsBeforeTheFormIsShown()
        {
            Ui.StartStub();
            string published = PubCode.UPDATEFILES;
            PubCode.UPDATEFILES = Path.GetTempFileName();
            File.WriteAllText(PubCode.UPDATEFILES, "<UPDATE><SOFTVERSION>9.9.9</SOFTVERSION></UPDATE>");
            try
            {
                frm_Updater updater = new frm_Updater();
                Thread.Sleep(500);
                Ui.ShowDialogUntilClosed(updater);
                Assert.True(updater.needUpdate);
                Assert.Equal("", updater.userCityInfos);
            }
            finally
            {
                File.Delete(PubCode.UPDATEFILES);
                PubCode.UPDATEFILES = published;
            }
        }
    }

    public class LogInTests
    {
        [Fact]
        public void RenrenSignInSetsTheUserIdAndRefusesAWrongPair()
        {
            Ui.StartStub();
            PubCode pcode = new PubCode();
            Assert.False(pcode.UserLogin("demo@renren.example", "wrong"));
            Assert.True(pcode.UserLogin("test@renren.example", "test456"));
            Assert.Equal("200002", PubCode.currentUserId);
        }

        [Fact]
        public void RememberedPasswordIsReadBackOnlyWhileRememberIsTicked()
        {
            PubCode pcode = new PubCode();
            pcode.WriteToRegistry(@"ClickAider\User\", "userName", "demo@renren.example");
            pcode.WriteToRegistry(@"ClickAider\User\", "passWord", "demo123");
            pcode.WriteToRegistry(@"ClickAider\User\", "autoLogin", "1");
            using (frm_LoginUser login = new frm_LoginUser())
            {
                Assert.Equal("demo@renren.example", Ui.Get<TextBox>(login, "txt_login_userName").Text);
                Assert.Equal("demo123", Ui.Get<TextBox>(login, "txt_login_passWord").Text);
                Assert.True(Ui.Get<CheckBox>(login, "check_login_autoLogin").Checked);
            }
            pcode.WriteToRegistry(@"ClickAider\User\", "passWord", Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes("demo123"), null, DataProtectionScope.CurrentUser)));
            using (frm_LoginUser login = new frm_LoginUser())
            {
                Assert.Equal("demo123", Ui.Get<TextBox>(login, "txt_login_passWord").Text);
            }
            pcode.WriteToRegistry(@"ClickAider\User\", "autoLogin", "0");
            using (frm_LoginUser login = new frm_LoginUser())
            {
                Assert.Equal("demo@renren.example", Ui.Get<TextBox>(login, "txt_login_userName").Text);
                Assert.Equal("", Ui.Get<TextBox>(login, "txt_login_passWord").Text);
            }
        }

        [Fact]
        public void LogInRefusesAnEmptyFieldThenStopsAtTheRegistrationCheckWhichIsRefused()
        {
            Ui.StartStub();
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\ClickAider"))
            {
                key.DeleteValue("lastVeryCode", false);
            }
            frm_LoginUser login = new frm_LoginUser();
            login.Show();
            Ui.Get<TextBox>(login, "txt_login_passWord").Text = "";
            Assert.Equal("登录帐号或密码不能为空！", Ui.Answer(() => Ui.Raise(login, "label_login_submit_Click")));

            Ui.Get<TextBox>(login, "txt_login_userName").Text = "demo@renren.example";
            Ui.Get<TextBox>(login, "txt_login_passWord").Text = "demo123";
            Ui.Raise(login, "label_login_submit_Click");
            frm_RegUser reg = null;
            Assert.True(Ui.PumpUntil(() => (reg = Ui.OpenForms().OfType<frm_RegUser>().FirstOrDefault()) != null));
            Assert.Equal("注册码无效！", Ui.Answer(() => reg.Invoke(new MethodInvoker(delegate
            {
                Ui.Get<TextBox>(reg, "txt_regCode").Text = "0000-1111-2222";
                Ui.Raise(reg, "label_reg_submit_Click");
            }))));
            reg.Invoke(new MethodInvoker(reg.Close));
            Assert.True(Ui.PumpUntil(() => !reg.Visible));
            Assert.False(PubCode.isRegistered);
            Assert.Equal("", new PubCode().ReadFromRegistry(@"SOFTWARE\ClickAider\", "lastVeryCode"));
            Assert.True(login.Visible);
            login.Close();
        }
    }

    public class VipTests
    {
        [Fact]
        public void VipSignInShowsTheServersRefusalThenSignsIn()
        {
            Ui.StartStub().MakeVip("200001", "vip-pass");
            Assert.True(new PubCode().UserLogin("demo@renren.example", "demo123"));
            PubCode.isVipLogin = false;
            frm_LoginVip vip = new frm_LoginVip();
            vip.Show();
            Assert.Equal("200001", Ui.Get<TextBox>(vip, "txt_vipId").Text);
            Assert.Equal("请输入VIP密码！", Ui.Answer(() => Ui.Raise(vip, "label_vip_submit_Click")));
            Ui.Get<TextBox>(vip, "txt_vipPass").Text = "wrong";
            Assert.Equal("VIP账号或密码错误！", Ui.Answer(() => Ui.Raise(vip, "label_vip_submit_Click")));
            Assert.False(PubCode.isVipLogin);
            Ui.Get<TextBox>(vip, "txt_vipPass").Text = "vip-pass";
            Ui.Raise(vip, "label_vip_submit_Click");
            Assert.True(Ui.PumpUntil(() => vip.IsDisposed));
            Assert.True(PubCode.isVipLogin);
        }

        [Fact]
        public void ChangingTheVipPasswordRefusesEmptyFieldsAndAWrongOldPasswordThenStoresTheNewOne()
        {
            Ui.StartStub().MakeVip("300001", "old-pass");
            PubCode.userType = "";
            frm_ModifyVipPass form = new frm_ModifyVipPass();
            form.Show();
            Assert.Equal("VIP账号不能为空！", Ui.Answer(() => Ui.Raise(form, "label_vip_submit_Click")));
            Ui.Get<TextBox>(form, "txt_vipId").Text = "300001";
            Assert.Equal("请输入VIP原始密码！", Ui.Answer(() => Ui.Raise(form, "label_vip_submit_Click")));
            Ui.Get<TextBox>(form, "txt_vipPass").Text = "wrong";
            Assert.Equal("请输入VIP新密码！", Ui.Answer(() => Ui.Raise(form, "label_vip_submit_Click")));
            Ui.Get<TextBox>(form, "txt_newVipPass").Text = "new&pass";
            Assert.Equal("VIP账号或原始密码错误！", Ui.Answer(() => Ui.Raise(form, "label_vip_submit_Click")));
            string api = PubCode.APIURL;
            PubCode.APIURL = PubCode.UPDATEFILES;
            Assert.StartsWith("<?xml", Ui.Answer(() => Ui.Raise(form, "label_vip_submit_Click")));
            Assert.True(Ui.PumpUntil(() => Ui.Get<Label>(form, "label_vip_submit").Enabled));
            PubCode.APIURL = api;
            Ui.Get<TextBox>(form, "txt_vipPass").Text = "old-pass";
            Assert.Equal("VIP密码修改成功！", Ui.Answer(() => Ui.Raise(form, "label_vip_submit_Click")));
            Assert.True(Ui.PumpUntil(() => !form.Visible));
            Assert.StartsWith("true#", new PubCode().Transfer(PubCode.APIURL + "?Action=VipLogin&userId=300001&passWord=new%26pass", "", "GET", "", null, Encoding.UTF8));
        }

        [Fact]
        public void UnreachableServersReadAsConnectionFailure()
        {
            Ui.StartStub();
            string api = PubCode.APIURL, city = Weather.CITYURL;
            PubCode.APIURL = Weather.CITYURL = "http://127.0.0.1:9/";
            try
            {
                Assert.False(new PubCode().AgentLogin());
                Assert.Equal("", new Weather().getCityWeather());
                frm_LoginVip vip = new frm_LoginVip();
                vip.Show();
                Ui.Get<TextBox>(vip, "txt_vipId").Text = "200001";
                Ui.Get<TextBox>(vip, "txt_vipPass").Text = "vip-pass";
                Assert.Equal("服务器连接失败，请重试！", Ui.Answer(() => Ui.Raise(vip, "label_vip_submit_Click")));
                vip.Close();
            }
            finally
            {
                PubCode.APIURL = api;
                Weather.CITYURL = city;
            }
        }
    }

    public class BrowserTests
    {
        [Fact]
        public void AddressBoxShortensTheHomeSiteAndEnterNavigates()
        {
            using (frm_Browser browser = new frm_Browser())
            {
                browser.Show();
                browser.toolText_Url.Text = "http://www.rallefen.example/vip.aspx";
                Assert.Equal("RalleFen : vip.aspx", browser.toolText_Url.Text);
                Ui.Raise(browser, "toolText_Url_KeyDown", new KeyEventArgs(Keys.Return));
                Assert.Equal("RalleFen : vip.aspx", browser.toolText_Url.Text);
            }
        }
    }
}
