/*
 * Drives the login screen. On show it restores the saved phone, password and remember state, it
 * warns about bad input lengths when editing ends, and it starts a login through LoginControl from
 * the Enter key or the button named BntLogin. When several companies come back, it clones a hidden
 * content template into the scroll view and fills one item per company with its name and a
 * remotely loaded icon. Each item's toggle reveals a select button that calls
 * LoginControl.SelectEnt. Child objects are looked up in OnOpen, so anything using _loginObj or
 * _entUserObj needs OnOpen to have run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.Tip;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Manager;
using QuateDor.ZHouse.Unity.Http;
using Assets.QuateDor.ZHouse.View.Download;
using QuateDor.ZHouse.Unity.Managers;

namespace Assets.QuateDor.ZHouse.View.Login
{
	public class LoginView : ViewBase
	{
		GameObject _loginObj;
		List<EntData> _entList;
		GameObject _entUserObj;
		GameObject _entContent;

	    #region Tools

		/// <summary>
		/// Like the other Tools properties, this looks the component up again on every access.
		/// </summary>
		InputField PhoneNumber { get { return this.GetChildComponent<InputField>(_loginObj, "InputFieldNumber"); } }

		InputField Password { get { return this.GetChildComponent<InputField>(_loginObj, "InputFieldPassword"); } }

		Toggle RemenberPass { get { return this.GetChildComponent<Toggle>(_loginObj, "RemenberPassWord"); } }

		Image TogBg { get { return this.GetChildComponent<Image>(RemenberPass.gameObject, "Background"); } }

		Text VersionText { get { return this.GetChildComponent<Text>(ViewObj, "Content/RawImage/Text"); } }
		ScrollRect _scroll;

	    #endregion

        /// <summary>
        /// 初始化版本
        /// </summary>
        void InitVersion()
	    {
	        string content = "模型管理工具v" + Application.version;
            VersionText.text = content;
        }

	    protected override void OnOpen()
	    {
			// These paths must exist under the view; otherwise Find returns null and reading
			// .gameObject throws.
			_loginObj = ViewObj.transform.Find("Content/Login").gameObject;
			_entUserObj = ViewObj.transform.Find("Content/EntUser").gameObject;
			_scroll = this.GetChildComponent<ScrollRect>(_entUserObj, "Content/Scroll");
			_entContent = _entUserObj.transform.Find("Content/Scroll/Viewport/Content").gameObject;
            InitVersion();
		}

		protected override void OnShow()
		{
			Init();
		}

	    protected override void OnRegistEvent()
	    {
			PhoneNumber.onEndEdit.AddListener(OnNumberEndEdit);
			Password.onEndEdit.AddListener(OnPasswordEndEdit);
			
			RemenberPass.onValueChanged.AddListener(OnRemenberPassChange);

            KeyEventListener.Add(KeyEvent.Enter, LoginClick);
	    }

	    protected override void OnRemoveEvent()
	    {
			PhoneNumber.onEndEdit.RemoveAllListeners();
			Password.onEndEdit.RemoveAllListeners();

            RemenberPass.onValueChanged.RemoveAllListeners();

            KeyEventListener.Remove(KeyEvent.Enter, LoginClick);
	    }



        #region Functon

        void Init()
		{
            //获取保存的登录信息
            string info = PlayerPrefsData.GetModelLoginInfo();
            if (!string.IsNullOrEmpty(info))
            {
                // Splitting into at most 2 parts keeps any '+' inside the password. A value saved
                // without a password, such as "123+", restores an empty password.
                string[] parts = info.Split(new[] { '+' }, 2);
                PhoneNumber.text = parts[0];
                Password.text = parts[1];
            }

		    bool state = PlayerPrefsData.GetRemenberState();
		    RemenberPass.isOn = state;
            // The toggle background is orange when on and white when off; OnRemenberPassChange
            // uses the same two colours.
            TogBg.color = state ? new Color32(243, 107, 27, 255) : new Color32(255, 255, 255, 255);
        }

        /// <summary>
        /// 记住密码状态改变
        /// </summary>
        void OnRemenberPassChange(bool bol)
        {
            LoginControl.Model.RemenberPassWord = bol;
            PlayerPrefsData.SetRemenberState(bol);
            TogBg.color = bol ? new Color32(243, 107, 27, 255) : new Color32(255, 255, 255, 255);

        }
        /// <summary>
        /// 输入手机号改变
        /// </summary>
        private void OnNumberEndEdit(string input)
		{
			// Only 11-character input passes, and an empty field is let through so that clearing
			// it raises no tip. This only warns; LoginClick does not check the length.
			if (input.Length != 11 && input.Length!=0)
			{
				ViewManager.Inst.OpenView<TipView>().InitShow("请输入正确手机号");
			}
		}

		/// <summary>
		/// 输入密码改变
		/// </summary>
		void OnPasswordEndEdit(string input)
		{
            // Warns for 1 to 5 characters; the login itself is not blocked.
            if (input.Length< 6 && input.Length != 0)
            {
				ViewManager.Inst.OpenView<TipView>().InitShow("密码格式错误");
            }
		}

		/// <summary>
		/// 登录按钮点击
		/// </summary>
		protected void LoginClick()
		{

			if (string.IsNullOrEmpty(PhoneNumber.text))
			{
				ViewManager.Inst.OpenView<TipView>().InitShow("请输入手机号");
				return;
			}
			if (string.IsNullOrEmpty(Password.text))
			{
				ViewManager.Inst.OpenView<TipView>().InitShow("请输入密码");
				return;
			}

			// This callback runs only when the account has two or more companies; a single company
			// is selected inside LoginControl.
			LoginControl.Inst.RequestLogin(PhoneNumber.text, Password.text, resut =>
				{
                    _entList = resut;
                    ShowEntList();
				});
		}

        /// <summary>
        /// 选择进入企业账户
        /// </summary>
        private void ShowEntList()
		{
			_entUserObj.SetActive(true);
			// A list shown by an earlier login goes, so the companies are listed once.
			if (_scroll.content != null && _scroll.content.gameObject != _entContent) GameObject.Destroy(_scroll.content.gameObject);

			// _entContent stays an inactive template, and each call works on a fresh copy of it.
			GameObject content = GameObject.Instantiate(_entContent);
			_entContent.SetActive(false);
			content.SetParent(_entContent.transform.parent, false);
			content.SetActive(true);
			_scroll.content = content.GetRectrf();

			// The Item child inside the copy is the per-company template, and each company gets an
			// active clone of it.
			GameObject ItemObj = content.transform.Find("Item").gameObject;

			for (int i = 0; i < _entList.Count; i++)
			{
				
				GameObject item = GameObject.Instantiate(ItemObj);
				item.SetActive(true);
				item.SetParent(content, false);

				SetEntItem(item, _entList[i]);
			}

			GameObject btnClose = _entUserObj.transform.Find("Content/BtnCloseEnt").gameObject;
			// Assigning OnClick replaces any handler from an earlier call, so closing destroys
			// only the latest copy.
			EventListener.Get<ClickListener>(btnClose).OnClick = go =>
			{
				_entUserObj.SetActive(false);
				GameObject.Destroy(content);
			};
		}

		private void SetEntItem(GameObject obj, EntData data)
		{
			Text text = this.GetChildComponent<Text>(obj, "Text");
			Image icon = this.GetChildComponent<Image>(obj, "Icon");
			text.text = data.companyName;

			GameObject btnSelect = obj.transform.Find("BtnSelect").gameObject;
			// The select button stays hidden until the item's toggle is turned on.
			btnSelect.SetActive(false);

			EventListener.Get<ClickListener>(btnSelect).OnClick = go =>
			{
				LoginControl.Inst.SelectEnt(data);
			};

			// The icon is set later, when the texture arrives.
			ResourceManager.LoadTextureFromUrl(data.headPortrait, tex =>
				{
					Sprite itemSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
					icon.sprite = itemSprite;
				});

			Toggle tog = obj.GetComponent<Toggle>();
			//DESC: 修复点击名称，企业账户选择框不消失问题
			tog.onValueChanged.RemoveAllListeners();
			tog.onValueChanged.AddListener(isOn =>
			{
				btnSelect.SetActive(isOn);
			});

			
	    }

	    #region Event

		protected override void OnClick (GameObject go)
		{
			// Clicks are matched by GameObject name, so renaming the button breaks login by click.
			switch (go.name) 
			{
				case "BntLogin":
					LoginClick();
					break;
			}
		}

		protected override void OnClose()
		{
			base.OnClose();


			// _entContent is null if OnOpen never ran.
			if (_entContent == null) return;
			// Searching from the template's parent reaches toggles in both the template and any
			// cloned lists.
			Toggle[] items = _entContent.transform.parent.GetComponentsInChildren<Toggle>();

			foreach (Toggle t in items)
			{
				t.onValueChanged.RemoveAllListeners();
			}

		}

		#endregion

	    #endregion
	}
}
