/*
 * Immutable vertex value combining a position, a normal, a color and a float offset. All four
 * fields are assigned only in the constructor and exposed through get-only properties, so no
 * instance can be changed after it is built.
 */
using System.Runtime.CompilerServices;

namespace Vertices
{
    internal struct ColoredVertex
    {
        #region Fields

        private VertexPosition m_position;
        private VertexNormal m_normal;
        private VertexColor m_color;
        /// <summary>
        /// Stored and returned exactly as given; nothing here limits its range.
        /// </summary>
        private float m_offset;

        #endregion

        #region Instantiation

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ColoredVertex(VertexPosition position, VertexNormal normal, VertexColor color, float offset)
        {
            m_position = position;
            m_normal = normal;
            m_color = color;
            m_offset = offset;
        }
        #endregion

        #region Properties
        public VertexPosition Position {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_position; }
        }

        public VertexNormal Normal {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_normal; }
        }

        public VertexColor Color {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_color; }
        }

        public float Offset {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_offset; }
        }
        #endregion
    }
}
