// Stand-in for Windows Notepad: shows the file it is given (all arguments joined with spaces,
// so a path split at its spaces still reads whole) in a read-only window.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

class Notepad
{
    [STAThread]
    static void Main(string[] args)
    {
        string file = string.Join(" ", args);
        TextBox text = new TextBox();
        text.Multiline = true;
        text.ReadOnly = true;
        text.ScrollBars = ScrollBars.Both;
        text.WordWrap = false;
        text.Dock = DockStyle.Fill;
        text.Font = new Font(FontFamily.GenericMonospace, 9);
        try { text.Text = File.ReadAllText(file); }
        catch (Exception e) { text.Text = e.Message; }
        Form form = new Form();
        form.Text = Path.GetFileName(file) + " - Notepad";
        form.Size = new Size(640, 480);
        form.Controls.Add(text);
        form.Shown += delegate { text.Select(0, 0); };
        Application.Run(form);
    }
}
