/*
 * Holds an immutable pair of floats with value equality. Both Equals and the operators go through
 * IsEqualTo, and the hash combines the two components.
 */
namespace Vectors
{
    internal struct Vector2F
    {
        private float x;
        private float y;

        internal Vector2F(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float X
        {
            get
            {
                return this.x;
            }
        }

        public float Y
        {
            get
            {
                return this.y;
            }
        }

        public override string ToString()
        {
            // The doubled braces print literal braces. For example, X 1 and Y 2 produce "{Width=1,
            // Height=2}".
            return string.Format(
                "{{Width={0}, Height={1}}}",
                this.X, this.Y);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector2F && this.IsEqualTo((Vector2F)obj);
        }

        public bool IsEqualTo(Vector2F other)
        {
            // This uses float ==, so a vector with a NaN component is never equal to itself, while
            // 0 and -0 compare as equal.
            return this.y == other.y && this.x == other.x;
        }

        public override int GetHashCode()
        {
            int hash = 0;
            hash += 1000000007 * this.x.GetHashCode();
            hash += 1000000009 * this.y.GetHashCode();
            return hash;
        }

        public static bool operator ==(Vector2F left, Vector2F right)
        {
            return left.IsEqualTo(right);
        }

        public static bool operator !=(Vector2F left, Vector2F right)
        {
            return !(left == right);
        }
    }
}
