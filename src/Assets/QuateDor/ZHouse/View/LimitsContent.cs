/*
 * Permission constants: three relative route paths for model upload, product setup and public
 * management, and the tip texts shown when VIP or product rights are missing, expired or
 * refreshed.
 */
namespace Assets.QuateDor.ZHouse.View
{
    public class LimitsContent
    {
        public const string UploadModelUrl = "/zhouse/model-upload";
        public const string ProductSetUpUrl = "/zhouse/model-product-setup";
        public const string PublicUrl = "/zhouse/model-public-mng";
        /// <summary>
        /// The embedded \r\n puts the contact line of each tip on its own line.
        /// </summary>
        public const string VipOverdueTip = "您的VIP/商家版已过期，可前往APP续费购买后继续使用。若有问题，请联系客服：\r\n4000-000-000";
        public const string NoaccessTip = "您没有权限访问，请前往APP购买VIP开通权限使用。";
        public const string NoProductTip = "您无权编辑商品信息，可联系客服开通\r\n4000-000-000";
        public const string ProductOverdueTip = "您的商品编辑权限已失效，可联系客服开通\r\n4000-000-000";
        public const string VipOverdueTip1 = "您的VIP权限已到期，请前往APP购买续费后继续使用.";
        public const string ProductOverdueTip1 = "您的商品配置权限已到期，请联系客服进行续费\r\n4000-000-000。";
        public const string ProductRenewTip = "您的商品配置权限已刷新，退出重新登录使用。";
    }
}
