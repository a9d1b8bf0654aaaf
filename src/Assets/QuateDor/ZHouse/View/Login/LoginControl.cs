/*
 * Runs the login flow. It posts the credentials, saves the account to player prefs, checks the
 * tool version, then reads the company list; a single company is selected at once, while several
 * are handed back to the caller. Selecting a company requests user details and then the permission
 * list, and only a present, non-overdue upload permission lets the user in. Each request opens the
 * loading view with a message and closes it first thing in its callback. LoginModel holds the
 * shared state: the company list, the chosen company id, the permission list and two observable
 * permission flags.
 */
using System;
using UnityEngine;
using Assets.QuateDor.ZHouse.View.Code;
using QuateDor.ZHouse.Unity.Common;
using QuateDor.ZHouse.Unity.Managers;
using QuateDor.ZHouse.Unity.Http;
using Assets.QuateDor.ZHouse.Common;
using System.Collections.Generic;
using Assets.QuateDor.ZHouse.View.Tip;
using Assets.QuateDor.ZHouse.View.Download;
using Assets.QuateDor.ZHouse.View.MsgBox;
using Assets.QuateDor.ZHouse.View.Title;
using Assets.QuateDor.ZHouse.Manager;
using Assets.QuateDor.ZHouse.View.BlockList;

namespace Assets.QuateDor.ZHouse.View.Login
{
	public class LoginModel : ModelBase
	{
	    public bool RemenberPassWord;
		public List<EntData> EntList;
		public string EntId;
        public LimitInfoList LimitInfoList=new LimitInfoList();
		public Attribute<bool> ProductPermission;
		public Attribute<bool> UploadModelPermission;
		/// <summary>
		/// Clears only the company id and list; the list is cleared and dropped only when it
		/// exists. The permission list and the two permission flags keep their values.
		/// </summary>
		public override void Reset ()
		{
			EntId = string.Empty;
			if (EntList == null) return;
			EntList.Clear();
			EntList = null;
		}
	}


    /// <summary>
    /// 登录页面
    /// </summary>
    public class LoginControl : ControlBase<LoginControl, LoginModel> 
    {
		/// <summary>
		/// finish gets the raw response JSON only when the HTTP call succeeds, the response reports
		/// success and the version check yields 1. Every other path shows a tip or an update
		/// prompt, and finish never runs.
		/// </summary>
		private void RequestEntLogin (string phone, string pwd, System.Action<string> finish)
		{
            EntLoginRequest request = new EntLoginRequest
            {
                 account= phone,
                 password=pwd,
            };
			ViewManager.Inst.OpenView<Loading.LoadingView>().InitContent("登录中");
            
			HttpManager.RequestPost(RequestType.Login,  JsonUtility.ToJson(request),
				(httpResponse) => {
                    ViewManager.Inst.CloseView<Loading.LoadingView>();
					if (httpResponse.Code != HttpRequestStates.Success)
					{
                        if (httpResponse.Code == HttpRequestStates.NetError)
                        {
                            ViewManager.Inst.OpenView<TipView>().InitShow("无法连接到网络!");
                            return;
                        }

                        ViewManager.Inst.OpenView<TipView>().InitShow("请求失败!");
						return;
					}


                    Response<string> response = JsonUtility.FromJson<Response<string>>(httpResponse.Data);
					if (!response.success)
					{
						ViewManager.Inst.OpenView<TipView>().InitShow(response.message);
						return;
					}

                    //记住密码后，登录页面显示输入框的值
				    string value = Model.RemenberPassWord ? (phone + "+" + pwd) : (phone + "+");
                    PlayerPrefsData.SetModelLoginInfo(value);
				    // Login goes on only for result 1. When a newer version exists, GetToolVersion
				    // shows the update box and never calls back, so login stops there.
				    GetToolVersion((result) => {
				        if (result == 1)
				        {
				            finish?.Invoke(httpResponse.Data);
				        }
				    });
                });
		}

