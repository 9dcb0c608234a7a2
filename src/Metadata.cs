/*
 * Holds a mutable title and caption pair, each read and written through a property that stores the
 * given value as is, so null and empty strings pass through unchanged.
 */
using System.Runtime.CompilerServices;
using System;


namespace Metadata
{
    internal class DescribedItem
    {
        #region Fields
        private String m_title;
        private String m_caption;
        #endregion

        #region Constructors
        /// <summary>
        /// NoInlining keeps this constructor and every accessor below as separate JIT-compiled
        /// calls instead of letting them be folded into their callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DescribedItem()
        {
        }
        #endregion

        #region Properties
        public String Title {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_title; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_title = value; }
        }

        public String Caption {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_caption; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_caption = value; }
        }
        #endregion
    }
}
