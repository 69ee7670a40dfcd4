// A stand-in for the game's scripting API: the native calls that src/ makes.
using System.Linq;
using GTA.Math;

namespace GTA.Native
{
    public enum Hash { GET_NAME_OF_ZONE }

    public static class Function
    {
        /// <summary>
        /// GET_NAME_OF_ZONE (x, y, z) answers the name of the zone box that holds the point, and
        /// OCEANA, the sea, outside every box.
        /// </summary>
        public static T Call<T>(Hash Native, params object[] Arguments)
        {
            Vector3 Point = new Vector3((float)Arguments[0], (float)Arguments[1], (float)Arguments[2]);
            Zone Found = World.Zones.FirstOrDefault(Z => Z.Contains(Point));
            return (T)(object)(Found == null ? "OCEANA" : Found.Name);
        }
    }
}
