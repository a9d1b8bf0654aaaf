/*
 * Message box window heights without and with an icon, plus two pairs of confirm and cancel button
 * labels.
 */
namespace Assets.QuateDor.ZHouse.View
{
    public class MsgBoxContent
    {
        public static int WindowHeightNoIcon = 220;
        public static int WindowHeightWithIcon = 260;
        public const string Confirm0 = "确定";
        public const string Confirm1 = "是";
        public const string Cancle0 = "取消";
        public const string Cancle1 = "否";
    }
}
