/*
 * Drives the title bar view. On open it finds its toggles and account panel, fills in the user's
 * phone number and head image, and requests the unread message count. While its events are
 * registered, it listens to the two pool toggles, which switch the block list between Block and
 * Tiling data. It also listens to model flags for menu visibility, permissions and unread count,
 * and to a timer that refreshes permissions and the unread count every 600 seconds. A permission
 * change shows a confirm box whose action closes every view and returns to login. The company
 * switch list is built the first time the account panel is expanded.
 */
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Manager;
using Assets.QuateDor.ZHouse.View.MessageList;
using Assets.QuateDor.ZHouse.View.MsgBox;
using QuateDor.ZHouse.Unity.Common;
using UnityEngine;
using UnityEngine.UI;
using Assets.QuateDor.ZHouse.View.Login;
using System.Collections.Generic;
namespace Assets.QuateDor.ZHouse.View.Title
{
	public class TitleView : Code.ViewBase
	{
		Transform _tipBg;

		Transform _togGroup;

		Toggle _modelPoolTog;
		Toggle _materailPoolTog;

		Image _headImage;

		GameObject _accout;
		/// <summary>
		/// Set after the company list has been built, so ShowEntList runs at most once per view
		/// instance.
		/// </summary>
		bool _initAccoutList;

		private List<EntData> _entList;

		/// <summary>
		/// Seconds between periodic refreshes; _curTime adds up frame time until it reaches this
		/// value.
		/// </summary>
		readonly float schedule = 600f;
		float _curTime;

		public TitleView():base(ViewLayer.Middle, ViewMode.None)
        {
        }

        protected override void OnOpen()
		{
			_tipBg = GetChildComponent<Transform>(ViewObj, "TipBG");
			_togGroup = GetChildComponent<Transform>(_tipBg.gameObject, "TglGroup");
			_modelPoolTog = GetChildComponent<Toggle>(_togGroup.gameObject, "Model");
			_materailPoolTog = GetChildComponent<Toggle>(_togGroup.gameObject, "Materail");

			// Also assigns _noreadCount, which UpdateNoReadCount writes to.
			SetAccoutInfo();

			InitVersion();
			MessageListControl.Inst.GetNoReadCount();
		}

		void SetAccoutInfo()
		{
			var info = _tipBg.Find("Info").gameObject;
			_accout = info.transform.Find("Accout").gameObject;

			_noreadCount = GetChildComponent<Transform>(info, "MessageBtn/Count");
			_noreadCount.gameObject.SetActive(false);
			GetChildComponent<Text>(info, "Phone").text = AppGlobal.User.phone;

			Image headImg = GetChildComponent<Image>(info, "Head/Image");
			TitleControl.Inst.SetHeadImage(AppGlobal.User.headPortrait, headImg);

			GameObject publicObj = info.transform.Find("Public").gameObject;
			publicObj.SetActive(BlockList.BlockListControl.Model.IsPublic);

			GameObject clickObj = info.transform.Find("Click").gameObject;
			_entList = Login.LoginControl.Model.EntList;

			GameObject btnChange = info.transform.Find("BtnChange").gameObject;
			// The change button and the click handler exist only when there is more than one
			// company; with zero or one company the method returns before wiring the click.
			btnChange.SetActive(_entList.Count > 1);
			if (_entList.Count <= 1)
			{
				return;
			}
			// ShowAccoutInfo acts only when showing, registering the panel with ClickHide before
			// activating it. The list is built the first time the panel becomes visible.
			EventListener.Get<ClickListener>(clickObj).OnClick = (go) =>
			{
				ShowAccoutInfo(!_accout.activeSelf);
				if (_accout.activeSelf == true && _initAccoutList == false)
				{
					_initAccoutList = true;
					ShowEntList();
				}
			};
		}

		void ShowAccoutInfo(bool show)
		{
			if (show)
			{
				ClickHide.Inst.AddHide(_accout);
				_accout.SetActive(true);
			}
		}

		protected override void OnRegistEvent()
		{
			_modelPoolTog.onValueChanged.AddListener(OnModelTogClick);
			_materailPoolTog.onValueChanged.AddListener(OnMaterailTogClick);

			TitleControl.Model.ShowBlockMenu.OnChange += OnShowGroup;
			Timers.Inst.AddUpdate(OnUpdate);

			LoginControl.Model.UploadModelPermission.OnChange += OnUpdatePermission;
			LoginControl.Model.ProductPermission.OnChange += OnUpdateProduct;

			MessageListControl.Model.OnNoreadCountChanged += UpdateNoReadCount;

		}

		protected override void OnRemoveEvent()
		{
			// RemoveAllListeners drops every listener on these toggles, not only those added in
			// OnRegistEvent.
			_modelPoolTog.onValueChanged.RemoveAllListeners();
			_materailPoolTog.onValueChanged.RemoveAllListeners();
			TitleControl.Model.ShowBlockMenu.OnChange -= OnShowGroup;

			Timers.Inst.Remove(OnUpdate);

			LoginControl.Model.UploadModelPermission.OnChange -= OnUpdatePermission;
			LoginControl.Model.ProductPermission.OnChange -= OnUpdateProduct;

			MessageListControl.Model.OnNoreadCountChanged -= UpdateNoReadCount;
		}

