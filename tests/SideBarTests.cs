/*
 * Tests the SideBar's group docking, item tiles, tooltips, hover highlighting and scrolling on a
 * shown host form. The constructor builds three identical groups whose items cover every image
 * source. The helpers read private fields and raise protected event methods through reflection,
 * and Tile finds an item's PictureBox through its Tag.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SOLRAVIK.Controls;
using Xunit;

namespace SOLRAVIK.Tests
{
    public class SideBarTests : IDisposable
    {
        Form host = new Form();
        SideBar sideBar = new SideBar();
        SideBarGroup[] groups = new SideBarGroup[3];

        // A host form with three groups; the first holds items with an ImageList entry, an existing
        // ImagePath file, neither, and a missing ImagePath file.
        public SideBarTests()
        {
            ImageList images = new ImageList();
            images.ImageSize = new Size(16, 16);
            Bitmap red = new Bitmap(16, 16);
            using (Graphics graphics = Graphics.FromImage(red))
                graphics.Clear(Color.Red);
            images.Images.Add(red);
            // The file name uses a new GUID so runs do not collide; the missing path below is this
            // name with .missing appended.
            string imagePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            new Bitmap(8, 8).Save(imagePath);
            sideBar.ImageList = images;
            for (int g = 0; g < groups.Length; g++)
            {
                groups[g] = new SideBarGroup();
                groups[g].Header = "Group " + g;
                for (int i = 0; i < 4; i++)
                {
                    SideBarItem item = new SideBarItem();
                    item.Text = "Item " + g + "." + i;
                    if (i == 0)
                        item.ImageIndex = 0;
                    if (i == 1 || i == 3)
                        item.ImagePath = i == 1 ? imagePath : imagePath + ".missing";
                    groups[g].AddItem(item);
                }
                sideBar.AddGroup(groups[g]);
            }
            host.Controls.Add(sideBar);
            host.Show();
        }

        public void Dispose()
        {
            // Disposing the host also disposes the sidebar it contains.
            host.Dispose();
        }

        T Field<T>(string name)
        {
            return (T)typeof(SideBar).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sideBar);
        }

        static void Raise(Control control, string method, EventArgs e)
        {
            // Control's On methods are protected, so tests call them through reflection with the
            // given event argument.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        // The item tiles in the panel, by item; the scroll button is left out.
        PictureBox Tile(SideBarItem item)
        {
            foreach (Control control in Field<Panel>("pnlItems").Controls)
                if (control.Tag == item)
                    return (PictureBox)control;
            return null;
        }

        [Fact]
        public void ShowsTheFirstGroupsItemsWithImagesAndToolTips()
        {
            Assert.Equal(0, sideBar.ActiveGroup);
            // Groups up to the active one dock at the top and the rest at the bottom; with group 0
            // active, that gives Top, Bottom, Bottom.
            Assert.Equal(new DockStyle[] { DockStyle.Top, DockStyle.Bottom, DockStyle.Bottom },
                Array.ConvertAll(groups, group => group.Dock));
            // Each group's header is its first child control and shows the Header text.
            Assert.Equal("Group 1", groups[1].Controls[0].Text);

            // Four tiles for the active group plus the scroll button.
            Assert.Equal(5, Field<Panel>("pnlItems").Controls.Count);
            // The centre pixel of the image-list tile is red, the colour of image 0.
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)Tile(groups[0].Items[0]).Image).GetPixel(8, 8).ToArgb());
            Assert.Equal(groups[0].Items[1].ImagePath, Tile(groups[0].Items[1]).ImageLocation);
            Assert.Null(Tile(groups[0].Items[2]).Image);
            // A missing file leaves ImageLocation null, unlike item 1, whose existing path is
            // kept.
            Assert.Null(Tile(groups[0].Items[3]).ImageLocation);
            // The tooltip is the item's text, even for a tile with no image.
            Assert.Equal("Item 0.2", Field<ToolTip>("ToolTipManager").GetToolTip(Tile(groups[0].Items[2])));
        }

        [Fact]
        public void AHeaderClickMakesItsGroupActive()
        {
            PictureBox oldTile = Tile(groups[0].Items[0]);
            // Raises Click on group 2's header as a mouse click would.
            Raise(groups[2].Controls[0], "OnClick", EventArgs.Empty);
            Assert.Equal(2, sideBar.ActiveGroup);
            // With the last group active, every group docks at the top.
            Assert.All(groups, group => Assert.Equal(DockStyle.Top, group.Dock));
            Assert.NotNull(Tile(groups[2].Items[0]));
            Assert.Null(Tile(groups[0].Items[0]));
            // The tiles of the group shown before are released, with their tooltips.
            Assert.True(oldTile.IsDisposed);
            Assert.Equal("", Field<ToolTip>("ToolTipManager").GetToolTip(oldTile));

            Raise(groups[1].Controls[0], "OnClick", EventArgs.Empty);
            // Activating group 1 moves group 2 back to the bottom, following the same rule.
            Assert.Equal(new DockStyle[] { DockStyle.Top, DockStyle.Top, DockStyle.Bottom },
                Array.ConvertAll(groups, group => group.Dock));
            Assert.NotNull(Tile(groups[1].Items[3]));
        }

        [Fact]
        public void HoveringATileWithAnImageDrawsItHighlighted()
        {
            SideBarItem item = groups[0].Items[0];
            PictureBox tile = Tile(item);
            // Just left of the centred image, which the highlight's white fill covers.
            Point besideImage = new Point(tile.Width / 2 - tile.Image.Width / 2 - 1, tile.Height / 2);
            // Paints the tile into an off-screen bitmap through OnPaint and returns the colour at
            // one point, so each check sees a fresh paint.
            Func<Point, Color> paint = delegate(Point point)
            {
                Bitmap bitmap = new Bitmap(tile.Width, tile.Height);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    Raise(tile, "OnPaint", new PaintEventArgs(graphics, tile.ClientRectangle));
                return bitmap.GetPixel(point.X, point.Y);
            };

            // Entering the tile marks the item Hot.
            Raise(tile, "OnMouseEnter", EventArgs.Empty);
            Assert.True(item.Hot);
            Assert.Equal(Color.White.ToArgb(), paint(besideImage).ToArgb());
            // The highlight frames the image: the outline sits two pixels above it, and ten pixels
            // right of the image stays unpainted.
            Assert.Equal(Color.Black.ToArgb(), paint(new Point(tile.Width / 2, tile.Height / 2 - tile.Image.Height / 2 - 2)).ToArgb());
            Assert.NotEqual(Color.White.ToArgb(), paint(new Point(tile.Width / 2 + tile.Image.Width / 2 + 10, tile.Height / 2)).ToArgb());

            Raise(tile, "OnMouseLeave", EventArgs.Empty);
            Assert.False(item.Hot);
            // After leaving, the same pixel is no longer white, so the highlight is drawn only
            // while the item is hot.
            Assert.NotEqual(Color.White.ToArgb(), paint(besideImage).ToArgb());
        }

        [Fact]
        public void TheScrollButtonMovesTheItemPanelDown()
        {
            Panel items = Field<Panel>("pnlItems");
            Button scrollDown = Field<Button>("btnScrollDown");
            // Two clicks are expected to leave AutoScrollPosition.Y at -2; the property reports a
            // scrolled offset as a negative number.
            scrollDown.PerformClick();
            scrollDown.PerformClick();
            Assert.Equal(-2, items.AutoScrollPosition.Y);
        }
    }
}
