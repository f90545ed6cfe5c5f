/*
 * Holds an RGBA color as four floats and provides exact equality and scalar scaling. Equality
 * compares all four components with float ==, and Equals(object) and IEquatable.Equals both go
 * through that operator. The hash XORs the raw bit patterns of the four floats. Multiplying by a
 * scalar clamps red, green and blue to 0..1 and keeps alpha unchanged.
 */
using System;

namespace TellaLor.Math
{
    public struct Color : IEquatable<Color>
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float rVal, float gVal, float bVal, float aVal)
        {
            r = rVal; 
            g = gVal; 
            b = bVal; 
            a = aVal;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Checks the runtime type first so the unboxing cast below cannot fail on another
            // boxed type.
            if (GetType() != obj.GetType())
            {
                return false;
            }
            return (this == (Color)obj);
        }

        public override int GetHashCode()
        {
            // Reinterprets each float's bits as an int rather than converting its value, so 0.5f
            // contributes its IEEE bit pattern.
            int result1 = BitConverter.ToInt32(BitConverter.GetBytes(r), 0);
            int result2 = BitConverter.ToInt32(BitConverter.GetBytes(g), 0);
            int result3 = BitConverter.ToInt32(BitConverter.GetBytes(b), 0);
            int result4 = BitConverter.ToInt32(BitConverter.GetBytes(a), 0);

            return result1 ^ result2 ^ result3 ^ result4;
        }

        public override string ToString()
        {
            return "R:" + r + ", G:" + g + ", B:" + b + ", A:" + a;
        }

        /// <summary>
        /// Limits a value to 0..1. NaN fails both comparisons and is returned unchanged.
        /// </summary>
        private static float Clamp(float val)
        {
            if (val < 0.0f) return 0.0f;
            if (val > 1.0f) return 1.0f;
            return val;
        }
        
        public static bool operator ==(Color lhs, Color rhs)
        {
            return ((lhs.r == rhs.r) && (lhs.g == rhs.g) && (lhs.b == rhs.b) && (lhs.a == rhs.a));
        }
        
        public static bool operator !=(Color lhs, Color rhs)
        {
            return !((lhs.r == rhs.r) && (lhs.g == rhs.g) && (lhs.b == rhs.b) && (lhs.a == rhs.a));
        }

        /// <summary>
        /// Example: (0.5, 0.8, 0.1, 0.7) * 2 gives (1, 1, 0.2, 0.7). Red and green are clamped from
        /// 1.0 and 1.6, blue is within range, and alpha is copied without scaling.
        /// </summary>
        public static Color operator *(Color lhs, float rhs)
        {
            return new Color(Clamp(lhs.r * rhs), Clamp(lhs.g * rhs), Clamp(lhs.b * rhs), lhs.a);
        }

        #region IEquatable class

        public bool Equals(Color other)
        {
            return this == other;
        }

        #endregion
    }
}
