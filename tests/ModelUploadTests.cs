using System.IO;
using System.Linq;
using System.Text;
using Assets.QuateDor.ZHouse.View.AdjustTexture;
using Assets.QuateDor.ZHouse.View.BlockList;
using Assets.QuateDor.ZHouse.View.BlockUpload;
using Assets.QuateDor.ZHouse.View.Compress;
using Assets.QuateDor.ZHouse.View.ModelDetail;
using Assets.QuateDor.ZHouse.View.UploadFinish;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ZHouse.Tests
{
    public class ModelUploadTests
    {
        const string Form = "ModelDetailView/Content/Attribute/Scroll View/Viewport/Content/";

        /// <summary>Picks a dictionary entry of a select row by its dictNum.</summary>
        static void Select(App app, string row, string dictNum)
        {
            app.Click(Form + row);
            app.Click(Form + "SelectBar/Viewport/Content/" + dictNum);
        }

        static float ModelY() => ModelDetailControl.Model.Preview.ModelInfo.Model.transform.localPosition.y;

        [Fact]
        public void NewModelIsUploadedConvertedAndListed()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Login();
                app.Click("TglGroup/Model");
                app.Click("BtnNew");
                Assert.NotNull(app.View<ModelDetailView>());

                app.PickFile("UpBtn", App.DataFile("cube.fbx"));
                Assert.NotNull(app.View<AdjustTextureView>());
                Assert.Equal("1000", app.Find(Form + "Width/Input").GetComponent<InputField>().text);
                Assert.Equal("1000", app.Find(Form + "Height/Input").GetComponent<InputField>().text);
                app.Click("MakeSureBtn");
                Assert.Null(app.View<AdjustTextureView>());
                var thumb = app.Find("Thumbnail/Bg/Content").GetComponent<Image>().sprite.texture;
                Assert.Equal((180, 220), (thumb.width, thumb.height));
                Assert.True(app.Find("Thumbnail/AdjustBtn").GetComponent<Button>().interactable);

                app.Type(Form + "Name/Input", "测试方块");
                app.Click(Form + "Category/Input");
                app.Click(app.MenuEntry(Form + "Menu", 0, "0"));
                app.Click(app.MenuEntry(Form + "Menu", 1, "0"));
                app.Click(app.MenuEntry(Form + "Menu", 2, "1"));
                Assert.Equal("家具/沙发/单人沙发", app.TextOf(Form + "Category/Input/Text"));
                app.Click("ShowHouse");
                Select(app, "Shape", "1");
                Select(app, "DistanceType", "1");
                app.Type(Form + "Distance/Input", "300");
                // Hung from the ceiling of the room at 2.8: 2.8 - 1 (the model) - 0.3 (300 mm).
                Assert.Equal(1.5f, ModelY(), 3);
                app.Click(Form + "Material/Input");
                app.Click(app.MenuEntry(Form + "Menu", 0, "0"));
                app.Click(app.MenuEntry(Form + "Menu", 1, "1"));
                Assert.Equal("木材/清漆", app.TextOf(Form + "Material/Input/Text"));
                app.Click(Form + "Color/Input");
                app.Click(app.Chip(Form + "ColorScroll", "白色"));

                app.Click("NexiStepBtn");
                Assert.Equal("是否上传", app.MsgBox);
                app.Click("BtnOk");
                Assert.NotNull(app.View<BlockUploadView>());
                Assert.Equal("处理模型中...", app.TextOf("UploadState/StateText"));

                var slider = app.Find("UploadState/Slider").GetComponent<Slider>();
                var state = app.Find("UploadState/StateText").GetComponent<Text>();
                // Polls 3 s apart move the conversion one stage on: the service's texts until the
                // processing stage starts the step "upload to server".
                string[] steps = { "任务开始", "获取模型文件", "分配处理任务", "导出模型", "正在上传服务器..." };
                foreach (var step in steps)
                {
                    app.Wait(3.1f);
                    Assert.Equal(step, state.text);
                }
                Assert.InRange(slider.value, 75, 99);
                app.Wait(3.1f);
                Assert.Equal(100, slider.value);
                Assert.Equal("完成", state.text);
                Assert.Null(app.Find("UploadState"));
                Assert.True(app.Find("BlockUploadView/Content/Render").activeSelf);
                Assert.Equal("当前面数:12", app.TextOf("Attribute/face1"));
                Assert.True(app.Find("BtnUpload").GetComponent<Button>().interactable);

                app.Click("BtnUpload");
                Assert.NotNull(app.View<UploadFinishView>());
                // Enter on the finish screen saves nothing more.
                app.Enter();
                var block = app.Store.Blocks.Single(b => b.name == "测试方块");
                Assert.Equal(("1", "11", "1102", "m1102"), (block.firstCategoryCode, block.secondCategoryCode, block.thirdCategoryCode, block.categoryId));
                Assert.Equal((1, 1, 300, "MB002"), (block.attributeType, block.distanceType, block.distance, block.materialBallCode));
                Assert.Equal((1000, 1000, 1000), (block.threeDimensionX, block.threeDimensionY, block.threeDimensionZ));
                Assert.Equal("白色", block.modelRefTagDTOList.Single().modelRefTagDTOList.Single().tagValue);
                Assert.EndsWith(".zbj", block.pcModelUrl);
                Assert.True(File.Exists(Path.Combine(app.Store.DataDir, block.icon)));

                app.Click("BtnFinish");
                Assert.Null(app.View<ModelDetailView>());
                Assert.Null(app.View<BlockUploadView>());
                var tile = app.Tile("测试方块");
                Assert.NotNull(tile);
                Assert.Equal(180, tile.transform.Find("Icon").GetComponent<Image>().sprite.texture.width);
            }
        }
    
        [Fact]
        public void AModelWhoseSecondLevelCategoryHasNoChildListOpensWithNoCategoryPath()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Login();
                app.Click("TglGroup/Model");
                // The service may send a second level (here the sofas of the first model) with no child list at all.
                BlockListControl.Model.CatalogList[0].childrenModelCategoryDTOList[0].childrenModelCategoryDTOList = null;
                app.Click(app.Tile("北欧布艺沙发").transform.Find("BtnEdit").gameObject);
                Assert.NotNull(app.View<ModelDetailView>());
                Assert.Equal("北欧布艺沙发", app.Find(Form + "Name/Input").GetComponent<InputField>().text);
                Assert.Equal("请选择类目", app.TextOf(Form + "Category/Input/Text"));
            }
        }

        [Fact]
        public void EditedModelIsSavedWithItsNewNameAndThumbnail()
        {
            if (Fresh.Enter()) return;
            using (var app = new App())
            {
                app.Login();
                app.Click("TglGroup/Model");
                app.Click(app.Tile("北欧布艺沙发").transform.Find("BtnEdit").gameObject);
                Assert.NotNull(app.View<ModelDetailView>());
                Assert.Equal("北欧布艺沙发", app.Find(Form + "Name/Input").GetComponent<InputField>().text);
                Assert.Equal("家具/沙发/多人沙发", app.TextOf(Form + "Category/Input/Text"));
                Assert.Equal("600", app.Find(Form + "Width/Input").GetComponent<InputField>().text);
                Assert.Equal("木材/原木", app.TextOf(Form + "Material/Input/Text"));
                Assert.Equal(12, ModelDetailControl.Model.Preview.ModelInfo.TrisCount);
                Assert.True(app.Find("Thumbnail/AdjustBtn").GetComponent<Button>().interactable);

                app.Click("ShowHouse");
                // The stored 200 mm stays when the type changes to standing on the floor.
                Select(app, "DistanceType", "0");
                Assert.Equal(0.2f, ModelY(), 3);
                // A file that does not load leaves the stored model the one shown and saved.
                var bad = Path.Combine(app.PrefsDir, "bad.fbx");
                File.WriteAllText(bad, "no model");
                app.PickFile("UpBtn", bad);
                Assert.Equal("加载fbx失败", app.Tip);
                var count = app.Store.Blocks.Count;
                app.Type(Form + "Name/Input", "北欧沙发二代");
                app.Click("Thumbnail/AdjustBtn");
                app.Click("MakeSureBtn");
                app.Click("NexiStepBtn");
                Assert.Equal("是否上传", app.MsgBox);
                app.Click("BtnOk");

                Assert.Null(app.View<ModelDetailView>());
                var block = app.Store.Blocks.Single(b => b.id == "seedb1");
                Assert.Equal("北欧沙发二代", block.name);
                Assert.StartsWith("upload/1/11/1101/", block.icon);
                Assert.True(File.Exists(Path.Combine(app.Store.DataDir, block.icon)));
                Assert.Equal(count, app.Store.Blocks.Count);
                Assert.NotNull(app.Tile("北欧沙发二代"));
            }
        }

        [Fact]
        public void AModelLoadedInTheRoomTakesTheStoredDistanceAndItsOwnSizeLines()
        {
            if (Fresh.Enter()) return;
            var dir = TestFiles.TempDir("zhouse-models-");
            try
            {
                using (var app = new App())
                {
                    app.Login();
                    app.Click("TglGroup/Model");
                    app.Click("BtnNew");
                    app.PickFile("UpBtn", App.DataFile("cube.fbx"));
                    app.Click("MakeSureBtn");
                    app.Click("ShowHouse");
                    app.Click("ShowCube");
                    Select(app, "DistanceType", "1");
                    app.Type(Form + "Distance/Input", "300");

                    // A flat grid 2 m across, loaded next, hangs 300 mm under the 2.8 m ceiling with its box.
                    app.PickFile("UpBtn", Grid(dir, 20));
                    app.Click("MakeSureBtn");
                    Assert.Equal(2.5f, ModelY(), 3);
                    Assert.Equal(2.5f, app.Find("ModelPreview(Clone)/Model/Cube").transform.localPosition.y, 3);
                    Assert.Equal(new[] { "0", "2000", "2000" },
                        app.Find("ModelPreview(Clone)/Line").GetComponentsInChildren<TextMesh>().Select(t => t.text));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>An ASCII FBX of a flat grid of n x n quads (2 n² faces), with a texture file when given.</summary>
        static string Grid(string folder, int n, string texture = null)
        {
            var verts = new StringBuilder();
            for (var z = 0; z <= n; z++)
                for (var x = 0; x <= n; x++)
                    verts.Append(verts.Length == 0 ? "" : ",").Append(x * 10).Append(",0,").Append(z * 10);
            var polys = new StringBuilder();
            for (var z = 0; z < n; z++)
                for (var x = 0; x < n; x++)
                {
                    var a = z * (n + 1) + x;
                    polys.Append(polys.Length == 0 ? "" : ",").Append($"{a},{a + 1},{a + n + 2},{~(a + n + 1)}");
                }
            var tex = texture == null ? "" : $"\tTexture: 4001, \"Texture::Tex\", \"\" {{\n\t\tRelativeFilename: \"{texture}\"\n\t}}\n";
            var link = texture == null ? "" : "\tC: \"OP\",4001,3001, \"DiffuseColor\"\n";
            var path = Path.Combine(folder, "grid" + n + ".fbx");
            File.WriteAllText(path, "; FBX 7.4.0 project file\nObjects:  {\n\tGeometry: 1001, \"Geometry::Grid\", \"Mesh\" {\n" +
                $"\t\tVertices: *0 {{\n\t\t\ta: {verts}\n\t\t}}\n\t\tPolygonVertexIndex: *0 {{\n\t\t\ta: {polys}\n\t\t}}\n\t}}\n" +
                "\tModel: 2001, \"Model::Grid\", \"Mesh\" {\n\t}\n\tMaterial: 3001, \"Material::Wood\", \"\" {\n\t}\n" + tex +
                "}\nConnections:  {\n\tC: \"OO\",2001,0\n\tC: \"OO\",1001,2001\n\tC: \"OO\",3001,2001\n" + link + "}\n");
            return path;
        }

        [Fact]
        public void BadFilesAndMissingPartsAreRefusedAndManyFacesAskForCompression()
        {
            if (Fresh.Enter()) return;
            var dir = TestFiles.TempDir("zhouse-models-");
            Directory.CreateDirectory(Path.Combine(dir, "模型"));
            try
            {
                using (var app = new App())
                {
                    // In public mode the block is stored in the public library.
                    app.Store.GrantRight(App.Phone, App.PublicRight);
                    app.Login();
                    app.Click("TglGroup/Model");
                    app.Click("BtnNew");

                    app.PickFile("UpBtn", "");
                    Assert.Equal("尚未上传模型", app.Tip);
                    var chinese = Path.Combine(dir, "模型", "cube.fbx");
                    File.Copy(App.DataFile("cube.fbx"), chinese);
                    app.PickFile("UpBtn", chinese);
                    Assert.Equal("路径不能有中文", app.Tip);
                    app.PickFile("UpBtn", Path.Combine(dir, "none.fbx"));
                    Assert.Equal("文件不存在", app.Tip);
                    var big = Path.Combine(dir, "big.fbx");
                    using (var f = File.Create(big))
                        f.SetLength(20 * 1024 * 1024 + 1);
                    app.PickFile("UpBtn", big);
                    Assert.Equal("上传文件限制20M以内，请重新选择", app.Tip);
                    var texture = new Texture2D(2049, 4);
                    File.WriteAllBytes(Path.Combine(dir, "wide.png"), texture.EncodeToPNG());
                    app.PickFile("UpBtn", Grid(dir, 2, "wide.png"));
                    Assert.Equal("贴图尺寸不能超过2048", app.Tip);
                    Assert.Null(app.View<AdjustTextureView>());

                    // Tips close 2 s after they open; the fades of the ones above would keep the next step
                    // running until its own tip has gone.
                    app.Wait(2.5f);
                    app.Click("NexiStepBtn");
                    Assert.Equal("请输入名称", app.Tip);
                    app.Type(Form + "Name/Input", "网格");
                    app.Click(Form + "Category/Input");
                    app.Click(app.MenuEntry(Form + "Menu", 0, "0"));
                    app.Click(app.MenuEntry(Form + "Menu", 1, "0"));
                    app.Click(app.MenuEntry(Form + "Menu", 2, "0"));
                    app.Click("NexiStepBtn");
                    Assert.Equal("尚未上传模型", app.Tip);

                    app.PickFile("UpBtn", App.DataFile("cube.fbx"));
                    app.Click("CloseBtn");
                    app.Click("NexiStepBtn");
                    Assert.Equal("尚未设置缩略图", app.Tip);

                    // 33 x 33 quads: 2178 faces, over the 2000 that an upload takes as it is. A file refused
                    // after it leaves it the one to upload.
                    var grid = Grid(dir, 33);
                    app.PickFile("UpBtn", grid);
                    app.Click("MakeSureBtn");
                    app.PickFile("UpBtn", big);
                    app.Click("NexiStepBtn");
                    Assert.NotNull(app.View<CompressView>());
                    Assert.Null(app.MsgBox);
                    Assert.NotNull(app.Find("Group/Surface"));
                    Assert.Null(app.Find("Group/Tiling"));
                    Assert.Equal("2000", app.TextOf("Group/Surface/Content"));
                    app.Click("SureBtn");
                    Assert.NotNull(app.View<BlockUploadView>());
                    var data = ModelDetailControl.Model.CurModelData;
                    Assert.Equal((2178, 512), (data.FaceCount, data.Size));
                    Assert.Equal(2000f * 100 / 2178, data.FacePercent, 3);
                    Assert.Equal("处理模型中...", app.TextOf("UploadState/StateText"));
                    app.Wait(20);
                    app.Click("BtnUpload");
                    Assert.NotNull(app.View<UploadFinishView>());
                    var stored = app.Store.Blocks.Single(b => b.name == "网格");
                    Assert.True(stored.isPublic);
                    Assert.Equal(File.ReadAllBytes(grid), File.ReadAllBytes(Path.Combine(app.Store.DataDir, stored.pcModelUrl)));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
