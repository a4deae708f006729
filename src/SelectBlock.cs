/*
 * Lists the saves on a whole 128 KiB memory card image as buttons and passes the chosen one to the
 * main form. FillButtons scans the 15 directory frames after the first 128-byte frame and notes
 * which ones pass its checks and the card offset each one points to. It then builds a button and
 * an icon panel for each of those frames. Clicking a button writes the stored block number and
 * offset into the main form and reloads it through Load_File(false).
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Suikoden2SaveEditor
{
    public class SelectBlock : Form
    {
        /// <summary>
        /// The full card image, which must be exactly 16 blocks of 8192 bytes.
        /// </summary>
        private Byte[] buffer;
        private MainForm mainForm;
        private IContainer components;
        private Panel panel1;

        #region Constructor, Destructor
        /// <summary>
        /// If the scan throws, for example on a buffer of the wrong size, the message is shown and
        /// Close is called from inside the constructor.
        /// </summary>
        public SelectBlock(Byte[] buffer, MainForm m)
        {
            this.buffer = buffer;
            mainForm = m;
            InitializeComponent();

            try
            {
                FillButtons();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
                this.Close();
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// FillButtons stores the block number in the button's Tag and the start offset as text in
        /// its Name. If a conversion or the load fails, only a message is shown and the form stays
        /// open.
        /// </summary>
        private void Select_Block(object sender, EventArgs e)
        {
			try
			{
				mainForm.currentBlock = Convert.ToByte((sender as Button).Tag);
				mainForm.nextBlockStartOffset = Convert.ToInt32((sender as Button).Name);
				mainForm.Load_File(false);
				this.Close();
			}
			catch (Exception exc)
			{
				MessageBox.Show(exc.Message);
			}
        }
        #endregion

        #region Helper Functions
        private void FillButtons()
        {
            this.SuspendLayout();

            // 16 * 8192 is 131072 bytes, and every frame read below lies inside that size.
            if (buffer.Length != (16 * 8192))
            {
                throw new Exception("This is not a valid memory card");
            }

            int offset = 0;

            Boolean[] freed = new Boolean[15];
            Boolean[] unfreed = new Boolean[15];
            Byte[] current = new Byte[15];
            Int32[] offsetsFirst = new Int32[15];

            Byte count;

            // The scan skips frame 0 at offset 0 and stops at 2048, so it covers frames 1 to 15 as
            // index i from 0 to 14.
            offset = 128; //Ignore the first

            int i = 0;
            while (offset < (128 * 16))
            {
                // A frame whose bytes 10 to 13 are zero and whose first and last bytes are 0xA0
                // counts as free.
                if ((buffer[offset + 10] == 0) &&
                        (buffer[offset + 11] == 0) &&
                        (buffer[offset + 12] == 0) &&
                        (buffer[offset + 13] == 0) &&
                        (buffer[offset + 128 - 1] == 0xA0) &&
                        (buffer[offset] == 0xA0))
                {
                    freed[i] = true;
                    unfreed[i] = false;
                    current[i] = (byte)(i);
                }
                else if (buffer[offset] != 0x52 && buffer[offset] != 0x53)	// Legend of mana encoding
                {
                    // Block numbers start at one, so frame index 0 is block 1.
                    current[i] = (byte)(i + 1);
                    // A frame is listed only if its first byte is 0x51, byte 5 is 0x40 and byte 8
                    // is not 255. Its offset is 8192 times (byte 8 plus one); for example, byte 8
                    // = 2 gives 24576.
                    if (buffer[offset + 8] != 255 && buffer[offset] == 0x51 && buffer[offset + 5] == 0x40)
                    {
                        unfreed[i] = true;
                        offsetsFirst[i] = 8192 * (buffer[offset + 8] + 1);
                    }
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                }
                offset += 128;
                i++;
            }

            // Add a button and icon for each save

            i = -1; count = 0;
            // Only frames marked in unfreed get a button. count numbers the rows, so there are no
            // gaps; the third row sits at y = 2 * 32 + 4 = 68.
            foreach (Boolean value in unfreed)
            {
                i++;
                if (value)
                {
                    if (freed[i])
                    {
                        current[i] = 0;
                    }
                    else
                    {
                        Button b = new Button();
                        b.Name = offsetsFirst[i].ToString();
                        b.Tag = current[i];
                        b.Width = this.Width-48;
                        b.Height = 32;
                        b.Text = PSX.MemCard.GetBlockTitle(current[i], buffer);
                        b.TextAlign = ContentAlignment.MiddleLeft;
                        b.Location = new Point(8, count * 32 + 4);
                        b.TabIndex = i;
                        b.Click += new EventHandler(this.Select_Block);

                        Panel p = new Panel();
                        // The 32-pixel icon panel sits two pixels to the right of its button, on
                        // the same row.
                        p.Location = new Point(b.Right+2, count * 32 + 4);
                        p.Width = 32;
                        p.Height = 32;
                        p.BackgroundImage = PSX.MemCard.GetBlockIcon(buffer, current[i]);
                        p.BackgroundImageLayout = ImageLayout.Center;
                        p.Name = "p" + current[i];

                        this.panel1.Controls.Add(b);
                        this.panel1.Controls.Add(p);
                        count++;
                    }
                }
            }

            this.ResumeLayout(false);
        }
        #endregion

        #region Base Class Overload
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.panel1 = new Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(251, 273);
            this.panel1.TabIndex = 0;
            // 
            // SelectBlock
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(251, 273);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "SelectBlock";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Text = "Select Block";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
