/*
 * Builds an image list of four solid-coloured 24-pixel squares and a SideBar docked to the left of
 * a plain form. Each row of the groups table gives a header followed by item names, and an item's
 * image index is its position among the items.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SOLRAVIK.Controls;

namespace SideBarExample
{
    static class Program
    {
        // A host form with a SideBar docked left: three groups whose items use plain coloured images.
        [STAThread]
        static void Main()
        {
            ImageList images = new ImageList();
            images.ImageSize = new Size(24, 24);
            foreach (Color color in new Color[] { Color.SteelBlue, Color.IndianRed, Color.SeaGreen, Color.Goldenrod })
            {
                // Each bitmap is filled in one colour by a Graphics object that is disposed right
                // after, then added to the image list in colour order.
                Bitmap bitmap = new Bitmap(24, 24);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(color);
                images.Images.Add(bitmap);
            }

            SideBar sideBar = new SideBar();
            sideBar.Dock = DockStyle.Left;
            sideBar.ImageList = images;
            string[][] groups = {
                new string[] { "Files", "Open", "Save", "Close" },
                new string[] { "Edit", "Cut", "Copy", "Paste" },
                new string[] { "Help", "About" } };
            foreach (string[] names in groups)
            {
                SideBarGroup group = new SideBarGroup();
                group.Header = names[0];
                for (int i = 1; i < names.Length; i++)
                {
                    SideBarItem item = new SideBarItem();
                    item.Text = names[i];
                    // Items start at index 1 of the row, so the first item gets image 0; for
                    // example, "Save" in the Files row gets image 1.
                    item.ImageIndex = i - 1;
                    group.AddItem(item);
                }
                sideBar.AddGroup(group);
            }

            Form form = new Form();
            form.Text = "SideBar example";
            form.Controls.Add(sideBar);
            Application.Run(form);
        }
    }
}