        /// <summary>
        /// 版本检查
        /// </summary>
        private void GetToolVersion(Action<int> finish)
        {
            ViewManager.Inst.OpenView<Loading.LoadingView>().InitContent("验证版本号");

            HttpManager.RequestGet(RequestType.ToolVersion,
                     (revieve) =>
                     {
                         ViewManager.Inst.CloseView<Loading.LoadingView>();

                         if (revieve.Code == HttpRequestStates.Success)
                         {
                             Response<ToolUpdateResponse> result = JsonUtility.FromJson<Response<ToolUpdateResponse>>(revieve.Data);
                             // This checks the body's numeric code, not its success flag as the
                             // other responses do.
                             if (result.code == 200)
                             {
                                 if (AppUtility.IsNewVersion(result.data.version))
                                 {
                                     ViewManager.Inst.OpenView<MsgBox.MsgBoxView>().Display("已经为您准备好新的版本，请更新后再使用^_^", () =>
                                     {
                                         DownloadControl.Inst.OpenView(result.data);
                                     },"立即更新");
                                     return;
                                 }

                                DownloadControl.Inst.DeleteUpdateFile();
                                 finish?.Invoke(1);
                                 return;
                             }
                         }

                         finish?.Invoke(0);
                     });
        }
        

        /// <summary>
        /// 请求企业用户详情
        /// </summary>
        /// <param name="data"></param>
        /// <param name="finish"></param>
	    public void RequestEntUserDetail(EntData data, Action<string> finish)
	    {
	        // The platform enum name is lowercased to form the source field.
	        string device = AppConfig.Device.ToString().ToLower();

            EntUserRequest request = new EntUserRequest
            {
                userId = data.id,
                companyType = data.companyType,
                source = device,
                ip = Network.player.ipAddress,
                deviceId = SystemInfo.deviceUniqueIdentifier,
                deviceInfo = SystemInfo.deviceModel,
                appVersion = "3.1.2"
            };

            ViewManager.Inst.OpenView<Loading.LoadingView>().InitContent("请求用户数据");

			HttpManager.RequestPost(RequestType.EntUser, JsonUtility.ToJson(request),
				(response) => 
                {
                    ViewManager.Inst.CloseView<Loading.LoadingView>();

					if (response.Code != HttpRequestStates.Success)
					{
					    if (response.Code == HttpRequestStates.NetError)
					    {
					        ViewManager.Inst.OpenView<TipView>().InitShow("无法连接到网络!");
					        return;
					    }

					    ViewManager.Inst.OpenView<TipView>().InitShow("请求失败!");
						return;
					}

				    finish?.Invoke(response.Data);
				});
		}

		/// <summary>
		/// 登录模型
		/// </summary>
		public void RequestLogin (string phone, string pwd, Action<List<EntData>> finish)
		{
			RequestEntLogin(phone, pwd, (json) =>
				{
                    Response<EntLoginResponse> response = JsonUtility.FromJson<Response<EntLoginResponse>>(json);

					// The null-conditional chain treats a missing response, missing data or
					// missing list the same as an empty list.
					if (response?.data?.userEntResponseList == null || response.data.userEntResponseList.Count == 0)
					{
						ViewManager.Inst.OpenView<TipView>().InitShow("未获取到企业信息");
						return;
					}

                    HttpManager.SetPhone(phone);

                    List<EntData> entList = response.data.userEntResponseList;
					Model.EntList = entList;

				    if (entList.Count == 1)
				    {
				        SelectEnt(entList[0]);
				    }
				    else
				    {
				        finish?.Invoke(entList);
				    }


                });
		}

