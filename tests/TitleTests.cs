/*
 * Checks the title bar after login: the user info, the pool toggles that swap the block list, the
 * company switch for an account with two companies, the message button, and the periodic right
 * check that logs out. Each test returns at once when Fresh.Enter() is true. Otherwise it drives
 * an App through clicks and reads AppGlobal and the store to check the results.
 */
using System.Linq;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.BlockList;
using Assets.QuateDor.ZHouse.View.MessageList;
using Assets.QuateDor.ZHouse.View.Title;
using UnityEngine.UI;
using Xunit;

namespace ZHouse.Tests
{
    public class TitleTests
    {
        [Fact]
        public void TitleBarShowsTheUserAndSwitchesPools()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Store.GrantRight(App.Phone, App.PublicRight);
                app.Login();
                Assert.Equal(App.Phone, app.TextOf("Info/Phone"));
                Assert.NotNull(app.Find("Info/Head/Image").GetComponent<Image>().sprite);
                // This login shows Info/Public and no Info/BtnChange; after choosing a company in
                // the next test it is the other way round.
                Assert.NotNull(app.Find("Info/Public"));
                Assert.Null(app.Find("Info/BtnChange"));
                Assert.Equal("模型管理工具", app.TextOf("Version/Version"));
                Assert.Equal("上传贴图", app.TextOf("BtnNew/Text"));

                var list = app.View<BlockListView>();
                app.Click("TglGroup/Materail");
                // Clicking the pool already shown keeps the same list view. Switching to models
                // builds a new one with the Block type, and the new-button label follows the pool
                // each way.
                Assert.Same(list, app.View<BlockListView>());
                app.Click("TglGroup/Model");
                Assert.Equal(DataType.Block, BlockListControl.Model.Type);
                Assert.Equal("上传模型", app.TextOf("BtnNew/Text"));
                Assert.NotSame(list, app.View<BlockListView>());
                app.Click("TglGroup/Materail");
                Assert.Equal("上传贴图", app.TextOf("BtnNew/Text"));
            }
        }

        [Fact]
        public void AnAccountWithTwoCompaniesChangesCompanyFromTheTitle()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Login(App.TwoCompanyPhone);
                // This account gets a company choice at login, and selecting the first entry makes
                // c2 the company.
                var first = app.Find("EntUser").GetComponentsInChildren<Toggle>()[0];
                app.Click(first.gameObject);
                app.Click(first.transform.Find("BtnSelect").gameObject);
                Assert.Equal("c2", AppGlobal.User.companyId);
                Assert.Null(app.Find("Info/Public"));
                Assert.NotNull(app.Find("Info/BtnChange"));

                app.Click("Info/Click");
                var items = app.Find("Accout/Scroll/Viewport/Content").GetComponentsInChildren<Toggle>();
                // The title's account list offers only the one other company; selecting it changes
                // companyId to c3 while the title and list views remain.
                Assert.Equal(new[] { "布艺软装工作室" }, items.Select(t => t.transform.Find("Text").GetComponent<Text>().text));
                app.Click(items[0].gameObject);
                app.Click(items[0].transform.Find("BtnSelect").gameObject);
                Assert.Equal("c3", AppGlobal.User.companyId);
                Assert.NotNull(app.View<TitleView>());
                Assert.NotNull(app.View<BlockListView>());
            }
        }

        [Fact]
        public void TheMessageButtonReadsAllAndOpensTheList()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Login();
                // The badge counts two unread of three messages. Clicking marks every message of
                // this phone read, removes the badge and opens the list with all three titles.
                Assert.Equal("2", app.TextOf("MessageBtn/Count/Text"));
                app.Click("MessageBtn");
                Assert.Null(app.Find("MessageBtn/Count"));
                Assert.All(app.Store.Messages.Where(m => m.phone == App.Phone), m => Assert.Equal("1", m.hasRead));
                Assert.NotNull(app.View<MessageListView>());
                var titles = app.Find("MessageListView").GetComponentsInChildren<Text>()
                    .Where(t => t.name == "Title").Select(t => t.text).ToList();
                Assert.Equal(3, titles.Count);
                Assert.Contains("系统维护", titles);
            }
        }

        [Fact]
        public void APermissionChangeFoundEveryTenMinutesLogsOut()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Login();
                // No box shows after 590. The upload right then expires and 15 more pass, so the
                // check runs between 590 and 605, which fits a ten-minute period. Confirming the
                // box leads back to login and removes the title view.
                app.Wait(590);
                Assert.Null(app.MsgBox);
                app.Store.GrantRight(App.Phone, App.UploadRight, expired: true);
                app.Wait(15);
                Assert.StartsWith("您的VIP权限已到期", app.MsgBox);
                app.Click("BtnOk");
                Assert.NotNull(app.Find("LoginView"));
                Assert.Null(app.View<TitleView>());
            }
        }
    }
}
