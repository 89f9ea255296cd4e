/*
 * Keeps a newest-first list of HistoryItem records and saves it to a plain text file under
 * appPath. LoadHistory rebuilds the list from that file, while NewItem and UpdateTop change the
 * list and then rewrite the whole file through SaveHistory. The file has the version string on its
 * first line, then eight lines per item, so the write order in SaveHistory and the read order in
 * LoadHistory must stay identical.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.Status;
using LorsaNo.Controls;
using Microsoft.WindowsCE.Forms;
using LorsaNo;


namespace LorsaNo.UI.DataForms
{
	/// <summary>
	/// One history entry; being a struct, changes made to a parameter copy inside HistoryEngine
	/// never reach the caller's own value.
	/// </summary>
	public struct HistoryItem
	{
		public int type;
		public int flag;
		public string value;
		public string name;
		public string data;
		public int actionType;
		public string providerID;
        public string timestamp;

		public HistoryItem (int type, int flag, string value, string name,
			string data, int actionType, string providerID, string timestamp)
		{
			this.type = type;
			this.flag = flag;
			this.value = value;
			this.name = name;
			this.data = data;
			this.actionType = actionType;
			this.providerID = providerID;
            this.timestamp = timestamp;
		}
	}


	public class HistoryEngine
	{
		public string version = "";
		public string appPath = "";
		public string dataFile = "history.dat";

		/// <summary>
		/// Holds boxed HistoryItem values, with index 0 as the most recent entry.
		/// </summary>
		public ArrayList itemList = new ArrayList();

		public HistoryEngine (string appPath, string ver)
		{
			this.appPath = appPath;
			version = ver;
		}

		public HistoryEngine (string appPath, string ver, string dataFile)
		{
			this.appPath = appPath;
			version = ver;
			this.dataFile = dataFile;
		}

		/// <summary>
		/// Replaces the top entry with hI but carries over the old top's providerID, flag and data,
		/// and also its name when that name is non-empty and differs from its value; callers need
		/// at least one item in the list, as RemoveAt(0) runs either way.
		/// </summary>
		public bool UpdateTop(HistoryItem hI)
		{
			string name = "";
			string value = "";
			string data = "";
			int flag = 0;
			string pid = "";
		
			if (itemList != null && itemList.Count > 0)
			{
				HistoryItem aI = (HistoryItem) itemList[0];
				name = aI.name;
				flag = aI.flag;
				value = aI.value;
				data = aI.data;
				pid = aI.providerID;
			}			

			itemList.RemoveAt(0);
			
			if (name.Length > 0 && name != value)
			{
				hI.name = name;
			}

			hI.providerID = pid;
			hI.flag = flag;
			hI.data = data;
			
			itemList.Insert(0, hI);
			return SaveHistory();
		}

		public bool NewItem(HistoryItem hI)
		{
			// The tenth entry is dropped before the duplicate search, so a match below also
			// shrinks the list: ten items with a matching data value go 10, 9, 8, then 9 after the
			// insert.
			if (itemList.Count == 10)
			{
				itemList.RemoveAt(9);
			}

            int i = 0;
            foreach (HistoryItem auxhI in itemList)
            {
                if (itemList.Count > 0 && auxhI.data == hI.data)
                {
                    hI.name = auxhI.name;
                    hI.type = auxhI.type;
                    // Removing from the list inside foreach works here only because the loop
                    // breaks right after.
                    itemList.RemoveAt(i);
                    break;
                }
                ++i;
            }
			
			itemList.Insert(0, hI);
			return SaveHistory();
		}

		public int LoadHistory()
		{
			StreamReader sr;
			HistoryItem hI;

			int hCount = 0;
			itemList.Clear();

			try
			{
				sr = new StreamReader(appPath + dataFile);
				// Skips the version line without checking it.
				sr.ReadLine();
			}
			catch(Exception e)
			{
				return 0;
			}

			try
			{
				string line, value, name, data;
				int type, flag, action;
				string providerID;
                string timestamp;

				while ((line = sr.ReadLine()) != null)
				{
					type = Int32.Parse(line);
					flag = Int32.Parse(sr.ReadLine());
					value = sr.ReadLine();
					name = sr.ReadLine();
					data = sr.ReadLine();
					action = Int32.Parse(sr.ReadLine());
					providerID = sr.ReadLine();
                    timestamp = sr.ReadLine();

					hI = new HistoryItem(type, flag, value, name, data, action,
						providerID, timestamp);
					hCount++;

					itemList.Add(hI);
				}
			}
			catch (Exception ex)
			{
				sr.Close();
				if (File.Exists(appPath + dataFile))
				{
					try { File.Delete(appPath + dataFile); } catch (Exception) { }
				}
			}

			sr.Close();
			return hCount;
		}

		public bool SaveHistory()
		{
			StreamWriter sw;

			try
			{
				// Overwrites rather than appends; appPath is joined by plain concatenation, so it
				// must end with a path separator.
				sw = new StreamWriter(appPath + dataFile, false);

				sw.WriteLine(version);

				foreach (HistoryItem hI in itemList)
				{
					sw.WriteLine("" + hI.type);
					sw.WriteLine("" + hI.flag);
					sw.WriteLine(hI.value);
					sw.WriteLine(hI.name);
					sw.WriteLine(hI.data);
					sw.WriteLine("" + hI.actionType);
					sw.WriteLine(hI.providerID);
					sw.WriteLine(hI.timestamp);
				}

				sw.Close();
				return true;
			}
			catch (Exception e)
			{
				return false;
			}
		}
	}
}
