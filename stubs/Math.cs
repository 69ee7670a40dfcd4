// A stand-in for the game's scripting API: its vector type.
using System;

namespace GTA.Math
{
    public struct Vector3
    {
        private static Random AroundRandom = new Random();

        public float X;
        public float Y;
        public float Z;

        public Vector3(float X, float Y, float Z)
        {
            this.X = X;
            this.Y = Y;
            this.Z = Z;
        }

        public float DistanceTo(Vector3 Other)
        {
            return (float)System.Math.Sqrt((X - Other.X) * (X - Other.X) + (Y - Other.Y) * (Y - Other.Y) + (Z - Other.Z) * (Z - Other.Z));
        }

        /// <summary>
        /// A random point at the given distance on the ground plane.
        /// </summary>
        public Vector3 Around(float Distance)
        {
            double Angle = AroundRandom.NextDouble() * 2 * System.Math.PI;
            return new Vector3(X + Distance * (float)System.Math.Cos(Angle), Y + Distance * (float)System.Math.Sin(Angle), Z);
        }
    }
}