        /// <summary>
        /// 请求单个账户下
        /// </summary>
		public void SelectEnt(EntData data)
		{
		    RequestEntUserDetail(data, (json) =>
		    {
                Response<UserInfo> userData = JsonUtility.FromJson<Response<UserInfo>>(json);

                if (string.IsNullOrEmpty(userData.data.id))
                {
                    return;
                }
                Model.EntId = data.id;
		        RequestLimitInfo(userData.data.id, (limitList) =>
		        {
                    if (limitList != null && limitList.IsHasLimit("/zhouse/model-upload"))
                    {
                        if (limitList.HasOverdue("/zhouse/model-upload"))
                        {
                            var logInfo = new MsgBoxParam(
                                "您的VIP/商家版已过期，可前往APP续费购买后继续使用。若有问题，请联系客服：\r\n400-000-0000",
                                MsgBoxType.Confirm, "我知道了", string.Empty, 18, false);
                            Singleton<ViewManager>.Inst.OpenView<MsgBoxView>().Display(logInfo, null);
                        }
                        else
                        {
                            // Upload is already known not to be overdue here, so
                            // UploadModelPermission becomes true. The product flag depends on its
                            // own key.
                            Model.ProductPermission.Value = !limitList.HasOverdue("/zhouse/model-product-setup");
                            Model.UploadModelPermission.Value = !limitList.HasOverdue("/zhouse/model-upload");
                            //公共模型类
                            ControlBase<BlockListControl, BlockListModel>.Model.IsPublic = limitList.IsHasLimit(
                                "/zhouse/model-public-mng");

                            // User is assigned before the header call because that call reads the
                            // passport and company ids from AppGlobal.User.
                            AppGlobal.User = userData.data;
                            HttpManager.SetHeaderInfo(AppGlobal.UserId, AppGlobal.User.passportId, AppGlobal.User.companyId);

                            // Every open view, the login screen included, is closed before the
                            // title view opens.
                            Singleton<ViewManager>.Inst.CloseAllView();
                            ControlBase<TitleControl, TitleModel>.Inst.OpenView();
                        }
                    }
                    else
                    {
                        MsgBoxParam logInfo = new MsgBoxParam(
                            "您没有权限访问，请前往APP购买VIP开通权限使用。", MsgBoxType.Confirm, "我知道了",
                            string.Empty, false);

                        Singleton<ViewManager>.Inst.OpenView<MsgBoxView>().Display(logInfo, null);
                    }

                });
            });

        }


        /// <summary>
        /// 权限校验列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="onComplete"></param>
        public void RequestLimitInfo(string userId, Action<LimitInfoList> onComplete = null)
	    {
	        if (string.IsNullOrEmpty(userId))
	        {
	            Debug.Log("userid为空");
	            return;
	        }
		    List<HttpGetParams> getParams = new List<HttpGetParams>
		    {
                   new HttpGetParams("userId", userId)
		    };
	        HttpManager.RequestPost(RequestType.LimitQuery, null, (respose) =>
	        {
	            if (respose.Code == HttpRequestStates.Success)
	            {
	                var result = JsonUtility.FromJson<Response<List<LimitInfo>>>(respose.Data);
	                if (result.success)
	                {
                        // The stored list is replaced only on a successful response.
                        Model.LimitInfoList.list = result.data;
                   
	                }
	            }

                // onComplete runs even after a failed request and receives whatever list the model
                // already held.
                onComplete?.Invoke(Model.LimitInfoList);


            }, getParams);
        }

        /// <summary>
        /// Re-reads permissions for the current user and refreshes the two flags and the
        /// public-model flag. Unlike SelectEnt, it shows no expiry box and makes no presence check.
        /// </summary>
        public void UpdatePermission()
        {
            RequestLimitInfo(AppGlobal.UserId, (limitList) =>
            {
                Model.ProductPermission.Value = !limitList.HasOverdue("/zhouse/model-product-setup");
                Model.UploadModelPermission.Value = !limitList.HasOverdue("/zhouse/model-upload");
                //公共模型类
                ControlBase<BlockListControl, BlockListModel>.Model.IsPublic = limitList.IsHasLimit(
                    "/zhouse/model-public-mng");
            });
        }
    }
}
