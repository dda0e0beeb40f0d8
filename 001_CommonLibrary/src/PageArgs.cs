/*
 * Event data that Pager fills with the page number and page size in effect after a change. Pager
 * then raises it through its PageChange event.
 */
#region namespace

using System;

#endregion

namespace CommonLibrary
{
	[Serializable]
	public class PageArgs
		: EventArgs
	{
		#region Data members

		private int _newCurPage;
		private int _newPagerSize;
		#endregion

		#region Constructors

		public PageArgs()
		{
		}

		#endregion

		#region Properties


		public int NewCurPage
		{
			get { return _newCurPage; }
			set { _newCurPage = value; }
		}
		public int NewPagerSize
		{
			get { return _newPagerSize; }
			set { _newPagerSize = value; }
		}
		#endregion

	}
}
