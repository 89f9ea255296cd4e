/*
 * Shows a vertically scrolling list of Item rows with one selected row. Rows are stacked in a
 * panel that the scroll bar moves up and down. Each row's id is its index in that panel, and
 * selected holds the highlighted index. Up and Down keys or tapping a row change the selection,
 * and UpdateItems then restyles every row and scrolls so the selected row is fully in view.
 */
namespace LorsaNo {
    using System;
    using System.Drawing;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;
    using LorsaNo.Device;
    using LorsaNo.Controls;

    public class ItemList : System.Windows.Forms.Control{
	 	private System.Windows.Forms.VScrollBar sb = new VScrollBar();
	 	private System.Windows.Forms.Panel pn = new Panel();
	 	private ArrayList itemList=new ArrayList();
	 	private System.ComponentModel.IContainer components;
		private int selected=0;
        private ImageList imList=null;

        	public ItemList(ImageList imList) {
            	this.imList=imList;
            		pn.Top=0;
            		pn.Left=0;
            		// These sizes come from the control's size at construction. this_Resize
            		// recomputes them whenever the control is resized.
            		pn.Width=this.Width-sb.Width;
            		pn.Height=this.Height;
            		sb.Height=this.Height;
            		sb.Left=(this.Width-sb.Width);
            		sb.ValueChanged+=new EventHandler(sb_ValueChanged);
            		this.Controls.Add(sb);
            		this.Controls.Add(pn);
		    	this.Resize+=new EventHandler(this_Resize);
	 	    	pn.Resize+=new EventHandler(ItemList_Resize);
	    		InitializeComponent();
	    		this.KeyPress+=new KeyPressEventHandler(ItemList_KeyPress);
		    	this.KeyDown+=new KeyEventHandler(ItemList_KeyDown);
           		this.LostFocus+=new EventHandler(ItemList_LostFocus);
        	}
		
		private void this_Resize(object sender, EventArgs e){
            		pn.Width=this.Width-sb.Width;
            		pn.Height=this.Height;
            		sb.Left=pn.Width;
            		sb.Height=this.Height;
		}
		
		private void ItemList_KeyDown(object sender, KeyEventArgs e){
		   	// Key values 38 and 40 are Up and Down. Selection wraps at both ends. With no rows, Up
		   	// leaves selected at 0.
		   	switch (e.KeyValue){
                case 38:
                    //up
                    selected--;
                    if (selected<0){
                        selected=Math.Max(pn.Controls.Count-1, 0);
                    }
                    UpdateItems();
                    break;
                case 40:
                    //down
                    selected++;
                    if (selected>(pn.Controls.Count-1)){
                        selected=0;                       
                    }
                    UpdateItems();
                    break;
                case 39:
                    break;
            }
            return;
		}

       	private void ItemList_LostFocus(object sender, EventArgs e){
           	
       	}
       	
       	private void ItemList_KeyPress(object sender, KeyPressEventArgs e){
           	
       	}

	     	private void sb_ValueChanged(object sender, EventArgs e){
            		// The panel moves up by the scroll value: a value of 40 shows the rows from y
            		// 40 onward.
            		pn.Top=-sb.Value;
	     	}
	     	
	     	private void ItemList_Resize(object sender, EventArgs e){
            		foreach(Control c in pn.Controls){
                		c.Width=pn.Width;
            		}
	     	}

        	/// <summary>
        	/// Clean up any resources being used.
        	/// </summary>
        	protected override void Dispose( bool disposing ) {
	    		if( disposing ){
				if(components != null){
					components.Dispose();
				}
	    		}
	    		base.Dispose( disposing );
        	}

        	#region Windows Form Designer generated code
        	/// <summary>
        	/// Required method for Designer support - do not modify
        	/// the contents of this method with the code editor.
        	/// </summary>
        	private void InitializeComponent(){
			this.components = new System.ComponentModel.Container();
        	}
        	#endregion
        	protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe){
	    		base.OnPaint(pe);
        	}
        	
