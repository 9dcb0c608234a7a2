/*
 * Holds a count, a ratio and a weight that are fixed at construction and exposed only through
 * getters.
 */
namespace Samples
{
    internal class SampleSettings
    {
        /// <summary>
        /// One shared instance for every caller. The field is not readonly, so assigning it
        /// replaces the default for all code that reads it afterwards.
        /// </summary>
        internal static SampleSettings Default = new SampleSettings(4, 7f, 1f);

        private int count;
        private float ratio;
        private float weight;

        public SampleSettings(
            int count,
            float ratio,
            float weight)
        {
            this.count = count;
            this.ratio = ratio;
            this.weight = weight;
        }

        public int Count
        {
            get
            {
                return this.count;
            }
        }

        public float Ratio
        {
            get
            {
                return this.ratio;
            }
        }

        public float Weight
        {
            get
            {
                return this.weight;
            }
        }
    }
}
