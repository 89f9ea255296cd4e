/*
 * Holds one parsed question, its kind and raw data; ParseData splits a choice question's data into
 * its options.
 */
using System;

namespace LorsaNo
{
	public class MQItem
	{
		public int id = 0;
		public String question = null;
		public TItemType type = TItemType.TUNDEFINED;
		public String data = null;
		public String[] dataOptions = null;
		public int activeOption = 0;
		public MQItem()
		{
		}
		public bool ParseData()
		{
			if( type == TItemType.TCHOICE)
			{
				if(data == null)
				{
					return false;
				}
				// Data "Yes|No" gives the two options "Yes" and "No".
				this.dataOptions = this.data.Split(new char[]{'|'});
				if( dataOptions.Length == 0)
				{
					return false;
				}
			}
			return true;
		}
	}
}
