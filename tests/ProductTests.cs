/*
 * Drives the product editor opened from model tiles and checks what it shows, what it refuses and
 * what it stores. The helpers address attribute rows by their label text, because the rows share
 * child names. Typing goes through the row's InputField and its end-edit event, and App.Settle
 * lets the UI catch up before the next step. Each test returns at once when Fresh.Enter() is true.
 * Otherwise it grants rights on the App's store, works only through clicks and typing, and then
 * reads the store to check what was saved.
 */
using System.Linq;
using Assets.QuateDor.ZHouse.View.Product;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ZHouse.Tests
{
    public class ProductTests
    {
        /// <summary>
        /// Parent of the attribute rows; each child is one row with Name, InputName and InputValue
        /// children.
        /// </summary>
        const string RowsPath = "ProductView/Content/Scroll/Viewport/Content";

        /// <summary>The shown product button of a tile (BtnAddProduct or BtnEditProduct), or null.</summary>
        static GameObject ProductButton(App app, string tile, string button)
        {
            // Both buttons sit under Product and only the active one is returned, so a null result
            // tells the tests which of add or edit the tile offers.
            var go = app.Tile(tile).transform.Find("Product/" + button).gameObject;
            return go.activeInHierarchy ? go : null;
        }

        /// <summary>The attribute row whose label is "name:", or with name "" the first custom row.</summary>
        static Transform Row(App app, string name)
        {
            var content = app.Find(RowsPath).transform;
            // Inactive children are skipped, so hidden rows never match. With name "" the first
            // row whose InputName is active is taken, which is a custom row. Otherwise the label
            // must end with name + ":", so "尺寸" still matches when the label has text before the
            // name.
            return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i))
                .Where(t => t.gameObject.activeSelf)
                .FirstOrDefault(t => name == "" ? t.Find("InputName").gameObject.activeSelf
                    : t.Find("Name").GetComponent<Text>().text.EndsWith(name + ":"));
        }

        /// <summary>Types into one input of a row, as EngineHost.Ui.Type does by path (rows share one name).</summary>
        static void Type(App app, string row, string input, string text)
        {
            var field = Row(app, row).Find(input).GetComponent<InputField>();
            field.text = text;
            // Assigning text does not raise onEndEdit, so it is invoked by hand to give the view's
            // end-edit handlers the value before settling.
            field.onEndEdit.Invoke(text);
            app.Settle();
        }

        static string Value(App app, string row) => Row(app, row).Find("InputValue").GetComponent<InputField>().text;

        static bool IsOn(App app, string path) => app.Find(path).GetComponent<Toggle>().isOn;

        /// <summary>Logs in with the product right and opens the model pool.</summary>
        static void OpenModels(App app)
        {
            app.Store.GrantRight(App.Phone, App.ProductRight);
            app.Login();
            // Products are edited from the model pool, which this toggle opens.
            app.Click("TglGroup/Model");
        }

        [Fact]
        public void ProductIsAddedThenEdited()
        {
            // When Fresh.Enter() returns true the test ends at once; otherwise the App is disposed
            // at the end of the using block.
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                OpenModels(app);
                // A stored product lists every city, picked or not.
                app.Click(ProductButton(app, "实木餐桌", "BtnEditProduct"));
                Assert.True(IsOn(app, "Area/Content/ALL"));
                Assert.False(IsOn(app, "Area/Content/110100"));
                app.Click("BtnBack");
                // The sofa has no product yet, so only its add button is active.
                Assert.Null(ProductButton(app, "北欧布艺沙发", "BtnEditProduct"));
                app.Click(ProductButton(app, "北欧布艺沙发", "BtnAddProduct"));

                Assert.NotNull(app.View<ProductView>());
                // A new product starts filled from the model: the name, category path and size
                // come from the block, and the area starts at ALL.
                Assert.Equal("北欧布艺沙发", Value(app, "商品名称"));
                Assert.Equal("家具/沙发/多人沙发", Value(app, "分类"));
                Assert.Equal("600*400*800", Value(app, "尺寸"));
                Assert.True(IsOn(app, "Card/TglShow"));
                Assert.True(IsOn(app, "Area/Content/ALL"));
                Assert.False(IsOn(app, "Area/Content/110100"));

                // Typing part of a brand lists the matching brands with the matched text wrapped
                // in a red color tag. Only texts under item clones are read, so other texts in the
                // content are left out.
                Type(app, "品牌", "InputValue", "木");
                var brands = app.Find("BrandScroll/Viewport/Content").GetComponentsInChildren<Text>()
                    .Where(t => t.transform.parent.name == "Item(Clone)");
                Assert.Equal(new[] { "<color=red>木</color>语" }, brands.Select(t => t.text));
                // Picking the single listed item fills the brand row with the full name.
                app.Click("BrandScroll/Viewport/Content/Item(Clone)");
                Assert.Equal("木语", Value(app, "品牌"));
                app.Click("BtnAdd");
                // BtnAdd makes a custom row, which the helpers reach with row name "".
                Type(app, "", "InputName", "材质");
                Type(app, "", "InputValue", "布艺");
                app.Type("InputLink", "http://shop/1");
                // Choosing the hide card and one area entry turns ALL off, so the saved area is
                // that one entry only.
                app.Click("Card/TglHide");
                app.Click("Area/Content/110100");
                Assert.False(IsOn(app, "Area/Content/ALL"));
                app.Click("BtnSave");

                // A successful save shows a tip, closes the view and swaps the tile's add button
                // for the edit button.
                Assert.Equal("保存商品成功!", app.Tip);
                Assert.Null(app.View<ProductView>());
                Assert.NotNull(ProductButton(app, "北欧布艺沙发", "BtnEditProduct"));
                // The product is linked to the block through entityId == block.id, the block's
                // hasProduct flag becomes 1, and the hide card is saved as status DOWN.
                var block = app.Store.Blocks.Single(b => b.code == 100001);
                Assert.Equal(1, block.hasProduct);
                var saved = app.Store.Products.Single(p => p.entityId == block.id);
                Assert.Equal("DOWN", saved.status);
                // The brand attribute keeps the id of the picked item, br1, not just its text.
                Assert.Equal("br1", saved.modelProductAttributeList.Single(a => a.attributeName == "品牌").attributeItemId);

                // Reopening through edit must give back every value set above, including the
                // custom row, the link and the area choice.
                app.Click(ProductButton(app, "北欧布艺沙发", "BtnEditProduct"));
                Assert.Equal("北欧布艺沙发", Value(app, "商品名称"));
                Assert.Equal("木语", Value(app, "品牌"));
                Assert.Equal("600*400*800", Value(app, "尺寸"));
                Assert.Equal("材质", Row(app, "").Find("InputName").GetComponent<InputField>().text);
                Assert.Equal("布艺", Value(app, ""));
                Assert.Equal("http://shop/1", app.Find("InputLink").GetComponent<InputField>().text);
                Assert.True(IsOn(app, "Card/TglHide"));
                Assert.True(IsOn(app, "Area/Content/110100"));
                Assert.False(IsOn(app, "Area/Content/ALL"));
            }
        }

        [Fact]
        public void WithoutProductRightTheButtonExplainsTheRefusal()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Login();
                app.Click("TglGroup/Model");
                var tile = app.Tile("北欧布艺沙发");
                // Without the right the Product group is hidden, and the NoLimite object takes the
                // click and explains the refusal.
                Assert.False(tile.transform.Find("Product").gameObject.activeSelf);
                app.Click(tile.transform.Find("NoLimite").gameObject);
                Assert.StartsWith("您无权编辑商品信息", app.MsgBox);
                app.Click("BtnOk");
                Assert.Null(app.View<ProductView>());

                // An expired right gives a different message from a missing one, and the editor
                // still stays closed.
                app.Store.GrantRight(App.Phone, App.ProductRight, expired: true);
                app.Click(app.Tile("北欧布艺沙发").transform.Find("NoLimite").gameObject);
                Assert.StartsWith("您的商品编辑权限已失效", app.MsgBox);
                app.Click("BtnOk");
                Assert.Null(app.View<ProductView>());

                app.Store.GrantRight(App.Phone, App.ProductRight);
                // Once a valid right is granted, the same click opens the editor filled from the
                // model.
                app.Click(app.Tile("北欧布艺沙发").transform.Find("NoLimite").gameObject);
                Assert.NotNull(app.View<ProductView>());
                Assert.Equal("600*400*800", Value(app, "尺寸"));
            }
        }

        [Fact]
        public void RequiredAndCustomAttributesAreChecked()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Store.GrantRight(App.Phone, App.ProductRight);
                app.Store.GrantRight(App.Phone, App.PublicRight);
                app.Login();
                // With no product yet, this tile's add button opens an editor filled with the
                // tile's size and category path.
                app.Click(ProductButton(app, "灰色瓷砖(200003)", "BtnAddProduct"));
                Assert.Equal("600*600", Value(app, "尺寸"));
                Assert.Equal("贴图/地面/瓷砖", Value(app, "分类"));
                var area = app.Find("ProductView/Content/Public").GetComponent<CanvasGroup>();
                // For this item the public area is shown but its CanvasGroup is not interactable,
                // and it stays on ALL.
                Assert.False(area.interactable);
                Assert.True(IsOn(app, "Area/Content/ALL"));
                // Saving without a brand is refused before anything else is checked.
                app.Click("BtnSave");
                Assert.Equal("请输入品牌", app.Tip);

                Type(app, "品牌", "InputValue", "木");
                app.Click("BrandScroll/Viewport/Content/Item(Clone)");
                app.Click("BtnAdd");
                // An empty custom row added by BtnAdd blocks saving.
                app.Click("BtnSave");
                Assert.Equal("自定义属性不能为空", app.Tip);
                // One row already exists, so these ten clicks try to reach eleven rows. Adding
                // stops at ten with a tip, and exactly ten active InputName fields remain.
                for (int i = 0; i < 10; i++)
                    app.Click("BtnAdd");
                Assert.Equal("自定义属性不能超过10个", app.Tip);
                Assert.Equal(10, app.Find(RowsPath).GetComponentsInChildren<Transform>()
                    .Count(t => t.name == "InputName" && t.gameObject.activeInHierarchy));
                // None of the refused saves stored a product of entity type "2", and the editor
                // stays open.
                Assert.DoesNotContain(app.Store.Products, p => p.entityType == "2");
                Assert.NotNull(app.View<ProductView>());
            }
        }
    }
}
