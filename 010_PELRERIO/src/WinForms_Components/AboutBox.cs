/*
 * The one "About" dialog of every program: shows the title, version, copyright, company and
 * description of an assembly (the program's entry assembly unless another is handed in).
 * Declared in the global namespace so that each program's `new AboutBox()` and PELRERIO's
 * ShowAboutBoxCommand `new AboutBox(assembly)` reach it without a using.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

public class AboutBox : Form
{
    public AboutBox() : this(Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly())
    {
    }

    public AboutBox(Assembly assembly)
    {
        string title = Attribute<AssemblyTitleAttribute>(assembly)?.Title;
        if (string.IsNullOrEmpty(title))
            title = assembly.GetName().Name;

        Text = "About " + title;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        ClientSize = new Size(420, 230);

        var text = new Label
        {
            Location = new Point(12, 12),
            Size = new Size(396, 170),
            Text = title + Environment.NewLine
                + "Version " + assembly.GetName().Version + Environment.NewLine
                + Attribute<AssemblyCopyrightAttribute>(assembly)?.Copyright + Environment.NewLine
                + Attribute<AssemblyCompanyAttribute>(assembly)?.Company + Environment.NewLine
                + Environment.NewLine
                + Attribute<AssemblyDescriptionAttribute>(assembly)?.Description
        };
        var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(333, 195) };
        Controls.Add(text);
        Controls.Add(ok);
        AcceptButton = ok;
        CancelButton = ok;
    }

    private static T Attribute<T>(Assembly assembly) where T : Attribute
    {
        return (T)System.Attribute.GetCustomAttribute(assembly, typeof(T));
    }
}