        	/// <summary>
        	/// Disposes each Item held in itemList. CleanItems is what removes rows from the panel.
        	/// </summary>
        	public void Clean(){
            		if (this.itemList==null){
                		return;
            		}
            		foreach(Item item in itemList){
                		item.Dispose();
            		}
        	}

		private void NewItem(Control item){
			if (pn.Controls.Count>0){
				// A new row goes directly below the last row in the panel; the first row keeps top
				// 0.
				item.Top=pn.Controls[pn.Controls.Count-1].Top+pn.Controls[pn.Controls.Count-1].Height;
			}
            		((Item)item).id=pn.Controls.Count;
			pn.Controls.Add(item);
            		item.MouseDown+=new MouseEventHandler(item_MouseDown);
			// Scroll range is the bottom of the last row minus the visible height. For example,
			// five 48-pixel rows in a 200-pixel list give 40. It stays 0 when all rows fit.
			sb.Maximum=Math.Max(item.Top+item.Height-this.Height, 0);
		}

        private void item_MouseDown(object sender, MouseEventArgs e)
        {
            // A row's id equals its panel index, so tapping a row makes it the selected row.
            int id=((Item)sender).id;
            selected=id;
            this.UpdateItems();
        }

		public int GetSelectedItemIndex(){
            return selected;
		}
		
		/// <summary>
		/// imageIndex must be a valid index into the image list. After each add, the row at
		/// selected is marked active, so after CleanItems the first row added shows as selected.
		/// </summary>
		public void AddNewItem(String label, String time, int imageIndex){
			Item item=new Item();
			FixLength(ref label, item.getLabelWidth());
			item.SetLabelText(label);
			item.SetDateText(time);
			Image bmp=imList.Images[imageIndex];
			item.SetIcon(bmp);
			NewItem(item);
            
            ((Item)pn.Controls[selected]).SetActive(true);
		}
		
		/// <summary>
		/// Measures with the bold 9-point font that active rows use. When the text is too wide,
		/// characters are removed from the end until the text plus "..." fits, and then "..." is
		/// appended. An empty remainder gives just "...".
		/// </summary>
		private void FixLength(ref String str, int width){
            Graphics g=this.CreateGraphics();
			int len=(int)g.MeasureString(str, new Font( "Tahoma", 9, FontStyle.Bold )).Width;
			if (len<=width){
				return;
			}
			while(len>width && str.Length>0){
				str=str.Remove(str.Length-1, 1);
				len=(int)g.MeasureString(str+"...", new Font( "Tahoma", 9, FontStyle.Bold )).Width;
			}
			str=str+"...";
		}
		
		public void CleanItems(){
            this.selected=0;
			pn.Controls.Clear();
		}

		/// <summary>
		/// Adds up the row heights into the panel height, styles the selected row as active and the
		/// others as inactive, and scrolls only when needed.
		/// </summary>
		public void UpdateItems(){
            int j=0;
            int height=0;
            int yfirst=0;
			foreach(Control item in pn.Controls){
                height+=item.Height;
                if (j==selected){
                    ((Item)item).SetActive(true);
                    int ydif=item.Top+item.Height+pn.Top;
                    yfirst=item.Top+pn.Top;
                    // Scrolls down when the selected row's bottom is below the view. For example,
                    // Height 200, row top 192, row height 48 and panel top 0 give panel top -40
                    // and scroll value 40. Scrolls up when the row's top is above the view, lining
                    // the row up with the top.
                    if (ydif>this.Height){
                        pn.Top=(this.Height)-(item.Top+item.Height);
                        sb.Value=-pn.Top;
                    }
                    if (yfirst<0){
                        pn.Top=-item.Top;
                        sb.Value=-pn.Top;
                    }
                }else{
                    ((Item)item).SetActive(false);
                }
                j++;
			}
            this.pn.Height=height;
        }
    }
}
