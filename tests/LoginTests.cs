/*
 * Tests drive the login screen through App, a harness that starts the program, exposes its
 * preferences directory and a Store of accounts and rights, and lets a test click, type and read
 * tips and message boxes. Each test returns at once when Fresh.Enter gives true. The
 * remembered-login test passes one preferences directory to later starts through Fresh.Call, so
 * each start reads what the one before it saved.
 */
using System.Linq;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.BlockList;
using Assets.QuateDor.ZHouse.View.FullText;
using Assets.QuateDor.ZHouse.View.Title;
using UnityEngine.UI;
using Xunit;

namespace ZHouse.Tests
{
    public class LoginTests
    {
        /// <summary>
        /// Message shown when the password is right but the account holds no right.
        /// </summary>
        const string NoRight = "您没有权限访问，请前往APP购买VIP开通权限使用。";

        [Fact]
        public void StartShowsVersionAndRemembersTheLogin()
        {
            if (Fresh.Enter()) return;
            string prefs;
            using (var app = new App())
            {
                // Only the path is kept; this App is disposed before the later starts open their
                // own on the same directory.
                prefs = app.PrefsDir;
            }
            // With remember on, the next start shows both phone and password; with it off, the
            // phone stays but the password field is empty.
            Fresh.Call(typeof(LoginTests), nameof(LogInOnce), prefs, true);
            Fresh.Call(typeof(LoginTests), nameof(NextStartShows), prefs, App.Phone, App.Password);
            Fresh.Call(typeof(LoginTests), nameof(LogInOnce), prefs, false);
            Fresh.Call(typeof(LoginTests), nameof(NextStartShows), prefs, App.Phone, "");
        }

        public static void LogInOnce(string prefs, bool remember)
        {
            using (var app = new App(prefs))
            {
                Assert.Equal("模型管理工具v3.1.2", app.TextOf("Content/RawImage/Text"));
                // The toggle is clicked only when it differs, since the previous start may have
                // left it either way.
                if (app.Find("RemenberPassWord").GetComponent<Toggle>().isOn != remember)
                    app.Click("RemenberPassWord");
                // With grant false the login passes the password check but stops at the missing
                // right.
                app.Login(grant: false);
                Assert.Equal(NoRight, app.MsgBox);
            }
        }

        public static void NextStartShows(string prefs, string phone, string password)
        {
            using (var app = new App(prefs))
            {
                Assert.Equal(phone, app.Find("InputFieldNumber").GetComponent<InputField>().text);
                Assert.Equal(password, app.Find("InputFieldPassword").GetComponent<InputField>().text);
            }
        }

        [Fact]
        public void LoginStopsAtTheSubscriptionCheckUnlessARightIsGranted()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Type("InputFieldNumber", App.Phone);
                app.Type("InputFieldPassword", "654321");
                app.Click("BntLogin");
                // A wrong password is refused with a tip before any right is checked.
                Assert.Equal("账号或密码错误", app.Tip);

                app.Login(grant: false);
                Assert.Equal(NoRight, app.MsgBox);
                app.Click("BtnOk");

                // An expired right shows a message and leaves the login screen in place, so no
                // TitleView opens.
                app.Store.GrantRight(App.Phone, App.UploadRight, expired: true);
                app.Click("BntLogin");
                Assert.StartsWith("您的VIP/商家版已过期", app.MsgBox);
                app.Click("BtnOk");
                Assert.Null(app.View<TitleView>());

                app.Store.GrantRight(App.Phone, App.UploadRight);
                // The same button press with a valid right opens the main views and removes
                // LoginView.
                app.Click("BntLogin");
                Assert.NotNull(app.View<TitleView>());
                Assert.NotNull(app.View<BlockListView>());
                Assert.NotNull(app.View<FullTextView>());
                Assert.Equal(App.Phone, AppGlobal.User.phone);
                Assert.Null(app.Find("LoginView"));
            }
        }

        [Fact]
        public void AnAccountWithTwoCompaniesPicksOneFromTheList()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Login(App.TwoCompanyPhone);
                var items = app.Find("EntUser").GetComponentsInChildren<Toggle>();
                var names = items.Select(t => t.transform.Find("Text").GetComponent<Text>().text).ToList();
                Assert.Equal(new[] { "石材建材有限公司", "布艺软装工作室" }, names);

                // The second entry is chosen, then confirmed with its own BtnSelect, which sets
                // its company id.
                app.Click(items[1].gameObject);
                app.Click(items[1].transform.Find("BtnSelect").gameObject);
                Assert.NotNull(app.View<TitleView>());
                Assert.Equal("c3", AppGlobal.User.companyId);
            }
        }

        [Fact]
        public void InputChecksAndTheEnterKey()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Click("BntLogin");
                Assert.Equal("请输入手机号", app.Tip);
                // A seven-digit number brings the tip while typing, before any button press.
                app.Type("InputFieldNumber", "1380000");
                Assert.Equal("请输入正确手机号", app.Tip);
                app.Type("InputFieldNumber", App.Phone);
                app.Click("BntLogin");
                Assert.Equal("请输入密码", app.Tip);
                app.Type("InputFieldPassword", "12345");
                Assert.Equal("密码格式错误", app.Tip);

                app.Store.GrantRight(App.Phone, App.UploadRight);
                app.Type("InputFieldPassword", App.Password);
                // The Enter key logs in as the button does.
                app.Enter();
                Assert.NotNull(app.View<TitleView>());
            }
        }
    }
}
