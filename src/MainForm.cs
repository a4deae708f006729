/*
 * Opens a memory card image or single-save file picked in a file dialog, and shows one save's
 * title, icon, block and offset. Load_File(true) finds the file's type by matching its length
 * against each FileInfo size. It then either copies the one save into an 8192-byte buffer and
 * shows it at once, or hands a 131072-byte card (or the raw bytes, when no size matched) to a
 * SelectBlock dialog. Load_File(false) only redraws the labels and icon from buffer and
 * currentBlock, so both must be set before it is called.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Suikoden2SaveEditor
{
    /// <summary>
    /// The main window: opens a card image or a single-save file and shows the chosen save.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Block index into buffer of the save shown; 0 for a single-save file.
        /// </summary>
        public Byte currentBlock;
        public Int32 nextBlockStartOffset;
        public String fileName;
        /// <summary>
        /// Holds one of three things: one save of 8192 bytes, a 131072-byte card without its file
        /// header, or the whole unrecognised file.
        /// </summary>
        private Byte[] buffer;
        private Button openButton;
        private Label titleLabel;
        private Panel iconPanel;
        private Label blockLabel;
        private Label offsetLabel;

        #region Constructor, Destructor
        public MainForm()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Handlers
        private void Open_File(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                fileName = dialog.FileName;
                Load_File(true);
            }
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// With readFile, reads fileName and loads its save, or lets Select Block choose one from
        /// a whole card. Without, shows the save at currentBlock in the buffer.
        /// </summary>
        public void Load_File(Boolean readFile)
        {
            if (readFile)
            {
                Byte[] file = File.ReadAllBytes(fileName);
                PSX.FileInfo info = new PSX.FileInfo();
                Boolean known = false;

                // The file's type is the one whose size it has.
                foreach (PSX.MemCardFileType type in Enum.GetValues(typeof(PSX.MemCardFileType)))
                {
                    info.type = type;
                    // Types are tried in declaration order and the first match wins; if none
                    // matches, known stays false.
                    if (info.Size == file.Length)
                    {
                        known = true;
                        break;
                    }
                }

                if (known && (info.MaxNumberOfSaves == 1))
                {
                    // A single save is shown at once.
                    buffer = new Byte[8192];
                    // E.g. a PSV file of 8324 bytes: its save starts at byte 132 and runs to the
                    // file's end.
                    Array.Copy(file, info.DataStartOffset, buffer, 0, buffer.Length);
                    currentBlock = 0;
                    nextBlockStartOffset = info.DataStartOffset;
                }
                else
                {
                    // A file of no known size goes as it is, for Select Block to reject.
                    buffer = file;
                    if (known)
                    {
                        buffer = new Byte[131072];
                        // Drops the format's header, e.g. the 0xF40 bytes ahead of a DexDrive
                        // card, so block n of buffer starts at n × 8192.
                        Array.Copy(file, info.ExtraHeaderLength, buffer, 0, buffer.Length);
                    }

                    SelectBlock select = new SelectBlock(buffer, this);
                    // A SelectBlock already disposed once constructed is not shown.
                    if (!select.IsDisposed)
                    {
                        select.ShowDialog(this);
                    }
                    // This path does not touch the labels.
                    return;
                }
            }

            // GetBlockTitle takes the block first, while GetBlockIcon takes it second.
            titleLabel.Text = PSX.MemCard.GetBlockTitle(currentBlock, buffer);
            iconPanel.BackgroundImage = PSX.MemCard.GetBlockIcon(buffer, currentBlock);
            blockLabel.Text = "Block: " + currentBlock;
            offsetLabel.Text = "Offset: " + nextBlockStartOffset;
        }
        #endregion

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.openButton = new Button();
            this.titleLabel = new Label();
            this.iconPanel = new Panel();
            this.blockLabel = new Label();
            this.offsetLabel = new Label();
            this.SuspendLayout();
            // 
            // openButton
            // 
            this.openButton.Location = new Point(8, 8);
            this.openButton.Name = "openButton";
            this.openButton.Size = new Size(75, 23);
            this.openButton.TabIndex = 0;
            this.openButton.Text = "Open...";
            this.openButton.Click += new EventHandler(this.Open_File);
            // 
            // iconPanel
            // 
            this.iconPanel.BackgroundImageLayout = ImageLayout.Center;
            this.iconPanel.Location = new Point(8, 40);
            this.iconPanel.Name = "iconPanel";
            this.iconPanel.Size = new Size(32, 32);
            // 
            // titleLabel
            // 
            this.titleLabel.Location = new Point(48, 40);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new Size(330, 32);
            this.titleLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // blockLabel
            // 
            this.blockLabel.Location = new Point(8, 80);
            this.blockLabel.Name = "blockLabel";
            this.blockLabel.Size = new Size(180, 20);
            // 
            // offsetLabel
            // 
            this.offsetLabel.Location = new Point(8, 104);
            this.offsetLabel.Name = "offsetLabel";
            this.offsetLabel.Size = new Size(180, 20);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(386, 136);
            this.Controls.Add(this.openButton);
            this.Controls.Add(this.iconPanel);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.blockLabel);
            this.Controls.Add(this.offsetLabel);
            this.Name = "MainForm";
            this.Text = "Save Editor";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
