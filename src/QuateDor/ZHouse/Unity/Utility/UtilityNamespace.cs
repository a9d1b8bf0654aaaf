// BlockServer.cs imports QuateDor.ZHouse.Unity.Utility; a using needs the namespace to exist, and no
// type the callers use has to live in it.
namespace QuateDor.ZHouse.Unity.Utility
{
}
