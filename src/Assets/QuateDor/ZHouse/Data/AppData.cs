/*
 * Declares AppData, an empty class with no fields or methods.
 */
namespace Assets.QuateDor.ZHouse.Data
{
    public class AppData
    {
    }
}
