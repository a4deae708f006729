/*
 * Drives MainForm.Load_File through real files written to a temporary path, then checks the labels
 * it shows. A timer clicks or closes the dialogs that Load_File opens. Card builds a 131072-byte
 * card image, which the tests either wrap in a DexDrive header or cut down to a PSV single save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace Suikoden2SaveEditor.Tests
{
    public class MainFormTests
    {
        // A card with a two-block save in blocks 1-2 and another in blocks 3-4.
        static Byte[] Card()
        {
            Byte[] card = new Byte[131072];
            // Sets the first and last byte of directory entries 1 to 15, each 128 bytes long, in
            // block 0.
            for (int block = 1; block < 16; block++)
            {
                card[128 * block] = card[128 * block + 127] = 0xA0;
            }
            foreach (var save in new[] { Tuple.Create(1, "FIRST"), Tuple.Create(3, "SECOND") })
            {
                Int32 entry = 128 * save.Item1;
                card[entry] = 0x51;
                card[entry + 5] = 0x40;
                // Byte 8 of the entry holds the save's own block number, 1 or 3, and the next
                // entry, at entry + 128, gets 0x53.
                card[entry + 8] = (Byte)save.Item1;
                card[entry + 128] = 0x53;
                // Each title goes at byte 4 of its save's first block, where GetBlockTitle reads
                // it; the zero bytes after it end it.
                Encoding.ASCII.GetBytes(save.Item2).CopyTo(card, save.Item1 * 8192 + 4);
            }
            return card;
        }

        // Loads the file's bytes through the main form, running closeDialogs inside its dialogs.
        static MainForm Open(Byte[] file, Action closeDialogs)
        {
            String path = Path.GetTempFileName();
            File.WriteAllBytes(path, file);
            MainForm m = new MainForm { fileName = path };
            m.Show();
            // A Windows Forms timer ticks on the UI thread, so it also fires inside the modal loop
            // of any dialog Load_File shows. That is how closeDialogs can act while Load_File is
            // still blocked.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) => closeDialogs();
            timer.Start();
            m.Load_File(true);
            // Stopped only after Load_File returns, so it cannot fire during later tests.
            timer.Stop();
            File.Delete(path);
            return m;
        }

        [Fact]
        public void Choosing_the_second_save_of_a_dexdrive_card_shows_it()
        {
            Byte[] file = new Byte[0xF40 + 131072];
            Card().CopyTo(file, 0xF40);
            Button[] buttons = null;
            MainForm m = Open(file, () =>
            {
                Form select = Application.OpenForms.OfType<SelectBlock>().FirstOrDefault();
                if (select == null) return;
                // Sorted by Top, buttons[1] is the second button from the top, here the SECOND
                // save.
                buttons = select.Controls[0].Controls.OfType<Button>().OrderBy(b => b.Top).ToArray();
                buttons[1].PerformClick();
            });

            Assert.Equal(new[] { "FIRST", "SECOND" }, buttons.Select(b => b.Text));
            Assert.Empty(Application.OpenForms.OfType<SelectBlock>());
            Assert.Equal(3, m.currentBlock);
            Assert.Equal(32768, m.nextBlockStartOffset);
            // Controls are looked up by the Name set in InitializeComponent.
            Assert.Equal("SECOND", m.Controls["titleLabel"].Text);
            Assert.NotNull(m.Controls["iconPanel"].BackgroundImage);
            Assert.Equal("Block: 3", m.Controls["blockLabel"].Text);
            Assert.Equal("Offset: 32768", m.Controls["offsetLabel"].Text);
            m.Close();
        }

        // Closes each dialog that opens, keeping its type and the message it shows.
        static Action CloseEach(List<String> seen)
        {
            return () =>
            {
                // ToList copies the open forms first, since closing one changes
                // Application.OpenForms.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !(f is MainForm)).ToList())
                {
                    // The message is the first private instance string field starting with "This";
                    // with none, the entry ends after the colon.
                    seen.Add(f.GetType().Name + ": " + f.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                        .Select(x => x.GetValue(f) as String).FirstOrDefault(x => x != null && x.StartsWith("This")));
                    f.Close();
                }
            };
        }

        [Fact]
        public void A_psv_file_loads_its_save_at_once()
        {
            Byte[] file = new Byte[132 + 8192];
            // Copies block 1 of the card, the FIRST save, after a 132-byte PSV header, giving the
            // 8324 bytes of a PSV file.
            Array.Copy(Card(), 8192, file, 132, 8192);
            List<String> seen = new List<String>();
            MainForm m = Open(file, CloseEach(seen));

            Assert.Empty(seen);
            Assert.Equal(0, m.currentBlock);
            Assert.Equal(132, m.nextBlockStartOffset);
            Assert.Equal("FIRST", m.Controls["titleLabel"].Text);
            m.Close();
        }

        [Fact]
        public void A_file_of_the_wrong_length_is_rejected_without_select_block()
        {
            List<String> seen = new List<String>();
            // A length of 1000 matches no FileInfo size, so Load_File passes the raw bytes on and
            // returns before setting any label. Only a non-SelectBlock message dialog is expected,
            // and titleLabel keeps its empty text.
            MainForm m = Open(new Byte[1000], CloseEach(seen));

            Assert.Single(seen);
            Assert.DoesNotContain("SelectBlock", seen[0]);
            Assert.EndsWith(": This is not a valid memory card", seen[0]);
            Assert.Equal("", m.Controls["titleLabel"].Text);
            m.Close();
        }
    }
}
