/*
 * Turns the lines of a question file into MQItem objects appended to the caller's list. Parse cuts
 * each line at "//", classifies it with ParseLine and fills the current item. An item starts at
 * the first meaningful line after the previous item closed, and is finished once it has both a
 * question and data. A bad line, unknown type or failed ParseData stops the parse with false, and
 * items added before that stay in the list. The itemClosed flag lives on the parser, so it carries
 * over between Parse calls.
 */
using System;
using System.Collections;

namespace LorsaNo
{
	public class MQParser
	{
		ArrayList lines = null;
		bool itemClosed = true;
		public MQParser(ArrayList lines)
		{
			this.lines = lines;
		}
		public bool Parse(ref ArrayList list)
		{
			MQItem currentItem = null;
			foreach(String val in lines)
			{
				String line = val;
				CheckComment(ref line);
				TLineType ltype = TLineType.TUNDEFINED;
				Object data = null;
				if( !ParseLine(line,out ltype,out data))
				{
					return false;
				}
				if( ltype != TLineType.TUNDEFINED && itemClosed)
				{
					currentItem = new MQItem();
					itemClosed =false;
				}
				if( ltype == TLineType.TQEUSTION)
				{
					currentItem.question = (String)data;
				}
				if( ltype == TLineType.TTYPE)
				{
					if( !SetItemType(ref currentItem,(String)data))
					{
						return false;
					}
				}
				if( ltype == TLineType.TDATA)
				{
					currentItem.data = (String)data;
				}
				if(CheckIsItemCompleted(currentItem))
				{
					if(!currentItem.ParseData())
					{
						return false;
					}
					list.Add(currentItem);
					currentItem = null;
				}
			}
			return true;
		}
		private bool SetItemType( ref MQItem item, String data)
		{
			TItemType ttype=TItemType.TUNDEFINED;
			if( data == "CHOICE")
				ttype = TItemType.TCHOICE;
			if( data == "NUM")
				ttype = TItemType.TNUMBER;
            if (data == "DATE")
                ttype = TItemType.TDATE;
            if (data == "TIME")
                ttype = TItemType.TTIME;
			if( data == "SLIDER")
				ttype = TItemType.TSLIDER;
			if( data == "TEXT")
				ttype = TItemType.TTEXT;
			if( ttype == TItemType.TUNDEFINED)
			{
				return false;
			}
			item.type = ttype;
			return true;
		}
		private bool CheckIsItemCompleted( MQItem item)
		{
			if( item == null)
			{
				return false;
			}
			if( item.data == null)
			{
				return false;
			}
			if ( item.question== null)
			{
				return false;
			}
			this.itemClosed = true;
			return true;
		}
		private bool ParseLine(String line,out TLineType ttype,out Object data)
		{
			ttype = TLineType.TUNDEFINED;
			data = null;
			// Blank lines, as a comment alone on its line leaves, are skipped.
			if( line == "{" || line == "}" || line.Trim().Length == 0 )
			{
				return true;
			}
			if( line.IndexOf("MKTQ") == -1)
			{
				return false;
			}
			line = line.Replace("MKTQ","");
			String[] str = line.Split(new char[]{'='});
			if(str.Length != 2)
			{
				return false;
			}
			// "MKTQ1=How old?" leaves "1" on the left, which parses as a number and marks a
			// question; "MKTQ1TYPE=NUM" fails int.Parse and is caught by the TYPE check below.
			try
			{
				int qNumber = int.Parse(str[0]);
				ttype =TLineType.TQEUSTION;
				data =str[1];
			}
			catch(Exception)
			{
			}
			if(str[0].IndexOf("TYPE") >=0)
			{
				ttype = TLineType.TTYPE;
				data = str[1];
			}
			if(str[0].IndexOf("DATA") >=0)
			{
				ttype = TLineType.TDATA;
				data = str[1];
			}
			
			return true;
		}
		private void CheckComment(ref String line)
		{
			int num = line.IndexOf("//");
			if( num >= 0)
			{
				line = line.Substring(0,num);
			}
		}
	}
}
