/*
 * Event data for PostStar's PostScore event, carrying the posted star score.
 */
#region namespace

using System;

#endregion

namespace CommonLibrary
{
    public class StarEventArgs
        : EventArgs
    {
        public Int32 Score { get; set; }
    }
}
