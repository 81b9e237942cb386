/*
 * Builds a collapsible side bar in which groups are stacked as header strips and only the active
 * group's items are shown, as picture tiles in a shared scrolling panel. AddGroup wires each
 * header label back to its group, docks the first group at the top and shows its items, and docks
 * later groups at the bottom. Clicking a header sets ActiveGroup, which redocks every group around
 * the chosen index and calls ShowItems to rebuild the tiles. Mouse enter and leave toggle each
 * item's Hot flag, and the paint handler reads that flag to draw a framed highlight.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;
using System.IO;
namespace SOLRAVIK.Controls
{
    public partial class SideBar : UserControl
    {
        /// <summary>
        /// Groups in AddGroup order; ActiveGroup stores an index into this list, and the header
        /// click looks it up here.
        /// </summary>
        List<SideBarGroup> groups = new List<SideBarGroup>();
        /// <summary>
        /// -1 means no group has been added yet, which AddGroup uses to treat the first group
        /// specially.
        /// </summary>
        int activeGroup = -1;

        
        public SideBar()
        {
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            InitializeComponent();
        }

        public void AddGroup(SideBarGroup group)
        {
           

            group.Click += new EventHandler(GroupPanel_Click);
            group.Cursor = Cursors.Hand;
            
            group.BorderStyle = BorderStyle.FixedSingle;
            Label lblHeader = new Label();
            lblHeader.Click += new EventHandler(GroupPanel_Click);
            lblHeader.Text = group.Header;
            lblHeader.Dock = DockStyle.Fill;
            // The Tag links the label back to its group so GroupPanel_Click can find the group's
            // index.
            lblHeader.Tag = group;
            group.Controls.Add(lblHeader);
            

            // Only the 25-pixel header strip of a group is shown; its items never appear inside
            // it.
            group.Height = 25;


            // The first group goes to the top and fills the items panel at once; later groups sit
            // below the items panel.
            if (activeGroup < 0)
            {
                group.Dock = DockStyle.Top;
                ShowItems(group.Items);
               
            }
            else
            {
                group.Dock = DockStyle.Bottom;
            }
            this.Controls.Add(group);

           


            // The first group will be at index 0 once it is appended below.
            if (activeGroup < 0)
            {
                activeGroup = 0;
            }

            groups.Add(group);
        }

        void GroupPanel_Click(object sender, EventArgs e)
        {
            this.ActiveGroup = groups.IndexOf((sender as Label).Tag as SideBarGroup);
        }

        public int ActiveGroup
        {
            get { return this.activeGroup; }
            set
            {
                // Choosing the group that is already active does nothing, so its tiles are not
                // rebuilt.
                if (activeGroup != value)
                {
                    int d = 0;
                    this.activeGroup = value;
                    // Walking from last to first, groups after the active one dock at the bottom
                    // and groups up to it dock at the top, so with 4 groups and active 1, groups 2
                    // and 3 go below and 0 and 1 above; g=0 is sent back last and ends rearmost.
                    for (int g = groups.Count - 1; g >= 0; g--)
                    {
                        if (g > activeGroup)
                        {
                            groups[g].Dock = DockStyle.Bottom;
                            groups[g].BringToFront();
                        }
                        else
                        {
                            groups[g].Dock = DockStyle.Top;
                             d++;
                             groups[g].Top = d * 30;
                             groups[g].SendToBack();
                        }
                       
                    }

                    // The value must lie in 0..Count-1, or this indexing throws.
                    ShowItems(groups[activeGroup].Items);

                    // Bringing the fill-docked panel to the front makes it take the space left
                    // between the top and bottom groups.
                    this.pnlItems.BringToFront();

                   
                }
            }
        }

        void ShowItems(List<SideBarItem> items)
        {
            // Kept aside so the disposal loop spares the scroll button.
            Button btnScrollDown = this.btnScrollDown;

            // The tiles of the group shown before are released, with their tooltips.
            for (int i = this.pnlItems.Controls.Count - 1; i >= 0; i--)
            {
                Control oldItem = this.pnlItems.Controls[i];
                if (oldItem != btnScrollDown)
                {
                    this.ToolTipManager.SetToolTip(oldItem, null);
                    oldItem.Dispose();
                }
            }

            // This also detaches the scroll button, which is re-added after the new tiles.
            this.pnlItems.Controls.Clear();

            foreach(SideBarItem item in items )
            {
                PictureBox itemHeader = new PictureBox();
                itemHeader.Height = 40;
                itemHeader.Dock = DockStyle.Top;
                // An ImageList index wins over a path; a path is used only if the file exists, and
                // with neither the tile has no image and no highlight.
                if (item.ImageIndex >= 0 && this.imageList != null)
                {
                    itemHeader.Image = imageList.Images[item.ImageIndex];
                }
                else if (item.ImagePath != String.Empty && File.Exists(item.ImagePath))
                {
                    itemHeader.ImageLocation = item.ImagePath;
                }
                itemHeader.SizeMode = PictureBoxSizeMode.CenterImage;
                // The tile's Tag carries its item for the mouse and paint handlers.
                itemHeader.Tag = item;
                itemHeader.MouseEnter += new EventHandler(ItemButton_MouseEnter);
                itemHeader.MouseLeave += new EventHandler(ItemButton_MouseLeave);
                itemHeader.Paint += new PaintEventHandler(ItemButton_Paint);

                this.pnlItems.Controls.Add(itemHeader);
                
                this.ToolTipManager.SetToolTip(itemHeader, item.Text);
            }

            this.pnlItems.Controls.Add(btnScrollDown);

        }

        void ItemButton_MouseLeave(object sender, EventArgs e)
        {
            PictureBox btnItem = sender as PictureBox;
            SideBarItem item = (SideBarItem)btnItem.Tag;
            // Invalidate repaints the tile so the highlight disappears.
            item.Hot = false;
            btnItem.Invalidate();
                
        }

        

        void ItemButton_MouseEnter(object sender, EventArgs e)
        {
            PictureBox btnItem = sender as PictureBox;
            SideBarItem item = (SideBarItem)btnItem.Tag;
            item.Hot = true;
            btnItem.Invalidate();
        }

        void ItemButton_Paint(object sender, PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            PictureBox btnItem = sender as PictureBox;
            SideBarItem item = (SideBarItem)btnItem.Tag;
            // Example with a 200x40 tile and a 32x32 image: w=100, h=16, so the outline is 36x36
            // at (82,2), the white fill is 35x35 at (83,3), and the image is drawn at (84,4),
            // framed by 2 pixels.
            if (item.Hot && btnItem.Image != null)
            {
                int w = btnItem.Width / 2;
                int h = btnItem.Image.Width / 2;
                int x = w - h - 2;
                int oh = btnItem.Image.Height + 4;
                int oy = btnItem.Height / 2 - btnItem.Image.Height / 2 - 2;
                int ow = btnItem.Image.Width + 4;

                Rectangle outlineRect = new Rectangle(x, oy, ow, oh);
                graphics.DrawRectangle(Pens.Black, outlineRect);
                outlineRect.X += 1;
                outlineRect.Y += 1;
                outlineRect.Width -= 1;
                outlineRect.Height -= 1;
                graphics.FillRectangle(Brushes.White, outlineRect);
                outlineRect.X = w - h;
                outlineRect.Y = btnItem.Height / 2 - btnItem.Image.Height/2;
                outlineRect.Width = btnItem.Image.Width;
                outlineRect.Height = btnItem.Image.Height;
                graphics.DrawImage(btnItem.Image, outlineRect);


            }
        }

        public ImageList ImageList
        {
            get { return imageList; }
            set { imageList = value; }
        }

        /// <summary>
        /// AutoScrollPosition reads back negative offsets but is set with positive ones, so the
        /// sign is flipped before moving down one pixel per click.
        /// </summary>
        private void btnScrollDown_Click(object sender, EventArgs e)
        {
           Point loc = this.pnlItems.AutoScrollPosition;
           loc = new Point(-loc.X, -loc.Y);
           loc.Y += 1;
           this.pnlItems.AutoScrollPosition = loc;
        }
    }

    /// <summary>
    /// Holds a group's header text and its item list; SideBar reads Items when the group becomes
    /// active.
    /// </summary>
    public class SideBarGroup : Panel
    {
        string header;

        List<SideBarItem> items = new List<SideBarItem>();


        public SideBarGroup()
        {
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// Items added after the group is shown appear only on the next ShowItems call.
        /// </summary>
        public void AddItem(SideBarItem item)
        {
            this.items.Add(item);
        }

        public string Header
        {
            get { return header; }
            set { header = value; }
        }

        public List<SideBarItem> Items
        {
            get { return items; }
        }

    }

    public class SideBarItem
    {
        string text;
      
        /// <summary>
        /// -1 means no ImageList image, so ShowItems falls back to ImagePath.
        /// </summary>
        int imageIndex = -1;
        string imagePath = string.Empty;
        bool hot;

        

        
        public SideBarItem()
        {
          
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }


        public string ImagePath
        {
            get { return imagePath; }
            set { imagePath = value; }
        }

        public int ImageIndex
        {
            get { return imageIndex; }
            set { imageIndex = value; }
        }

        public bool Hot
        {
            get { return hot; }
            set { hot = value; }
        }

    }





}
