/*
 * Drives the library list screen through the App harness, one fresh program load and one
 * in-process service per test. Each test grants rights on the service's Store before logging in,
 * moves through the UI by clicking and typing on named paths, then checks the names in view,
 * button and status states, tips and message boxes, and the records the service holds. The helpers
 * read only the page in view, since the list keeps two pages and moves between them. Stopping the
 * service partway checks that failed requests leave the shown state as it was.
 */
using System.Linq;
using System.Net.Http;
using Assets.QuateDor.ZHouse.View.ModelDetail;
using Assets.QuateDor.ZHouse.View.TilingDetail;
using EngineHost;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ZHouse.Tests
{
    /// <summary>The library list: browse, filter, search, pages, delete, publish, take down, tips.</summary>
    public class LibraryTests
    {
        /// <summary>
        /// The tip expected whenever a filter or search leaves no items.
        /// </summary>
        const string NotFound = "抱歉，没有找到相关模型";

        /// <summary>The item names in view: two pages take turns, the other one lies a screen to the side (or, before
        /// the first turn, over the shown one with nothing in it).</summary>
        static Text[] Shown(App app)
        {
            // A page is in view when its anchored x cancels the content's offset: content at -800
            // shows the page anchored at 800.
            var content = (RectTransform)app.Find("BlockList/Parent").transform;
            return content.Cast<Transform>()
                .Where(p => Mathf.Approximately(((RectTransform)p).anchoredPosition.x, -content.anchoredPosition.x))
                .SelectMany(p => p.GetComponentsInChildren<Text>()).Where(t => t.name == "Name").ToArray();
        }

        /// <summary>
        /// The names come in child order, and the tests compare whole arrays, so order matters.
        /// </summary>
        static string[] Names(App app) => Shown(app).Select(t => t.text).ToArray();

        /// <summary>The item in view whose name reads so.</summary>
        static GameObject Item(App app, string name) => Shown(app).Single(t => t.text == name).transform.parent.gameObject;

        static GameObject Part(GameObject item, string path) => item.transform.Find(path).gameObject;

        /// <summary>Points at or away from one object (for rows whose names repeat), as Ui.Hover does.</summary>
        static void Hover(App app, GameObject go, bool enter)
        {
            // Each call sends a new PointerEventData straight to the one object instead of looking
            // it up by name.
            var data = new PointerEventData(EventSystem.current);
            if (enter)
                ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
            else
                ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
            // Settle runs frames after the event so views opened or closed by the handlers are in
            // place before the test looks.
            app.Settle();
        }

        /// <summary>
        /// Reads the item's status label, which the publish tests compare with the service's status
        /// code.
        /// </summary>
        static string Status(GameObject item) => item.transform.Find("Status/Name/Text").GetComponent<Text>().text;

        [Fact]
        public void BrowseWithCategoryFilterAndSearch()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                // Granted before login so the rights read at login include it.
                app.Store.GrantRight(App.Phone, App.ProductRight);
                app.Login();
                // Texture mode is where the list opens: the two seeded textures show before any
                // toggle is clicked.
                Assert.Equal(new[] { "橡木地板", "米色墙纸" }, Names(app));
                Assert.Equal("上传贴图", app.TextOf("BtnNew/Text"));
                Assert.Equal("搜索贴图", app.TextOf("SearchInput/Placeholder"));
                app.Click("BtnMenu");
                Assert.Equal(new[] { "贴图贴图" }, app.Find("BlockMenu").GetComponentsInChildren<Text>()
                    .Where(t => t.name == "Name").Select(t => t.text));

                app.Click("TglGroup/Model");
                Assert.Equal(new[] { "北欧布艺沙发", "实木餐桌" }, Names(app));
                Assert.Equal("上传模型", app.TextOf("BtnNew/Text"));
                Assert.Equal("搜索模型", app.TextOf("SearchInput/Placeholder"));
                var sofa = Item(app, "北欧布艺沙发");
                var table = Item(app, "实木餐桌");
                Assert.Equal(18, Part(sofa, "Icon").GetComponent<Image>().sprite.texture.width);
                Assert.Equal("下架", Status(sofa));
                Assert.Equal("上架", Status(table));
                Assert.True(Part(sofa, "Product/BtnAddProduct").activeSelf);
                Assert.False(Part(sofa, "Product/BtnEditProduct").activeSelf);
                Assert.True(Part(table, "Product/BtnEditProduct").activeSelf);

                // Both trees of models, each level picks.
                app.Click("BtnMenu");
                Assert.Equal(new[] { "家具模型", "灯饰模型" }, app.Find("BlockMenu").GetComponentsInChildren<Text>()
                    .Where(t => t.name == "Name").Select(t => t.text));
                // Picking an entry in the tree closes the menu, checked next, and filters the list
                // to that category.
                app.Click(app.Find("BlockMenu").GetComponentsInChildren<Text>().Single(t => t.text == "桌几").gameObject);
                Assert.Null(app.Find("BlockMenu"));
                Assert.Equal(new[] { "实木餐桌" }, Names(app));
                app.Click("BtnMenu");
                // This path names the entry by its object name, 1101, rather than by its shown
                // text.
                app.Click("BlockMenu/Content/MenuItem(Clone)/Scroll/Viewport/Content/Item(Clone)/Parent/1101");
                Assert.Equal(new[] { "北欧布艺沙发" }, Names(app));
                app.Click("BtnMenu");
                app.Click(app.Find("BlockMenu").GetComponentsInChildren<Text>().Single(t => t.text == "灯饰模型").gameObject);
                // A category with no models empties the list and shows both the NotFound tip and
                // the Empty placeholder.
                Assert.Empty(Names(app));
                Assert.Equal(NotFound, app.Tip);
                Assert.True(app.Find("BlockList/Empty").activeSelf);
                app.Click("BtnMenu");
                // BtnAll drops the category filter and brings both models back.
                app.Click("BtnAll");
                Assert.Equal(new[] { "北欧布艺沙发", "实木餐桌" }, Names(app));

                // Search by name, by code; an empty box leaves the list; no match empties it.
                app.Type("SearchInput", "餐桌");
                app.Click("SearchBtn");
                Assert.Equal(new[] { "实木餐桌" }, Names(app));
                // A number matches an item's code: 100001 is the sofa, the record the delete test
                // looks for.
                app.Type("SearchInput", "100001");
                app.Click("SearchBtn");
                Assert.Equal(new[] { "北欧布艺沙发" }, Names(app));
                app.Type("SearchInput", "");
                app.Click("SearchBtn");
                Assert.Equal(new[] { "北欧布艺沙发" }, Names(app));
                app.Type("SearchInput", "书柜");
                app.Click("SearchBtn");
                Assert.Empty(Names(app));
                Assert.Equal(NotFound, app.Tip);
            }
        }

        [Fact]
        public void PublicModePagesNamesWithCodeAndSendsPublishToReview()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Store.GrantRight(App.Phone, App.PublicRight);
                app.Login();
                app.Click("TglGroup/Model");
                // In public mode a page holds 12 names with the code in parentheses; the
                // thirteenth item fills the second page alone.
                var first = Names(app);
                Assert.Equal(12, first.Length);
                Assert.Contains("水晶吊灯(100003)", first);
                Assert.DoesNotContain(first, n => n.StartsWith("北欧布艺沙发"));
                Assert.Equal("1/2", app.TextOf("PageIndex/IndexCount"));

                app.Click("PageIndex/RightBtn/Arrow");
                var second = Names(app);
                Assert.Single(second);
                // The second page's one item is not among the first page's names.
                Assert.DoesNotContain(second[0], first);
                Assert.Equal("2/2", app.TextOf("PageIndex/IndexCount"));
                // A drag of +300 turns back to the first page and -300 forward again; Ui.Drag runs
                // no frames itself, hence the Settle after it.
                Ui.Drag("BlockList", new Vector2(300, 0));
                app.Settle();
                Assert.Equal(first, Names(app));
                Ui.Drag("BlockList", new Vector2(-300, 0));
                app.Settle();
                Assert.Equal(second, Names(app));
                app.Click("PageIndex/LeftBtn/Arrow");
                Assert.Equal(first, Names(app));
                Assert.Equal("1/2", app.TextOf("PageIndex/IndexCount"));

                var item = Item(app, "装饰挂画01(100007)");
                // Status/Click opens the action buttons, and Button/Add publishes; in public mode
                // this sends the item to review (service status DSH), showing Audit and hiding
                // Status.
                app.Click(Part(item, "Status/Click"));
                app.Click(Part(item, "Button/Add"));
                Assert.Equal("正在审核中", app.Tip);
                Assert.Equal("DSH", app.Store.Blocks.Single(b => b.code == 100007).status);
                Assert.True(Part(item, "Audit").activeSelf);
                Assert.False(Part(item, "Status").activeSelf);

                // With the service gone the publish fails, and the item is not shown as in review.
                app.Service.Stop();
                var next = Item(app, "装饰挂画02(100008)");
                app.Click(Part(next, "Status/Click"));
                app.Click(Part(next, "Button/Add"));
                Assert.Equal("上架失败", app.Tip);
                // After the failed request the item keeps its Status and shows no Audit.
                Assert.False(Part(next, "Audit").activeSelf);
                Assert.True(Part(next, "Status").activeSelf);
            }
        }

        [Fact]
        public void DeleteAsksFirstAndRemovesTheItem()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Login();
                app.Click("TglGroup/Model");
                // A listed item offers no delete.
                Assert.False(Part(Item(app, "实木餐桌"), "BtnDelete").activeSelf);

                // Cancelling the confirmation leaves the record on the service; the second attempt
                // confirms with BtnOk.
                app.Click(Part(Item(app, "北欧布艺沙发"), "BtnDelete"));
                Assert.Equal("确认删除该模型？", app.MsgBox);
                app.Click("BtnCancle");
                Assert.Contains(app.Store.Blocks, b => b.code == 100001);

                app.Click(Part(Item(app, "北欧布艺沙发"), "BtnDelete"));
                app.Click("BtnOk");
                Assert.Equal("删除成功", app.Tip);
                // The list drops the sofa at once and the service no longer holds code 100001.
                Assert.Equal(new[] { "实木餐桌" }, Names(app));
                Assert.DoesNotContain(app.Store.Blocks, b => b.code == 100001);
            }
        }

        [Fact]
        public void EditingAnItemDeletedElsewhereOpensNothing()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            using (var http = new HttpClient())
            {
                app.Login();
                // Another session of the company deletes the texture and the model while this list still shows them.
                void DeleteElsewhere(string route, string id) => Assert.True(http.PostAsync(app.Service.BaseUrl + "/api/" + route,
                    new StringContent("{\"id\":\"" + id + "\",\"companyId\":\"c1\"}")).Result.IsSuccessStatusCode);
                // The tiling is removed through the raw API with an id and company id in a JSON
                // body, so this list still shows it; the edit click then opens no
                // TilingDetailView.
                DeleteElsewhere("DeleteTiling", "seedt1");
                app.Click(Part(Item(app, "橡木地板"), "BtnEdit"));
                Assert.Null(app.View<TilingDetailView>());

                app.Click("TglGroup/Model");
                // The same is checked for a model after switching to model mode.
                DeleteElsewhere("DeleteBlock", "seedb1");
                app.Click(Part(Item(app, "北欧布艺沙发"), "BtnEdit"));
                Assert.Null(app.View<ModelDetailView>());
            }
        }

        [Fact]
        public void PublishAndTakeDownChangeTheStatusOnTheService()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Login();
                // floor is kept across the publish and take-down, so the assertions on it show the
                // item is updated in place.
                var floor = Item(app, "橡木地板");
                app.Click(Part(floor, "Status/Click"));
                app.Click(Part(floor, "Button/Add"));
                Assert.Equal("上架成功", app.Tip);
                // The service holds SJ after a publish and XJ after a take-down; BtnDelete is
                // hidden while published and shown again once taken down.
                Assert.Equal("SJ", app.Store.Tilings.Single(t => t.code == 200001).status);
                Assert.Equal("上架", Status(floor));
                Assert.False(Part(floor, "BtnDelete").activeSelf);

                app.Click(Part(floor, "Status/Click"));
                app.Click(Part(floor, "Button/Remove"));
                Assert.Equal("下架成功", app.Tip);
                Assert.Equal("XJ", app.Store.Tilings.Single(t => t.code == 200001).status);
                Assert.Equal("下架", Status(floor));
                Assert.True(Part(floor, "BtnDelete").activeSelf);

                // With the service gone both requests fail and the items keep their status.
                app.Service.Stop();
                app.Click(Part(floor, "Status/Click"));
                app.Click(Part(floor, "Button/Add"));
                Assert.Equal("上架失败", app.Tip);
                Assert.Equal("下架", Status(floor));
                // The wall item is published, so Remove is the request that fails for it, and its
                // label stays as before.
                var wall = Item(app, "米色墙纸");
                app.Click(Part(wall, "Status/Click"));
                app.Click(Part(wall, "Button/Remove"));
                Assert.Equal("下架失败", app.Tip);
                Assert.Equal("上架", Status(wall));
            }
        }

        [Fact]
        public void LongNamesOpenTheFullTextAndButtonsShowHoverTips()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                // Both rights are granted so the coded names and the product buttons used below
                // are present.
                app.Store.GrantRight(App.Phone, App.PublicRight);
                app.Store.GrantRight(App.Phone, App.ProductRight);
                app.Login();
                app.Click("TglGroup/Model");
                const string longName = "北欧风格实木框架三人位布艺沙发(100006)";
                var name = Part(Item(app, longName), "Name");
                // Hovering the long name opens FullTextView with the whole text; leaving removes
                // it.
                Hover(app, name, true);
                Assert.Equal(longName, app.TextOf("FullTextView/FullName/Text"));
                Hover(app, name, false);
                Assert.Null(app.Find("FullTextView/FullName"));

                // A name that fits opens nothing on hover.
                Hover(app, Part(Item(app, "水晶吊灯(100003)"), "Name"), true);
                Assert.Null(app.Find("FullTextView/FullName"));

                var add = Part(Item(app, "装饰挂画01(100007)"), "Product/BtnAddProduct");
                // Hovering the add-product button shows a cloned Tips object with its text;
                // leaving removes it.
                Hover(app, add, true);
                Assert.Equal("新增商品信息", app.TextOf("Tips(Clone)/Bg/Text"));
                Hover(app, add, false);
                Assert.Null(app.Find("Tips(Clone)"));
            }
        }
    }
}
