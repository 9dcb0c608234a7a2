/*
 * Holds an immutable rectangle with integer position and size. It can be built either from
 * position and size or from its four edges. Right and Bottom are derived from the stored size, and
 * equality compares all four stored values.
 */
using System;

namespace Geometry
{
    /// <summary>
    /// Represents a rectangle with integer coordinates and
    /// provided accessors to the rectangle's edges.
    /// </summary>
    internal struct IntRectangle : IEquatable<IntRectangle>
    {
        /// <summary>
        /// Left at its default value, so every field is zero.
        /// </summary>
        public static readonly IntRectangle Empty;

        private int x;
        private int y;
        private int width;
        private int height;

        public IntRectangle(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public static IntRectangle FromEdges(int left, int top, int right, int bottom)
        {
            // The size is derived as a difference of edges. For example, left 2 and right 5 give a
            // width of 3, and Right then returns 2 + 3 = 5 again. No check is made that right is
            // at least left.
            return new IntRectangle(left, top, right - left, bottom - top);
        }

        public int X
        {
            get
            {
                return this.x;
            }
        }

        public int Y
        {
            get
            {
                return this.y;
            }
        }

        public int Right
        {
            get
            {
                return this.x + this.width;
            }
        }

        public int Bottom
        {
            get
            {
                return this.y + this.height;
            }
        }

        public int Width
        {
            get
            {
                return this.width;
            }
        }

        public int Height
        {
            get
            {
                return this.height;
            }
        }

        public override bool Equals(object obj)
        {
            return obj is IntRectangle && this.Equals((IntRectangle)obj);
        }

        public bool Equals(IntRectangle other)
        {
            return this.x == other.x && this.y == other.y &&
                this.width == other.width && this.height == other.height;
        }

        public override int GetHashCode()
        {
            // Each field is scaled by a different large constant before the values are summed, so
            // swapping values between fields usually changes the hash.
            int hash = 0;
            hash += 1000000007 * this.x.GetHashCode();
            hash += 1000000009 * this.y.GetHashCode();
            hash += 1000000021 * this.width.GetHashCode();
            hash += 1000000033 * this.height.GetHashCode();
            return hash;
        }

        /// <summary>
        /// The equality operators defer to the typed Equals, so they agree with it field for field.
        /// </summary>
        public static bool operator ==(IntRectangle left, IntRectangle right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(IntRectangle left, IntRectangle right)
        {
            return !(left == right);
        }
    }
}
