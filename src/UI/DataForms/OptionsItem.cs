/*
 * Pairs a display string with an action string and its TActionType; the constructor just copies
 * its three arguments.
 */
using System.Windows.Forms;
using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.Status;
using LorsaNo.Controls;

namespace LorsaNo.UI.DataForms
{
	public struct OptionsItem
	{
		public string item;
		public string action;
		public TActionType aType;

		public OptionsItem (string str, string action, TActionType tType)
		{
			aType = tType;

			item = str;
			this.action = action;
		}
	}
}
