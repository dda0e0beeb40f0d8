/*
 * Forces a full garbage collection, then blocks until pending finalizers have run.
 */
using System;

namespace CommonLibrary.Common
{
    public class GCHelper
    {
        /// <summary>
        /// 强制回收内存
        /// </summary>
        public static void CG()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
