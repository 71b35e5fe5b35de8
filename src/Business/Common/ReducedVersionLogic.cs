using AbSettings;
using System;

namespace PDFCompressor.Business.Common
{
    /// <summary>
    /// Keeps the use count in the "Uses" entry of G.Sk; a missing entry counts as zero uses.
    /// </summary>
    class ReducedVersionLogic
    {
        /// <summary>
        /// Checks how many uses are left on this personal computer.
        /// </summary>
        /// <param name="maxUses">The maximum uses allowed.</param>
        public static int UsesLeft(int maxUses = 10)
        {
            var usageCountEntry = G.Sk.GetEntry("Uses");

            var usageCount = 0;

            if (usageCountEntry != null)
            {
                usageCount = Convert.ToInt32(usageCountEntry.Value);
            }

            // Can go negative when the stored count exceeds maxUses, e.g. 12 stored with a maxUses
            // of 10 gives -2.
            return maxUses - usageCount;
        }

        /// <summary>
        /// Add a use to the usage counter.
        /// </summary>
        /// <param name="maxUses">The maximum uses allowed.</param>
        public static bool AddUse(int maxUses = 10)
        {
            var usageCountEntry = G.Sk.GetEntry("Uses");

            var usageCount = 0;

            if (usageCountEntry != null)
            {
                usageCount = Convert.ToInt32(usageCountEntry.Value);
            }

            // The counter stops at maxUses, so a stored value never grows past the limit through
            // this method.
            if (usageCount < maxUses)
            {
                G.Sk.SetEntry("Uses", usageCount + 1);

                // The result is inverted: false means a use was recorded, and true means the limit
                // was already reached.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resets all uses.
        /// </summary>
        public static void ResetUses()
        {
            // Writes zero rather than removing the entry, and UsesLeft reads either case as no
            // uses.
            G.Sk.SetEntry("Uses", 0);
        }
    }
}
