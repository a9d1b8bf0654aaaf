/*
 * Walks the texture upload flow: choose a JPG, cut it to a size, fill in the name, category,
 * material and color, render a preview, upload, and find the new tile first in the list. The tests
 * also edit a stored texture and check each refusal along the way. MakeJpg builds the images at
 * run time in a temp folder, and each test deletes that folder in finally. SizeOf loads a stored
 * file back from the store's data folder to check the pixel size of each saved copy.
 */
using System.IO;
using System.Linq;
using Assets.QuateDor.ZHouse.View.CutImage;
using Assets.QuateDor.ZHouse.View.TilingDetail;
using Assets.QuateDor.ZHouse.View.UploadFinish;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ZHouse.Tests
{
    public class TextureTests
    {
        /// <summary>
        /// Prefix of the attribute form; Name, Category, Material, Width, Height, Color and the
        /// shared Menu sit under it.
        /// </summary>
        const string Form = "TilingDetailView/Content/Attribute/";

        /// <summary>Writes a JPG of the given size made at run time into a temp folder.</summary>
        static string MakeJpg(string dir, int width, int height)
        {
            var tex = new Texture2D(width, height);
            var colors = new Color[width * height];
            for (int i = 0; i < colors.Length; i++)
                colors[i] = new Color((i % width) / (float)width, (i / width) / (float)height, 0.5f, 1);
            tex.SetPixels(colors);
            tex.Apply();
            // The name carries the size, so images of different sizes can share one folder.
            var path = Path.Combine(dir, "tex_" + width + "x" + height + ".jpg");
            File.WriteAllBytes(path, tex.EncodeToJPG());
            return path;
        }

        /// <summary>The name shown on the first tile of the list.</summary>
        static string FirstTile(App app)
        {
            // Tiles are children of the first ItemList clone, and child 0 is the first shown,
            // where a new or changed texture is expected.
            return app.Find("BlockList/Parent/ItemList(Clone)").transform.GetChild(0).Find("Name").GetComponent<Text>().text;
        }

        static (int, int) SizeOf(App app, string stored)
        {
            // The 2 by 2 size is only a start; LoadImage replaces it with the decoded image's own
            // size.
            var tex = new Texture2D(2, 2);
            tex.LoadImage(File.ReadAllBytes(Path.Combine(app.Store.DataDir, stored)));
            return (tex.width, tex.height);
        }

        [Fact]
        public void NewTextureIsCutRenderedUploadedAndListed()
        {
            if (Fresh.Enter()) return;
            var dir = TestFiles.TempDir("zhouse-tex-");
            try
            {
                using (var app = new App())
                {
                    app.Login();
                    app.Click("TglGroup/Materail");
                    app.Click("BtnNew");
                    Assert.NotNull(app.View<TilingDetailView>());

                    // Picking a valid file opens the cut view before anything else.
                    app.PickFile("UpBtn", MakeJpg(dir, 1024, 768));
                    Assert.NotNull(app.View<CutImageView>());
                    app.Type("CutImageView/Content/InputWidth", "600");
                    app.Type("CutImageView/Content/InputHeight", "300");
                    // Cutting to 600 by 300, a 2:1 ratio, gives a 768 by 384 texture from the 1024
                    // by 768 source and a 458 by 229 preview. Both keep 2:1, and the typed size
                    // carries into the form's Width and Height.
                    app.Click("CutImageView/Content/BtnOk");
                    Assert.Null(app.View<CutImageView>());
                    var shown = app.Find("UpExampleView/Content/Render").GetComponent<RawImage>();
                    Assert.Equal((768, 384), (shown.texture.width, shown.texture.height));
                    Assert.Equal(new Vector2(458, 229), shown.rectTransform.sizeDelta);
                    Assert.Equal("600", app.Find(Form + "Width/Input").GetComponent<InputField>().text);
                    Assert.Equal("300", app.Find(Form + "Height/Input").GetComponent<InputField>().text);

                    app.Type(Form + "Name/Input", "测试贴图");
                    app.Click(Form + "Category/Input");
                    // MenuEntry takes the menu, the level and an entry id, and categories are
                    // picked one level at a time. The three picks give the three-level path read
                    // back from the label.
                    app.Click(app.MenuEntry(Form + "Menu", 0, "0"));
                    app.Click(app.MenuEntry(Form + "Menu", 1, "0"));
                    app.Click(app.MenuEntry(Form + "Menu", 2, "1"));
                    Assert.Equal("贴图/地面/瓷砖", app.TextOf(Form + "Category/Input/Text"));
                    app.Click(Form + "Material/Input");
                    // Material has two levels, so two picks complete it.
                    app.Click(app.MenuEntry(Form + "Menu", 0, "0"));
                    app.Click(app.MenuEntry(Form + "Menu", 1, "1"));
                    Assert.Equal("木材/清漆", app.TextOf(Form + "Material/Input/Text"));
                    app.Click(Form + "Color/Input");
                    app.Click(app.Chip(Form + "ColorScroll", "白色"));

                    app.Click("BtnRender");
                    // The Text is fetched before waiting because the Progress object is gone once
                    // rendering ends, as the next two asserts check.
                    var percent = app.Find("Render/Progress/Text").GetComponent<Text>();
                    app.Wait(3);
                    Assert.Equal("100%", percent.text);
                    Assert.Null(app.Find("Render/Progress"));
                    Assert.Null(app.Find("Render/BtnRender"));
                    var render = app.Find("Render/Image").GetComponent<RawImage>();
                    // The render keeps the cut texture's 768 by 384 size.
                    Assert.Equal((768, 384), (render.texture.width, render.texture.height));

                    app.Click("BtnStep");
                    Assert.NotNull(app.View<UploadFinishView>());
                    var row = app.Store.Tilings.Single(t => t.name == "测试贴图");
                    // Upload stores the category code of each level, the material ball code, the
                    // typed size and one color tag.
                    Assert.Equal(("1", "11", "1102", "MB002", 600, 300), (row.firstCategoryCode, row.secondCategoryCode,
                        row.thirdCategoryCode, row.materialBallCode, row.tilingSizeX, row.tilingSizeY));
                    Assert.Equal("白色", row.modelRefTagDTOList.Single().modelRefTagDTOList.Single().tagValue);
                    // The high copy is stored under a folder built from the three category codes.
                    Assert.Matches("^upload/1/11/1102/\\w+/high_\\w+\\.jpg$", row.highModelUrl);
                    // The three stored copies are 768 by 384, 512 by 256 and 120 by 60; each keeps
                    // the 2:1 ratio of the cut.
                    Assert.Equal((768, 384), SizeOf(app, row.highModelUrl));
                    Assert.Equal((512, 256), SizeOf(app, row.pathUrl));
                    Assert.Equal((120, 60), SizeOf(app, row.icon));

                    app.Click("BtnFinish");
                    Assert.Null(app.View<TilingDetailView>());
                    Assert.Equal("测试贴图", FirstTile(app));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void EditingATextureKeepsItsImagesAndSavesTheChange()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Login();
                app.Click("TglGroup/Materail");
                // The first tile is the seeded texture, and its edit button fills the form with
                // the stored values and its existing image.
                var tile = app.Find("BlockList/Parent/ItemList(Clone)").transform.GetChild(0);
                Assert.Equal("橡木地板", FirstTile(app));
                app.Click(tile.Find("BtnEdit").gameObject);
                Assert.Equal("橡木地板", app.Find(Form + "Name/Input").GetComponent<InputField>().text);
                Assert.Equal("贴图/地面/木地板", app.TextOf(Form + "Category/Input/Text"));
                Assert.Equal("木材/原木", app.TextOf(Form + "Material/Input/Text"));
                Assert.Equal("1200", app.Find(Form + "Width/Input").GetComponent<InputField>().text);
                Assert.Equal("200", app.Find(Form + "Height/Input").GetComponent<InputField>().text);
                Assert.NotNull(app.Find("UpExampleView/Content/Render").GetComponent<RawImage>().texture);

                app.Type(Form + "Name/Input", "白橡木地板");
                app.Type(Form + "Height/Input", "150");
                // For a stored texture the step button only updates: a different tip shows and the
                // detail view closes.
                app.Click("BtnStep");
                Assert.Equal("更新成功", app.Tip);
                Assert.Null(app.View<TilingDetailView>());
                var row = app.Store.Tilings.Single(t => t.id == "seedt1");
                Assert.Equal(("白橡木地板", 150), (row.name, row.tilingSizeY));
                // No new image was picked, so all three stored image paths keep the seeded file.
                Assert.Equal(("upload/seed/tiling.png", "upload/seed/tiling.png", "upload/seed/tiling.png"),
                    (row.highModelUrl, row.pathUrl, row.icon));
                Assert.Equal("白橡木地板", FirstTile(app));
            }
        }

        [Fact]
        public void MissingFilesImagesAndValuesAreRefusedAndASmallImageHasNoHighCopy()
        {
            if (Fresh.Enter()) return;
            var dir = TestFiles.TempDir("zhouse-tex-");
            try
            {
                using (var app = new App())
                {
                    app.Store.GrantRight(App.Phone, App.PublicRight);
                    app.Login();
                    app.Click("TglGroup/Materail");
                    app.Click("BtnNew");
                    // With no image yet, both render and step refuse with the same tip.
                    app.Click("BtnRender");
                    Assert.Equal("请先上传贴图", app.Tip);
                    app.Click("BtnStep");
                    Assert.Equal("请先上传贴图", app.Tip);

                    // An empty path, a missing file and a file one byte over 20 MB (20*1024*1024+1
                    // bytes) each get their own tip, and none of them opens the cut view.
                    app.PickFile("UpBtn", "");
                    Assert.Equal("尚未上传贴图", app.Tip);
                    app.PickFile("UpBtn", Path.Combine(dir, "none.jpg"));
                    Assert.Equal("文件不存在", app.Tip);
                    var big = Path.Combine(dir, "big.jpg");
                    using (var f = File.Create(big))
                        f.SetLength(20 * 1024 * 1024 + 1);
                    app.PickFile("UpBtn", big);
                    Assert.Equal("上传文件限制20M以内，请重新选择", app.Tip);
                    Assert.Null(app.View<CutImageView>());

                    app.PickFile("UpBtn", MakeJpg(dir, 300, 200));
                    // Accepting the cut without typing a size gives a 200 by 200 square from the
                    // 300 by 200 source, shown at 298 by 298.
                    app.Click("CutImageView/Content/BtnOk");
                    var shown = app.Find("UpExampleView/Content/Render").GetComponent<RawImage>();
                    Assert.Equal((200, 200), (shown.texture.width, shown.texture.height));
                    Assert.Equal(new Vector2(298, 298), shown.rectTransform.sizeDelta);
                    app.Click("BtnRender");
                    Assert.Equal("请先选择材质", app.Tip);
                    // The count is kept to prove that none of the refused steps below stores a
                    // row.
                    var count = app.Store.Tilings.Count;
                    // The step button checks the form in order: name, category, material, then
                    // width, first empty and then zero. Each refusal names the first value that
                    // fails.
                    app.Click("BtnStep");
                    Assert.Equal("请输入名称", app.Tip);
                    app.Type(Form + "Name/Input", "小贴图");
                    app.Click("BtnStep");
                    Assert.Equal("请选择类目", app.Tip);
                    app.Click(Form + "Category/Input");
                    app.Click(app.MenuEntry(Form + "Menu", 0, "0"));
                    app.Click(app.MenuEntry(Form + "Menu", 1, "1"));
                    app.Click(app.MenuEntry(Form + "Menu", 2, "0"));
                    app.Click("BtnStep");
                    Assert.Equal("请选择材质", app.Tip);
                    app.Click(Form + "Material/Input");
                    app.Click(app.MenuEntry(Form + "Menu", 0, "1"));
                    app.Click(app.MenuEntry(Form + "Menu", 1, "0"));
                    app.Type(Form + "Width/Input", "");
                    app.Click("BtnStep");
                    Assert.Equal("请输入宽度", app.Tip);
                    app.Type(Form + "Width/Input", "0");
                    app.Click("BtnStep");
                    Assert.Equal("请输入正确的宽度", app.Tip);
                    Assert.Equal(count, app.Store.Tilings.Count);
                    app.Type(Form + "Width/Input", "500");

                    app.Click("BtnRender");
                    app.Wait(3);
                    var render = app.Find("Render/Image").GetComponent<RawImage>();
                    Assert.NotNull(render.texture);
                    app.Click(Form + "Material/Input");
                    // Picking the same material again keeps the render; a different one clears it
                    // and brings the render button back.
                    app.Click(app.MenuEntry(Form + "Menu", 0, "1"));
                    app.Click(app.MenuEntry(Form + "Menu", 1, "0"));
                    Assert.NotNull(render.texture);
                    app.Click(Form + "Material/Input");
                    app.Click(app.MenuEntry(Form + "Menu", 0, "0"));
                    app.Click(app.MenuEntry(Form + "Menu", 1, "0"));
                    Assert.Null(render.texture);
                    Assert.NotNull(app.Find("Render/BtnRender"));

                    // The step button is pressed twice in a row. The second press comes while the
                    // first upload is under way and only shows a wait tip, and Single below shows
                    // that just one row was stored.
                    EngineHost.Ui.Click("BtnStep");
                    app.Click("BtnStep");
                    Assert.Equal("正在上传,请稍等", app.Tip);
                    Assert.NotNull(app.View<UploadFinishView>());
                    var row = app.Store.Tilings.Single(t => t.name == "小贴图");
                    // With the public right granted, the stored row is public.
                    Assert.True(row.isPublic);
                    // This small image gets no separate high copy: highModelUrl equals pathUrl at
                    // 200 by 200, with a 120 by 120 icon.
                    Assert.Equal(row.pathUrl, row.highModelUrl);
                    Assert.Equal((200, 200), SizeOf(app, row.pathUrl));
                    Assert.Equal((120, 120), SizeOf(app, row.icon));
                    app.Click("BtnFinish");
                    // This tile's label adds the stored code in brackets after the name.
                    Assert.Equal("小贴图(" + row.code + ")", FirstTile(app));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