		void InitVersion()
		{
			var tx = GetChildComponent<Text>(_tipBg.gameObject, "Version/Version");
			tx.text = "模型管理工具";
		}

		void OnModelTogClick(bool isOn)
		{
			SetToggleColor(_modelPoolTog, isOn);
			if (isOn)
			{
				TitleControl.Inst.OpenBlockView(BlockList.DataType.Block);
			}
		}

		void OnMaterailTogClick(bool isOn)
		{
			SetToggleColor(_materailPoolTog, isOn);
			if (isOn)
			{
				TitleControl.Inst.OpenBlockView(BlockList.DataType.Tiling);
			}
		}

		void SetToggleColor(Toggle tgl, bool isOn)
		{
			var color = isOn ? BlockMenuContent.SelectColor : BlockMenuContent.ModeTextNormalColor;

			GetChildComponent<Text>(tgl.gameObject, "Label").color = color;
		}

		void OnShowGroup(bool show)
		{
			_togGroup.gameObject.SetActive(show);
		}

		void ShowEntList()
		{
			var scroll = GetChildComponent<ScrollRect>(_accout, "Scroll");

			var content = scroll.transform.Find("Viewport/Content").gameObject;
			var item = content.transform.Find("Item").gameObject;

			var maxHeight = 170;
			float height = 0;

			// Skips the current company, and each other company adds a 68-unit row. Height is
			// capped at 170: two rows give 136, while three give 204, which is capped to 170.
			for (var index = 0; index < _entList.Count; index++)
			{
				var data = _entList[index];
				if (LoginControl.Model.EntId == data.id)
				{
					continue;
				}

				// Clones the template item and activates the clone; the template is left as found.
				var go = Object.Instantiate(item);
				go.SetActive(true);
				go.SetParent(content, false);
				SetEntItem(go, data);
				height += 68;
			}
			height = height > maxHeight ? maxHeight : height;
			_accout.SetSizeDeltaY(height);
		}

		void SetEntItem(GameObject obj, EntData data)
		{
			GetChildComponent<Text>(obj, "Text").text = data.companyName;
			var btnSelect = obj.transform.Find("BtnSelect").gameObject;
			btnSelect.SetActive(false);
			// The select button is visible only while this item's toggle is on; clicking it
			// switches to this company through LoginControl.
			EventListener.Get<ClickListener>(btnSelect).OnClick = (go) =>
			{
				LoginControl.Inst.SelectEnt(data);
			};

			ResourceManager.LoadTextureFromUrl(data.headPortrait, (tex) =>
		   {
			   Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			   var img = GetChildComponent<Image>(obj, "Icon");
			   img.sprite = sp;
		   });

			var tog = obj.GetComponent<Toggle>();
			// Clears any listeners already on the clone before adding the one that shows the
			// select button.
			tog.onValueChanged.RemoveAllListeners();
			tog.onValueChanged.AddListener((isOn) =>
			{
				btnSelect.SetActive(isOn);
			});
		}

		void OnUpdate(object ob)
		{
			_curTime += Time.deltaTime;

			// With schedule at 600, this refreshes about every ten minutes of frame time; the
			// timer restarts at zero instead of carrying over the excess.
			if (_curTime >= schedule)
			{
				_curTime = 0;
				LoginControl.Inst.UpdatePermission();
				MessageListControl.Inst.GetNoReadCount();
			}
		}

		void OnUpdatePermission(bool bol)
		{
			var param = new MsgBoxParam("您的VIP权限已到期，请前往APP购买续费后继续使用.", MsgBoxType.Confirm, "确定退出", string.Empty);

			// Confirming closes every view and opens the login view.
			Singleton<ViewManager>.Inst.OpenView<MsgBoxView>().Display(param, () =>
			{
				Singleton<ViewManager>.Inst.CloseAllView();
				Singleton<ViewManager>.Inst.OpenView<LoginView>();

			});
		}

		void OnUpdateProduct(bool bol)
		{
			// True shows a refreshed-permission notice and false shows an expiry notice; in both
			// cases, confirming closes every view and opens login.
			var str = bol ? "您的商品配置权限已刷新，退出重新登录使用。" : "您的商品配置权限已到期，请联系客服进行续费\r\n400-000-0000。";
			var param = new MsgBoxParam(str, MsgBoxType.Confirm, "确定退出", string.Empty, fontSize: 24);

			Singleton<ViewManager>.Inst.OpenView<MsgBoxView>().Display(param, () =>
			{
				Singleton<ViewManager>.Inst.CloseAllView();
				Singleton<ViewManager>.Inst.OpenView<LoginView>();
			});
		}

		protected override void OnClick(GameObject go)
		{
			switch (go.name)
			{
				case "MessageBtn":
					// All messages are marked read first; the count refresh and the opening of the
					// list view happen only in the completion callback.
					MessageListControl.Inst.SetAllRead(()=>{
						MessageListControl.Inst.GetNoReadCount();
						ViewManager.Inst.OpenView<MessageListView>();
					});
					break;
			}
		}

		private Transform _noreadCount;
		void UpdateNoReadCount(int count)
		{
			// Passing true to GetComponentInChildren also finds the Text on an inactive badge. The
			// text is set even when the badge is hidden, which happens for counts of zero or less.
			_noreadCount.GetComponentInChildren<Text>(true).text = count.ToString();
			_noreadCount.gameObject.SetActive(count > 0);
		}
	}
}
